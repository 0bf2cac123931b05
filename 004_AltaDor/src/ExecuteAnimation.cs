using UnityEngine;
using Zaltavex.Puppy2D;

public class ExecuteAnimation : MonoBehaviour 
{
	public string AnimationName;
	public bool execute;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(execute)
		{
			execute = false;
			try
			{
			StartCoroutine( GetComponent<Animator>().PlayWithOptions(AnimationName, () => GetComponent<Animator>().Play("idle") ));
			}
			catch (System.Exception)
			{
			}
		}
	}
}
