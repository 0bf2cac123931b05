/*
 * Keeps an NGUI popup list in sync with Localization. Awake fills the list with the known
 * languages and selects the current one, and Start registers a change handler that writes the
 * chosen value back to Localization.language.
 */
using UnityEngine;

/// <summary>
/// Add this script to a UI Popup List to allow the language to be changed based on the List's value.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	static EventDelegate.Callback mf;

	private void Awake ()
	{
		mList = GetComponent<UIPopupList>();
		Refresh();
	}

	private void Start ()
	{
		EventDelegate.Add(mList.onChange, delegate ()
		{
			// UIPopupList.current is the list raising the change, so its value is the language
			// just picked.
			Localization.language = UIPopupList.current.value;
		});
	}

	/// <summary>
	/// Refresh the selection to match the current Localization's language.
	/// </summary>

	public void Refresh ()
	{
		// Nothing is rebuilt until both the popup and the language list exist.
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.Clear();

			// Embed all languages
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);

			// Set the current language
			mList.value = Localization.language;
		}
	}
}
