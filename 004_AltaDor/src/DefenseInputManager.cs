/*
 * Forwards a UI click to the DefenseController, looking one up in the scene at Start if none was
 * assigned.
 */
using UnityEngine;

public class DefenseInputManager : MonoBehaviour 
{
	public DefenseController defenseController;

	void Start()
	{
		if(defenseController == null)
			defenseController = FindObjectOfType<DefenseController>();
	}

	public void RedirectOnClick()
	{
		defenseController.OnDefenseClicked();
	}
}
