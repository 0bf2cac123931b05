/*
 * Sets a TextMesh to the current language's text for textId each time the object is enabled. When
 * none is assigned, it looks for the TextMesh on itself and then on its children.
 */
using UnityEngine;

public class TextMeshTranslate : MonoBehaviour {
	
	// Text Id in the language
	public string textId;
    public TextMesh target;
	
	void OnEnable () 
	{
	    if(target == null)
        {
            target = transform.GetComponent<TextMesh>();
            if(target == null)
            {
                target = transform.GetComponentInChildren<TextMesh>();
                if(target == null)
                {
                    throw new UnityException("Error. TextMeshTranslate must have a textmesh in its hierarchy or a correct reference");
                }
            }
        }
        target.text = LanguageManager.Singleton.GetText(textId);
	}
}
