/*
 * Draws an immediate-mode GUI for spreading points over punch, kick and special. Each stat starts
 * at 2 for a total of 6. Plus buttons raise a stat to at most 6 while the total is under 10, minus
 * buttons lower a stat no further than 2, and each row shows one square per point. Next saves the
 * three values under the current player's prefix and loads the Game scene, but only once exactly
 * 10 points are placed.
 */
using PuppySharedData;
using Zaltavex.PuppyScreen;
using UnityEngine;

public class ProfileControl : MonoBehaviour 
{
	/// <summary>
	/// This always equals the sum of the three stats, so with each stat at least 2 it never falls
	/// below 6.
	/// </summary>
	int _totalPoints;
	int _pointsPunch;
	int _pointsKick;
	int _pointsSpecial;
	public AudioClip   sub;
	public AudioClip   add;
	
	
	/// <summary>
	/// Start resets the allocation, so nothing from an earlier visit is restored.
	/// </summary>
	void Start () 
	{
		_totalPoints = 6;
		_pointsPunch = 2;
		_pointsKick = 2;
		_pointsSpecial = 2;
	}
	
	
	void OnGUI () 
	{
		// The heading is drawn only when CurrentPlayer is "p1_", which is also the value used when
		// the key is unset.
		if(PlayerPrefs.GetString("CurrentPlayer","p1_").Equals("p1_"))
			GUI.Label(new Rect(Zaltavex.PuppyScreen.PuppyScreen.Width(40), Zaltavex.PuppyScreen.PuppyScreen.Height(1),Zaltavex.PuppyScreen.PuppyScreen.Width(50),Zaltavex.PuppyScreen.PuppyScreen.Height(8)), "Player 1");
		
		GUI.Label(new Rect(Zaltavex.PuppyScreen.PuppyScreen.Width(5),Zaltavex.PuppyScreen.PuppyScreen.Height(7),Zaltavex.PuppyScreen.PuppyScreen.Width(20),Zaltavex.PuppyScreen.PuppyScreen.Height(8)), "Punch");
		GUI.Label(new Rect(Zaltavex.PuppyScreen.PuppyScreen.Width(5),Zaltavex.PuppyScreen.PuppyScreen.Height(37),Zaltavex.PuppyScreen.PuppyScreen.Width(20),Zaltavex.PuppyScreen.PuppyScreen.Height(8)), "Kick");
		GUI.Label(new Rect(Zaltavex.PuppyScreen.PuppyScreen.Width(5),Zaltavex.PuppyScreen.PuppyScreen.Height(67),Zaltavex.PuppyScreen.PuppyScreen.Width(25),Zaltavex.PuppyScreen.PuppyScreen.Height(8)), "Special");
		
		GUIStyle counterFont = new GUIStyle();
		counterFont.fontSize = 50;
		counterFont.fontStyle = FontStyle.Bold;
		
		// OnGUI runs at least once per frame, so these textures and the style above are looked up
		// again on every call.
		Texture buttonMinus = (Texture)Resources.Load("Interface/minus");
		Texture buttonPlus = (Texture)Resources.Load("Interface/plus");	
		
		if(GUI.Button(new Rect(Zaltavex.PuppyScreen.PuppyScreen.Width(5),Zaltavex.PuppyScreen.PuppyScreen.Height(20),Zaltavex.PuppyScreen.PuppyScreen.Width(20),Zaltavex.PuppyScreen.PuppyScreen.Height(8)), buttonMinus, counterFont))
		{
			// Removal stops at 2 per stat, and the sound plays only when a point is actually
			// removed.
			if(_pointsPunch > 2 && _totalPoints >= 6)
			{
				_pointsPunch--;
				_totalPoints--;
				GetComponent<AudioSource>().PlayOneShot(sub);
			}
		}
		
		if(GUI.Button(new Rect(Zaltavex.PuppyScreen.PuppyScreen.Width(5),Zaltavex.PuppyScreen.PuppyScreen.Height(50),Zaltavex.PuppyScreen.PuppyScreen.Width(20),Zaltavex.PuppyScreen.PuppyScreen.Height(8)), buttonMinus, counterFont))
		{
			if(_pointsKick > 2 && _totalPoints >= 6)
			{
				_pointsKick--;
				_totalPoints--;
				GetComponent<AudioSource>().PlayOneShot(sub);
			}
		}
		
		if(GUI.Button(new Rect(Zaltavex.PuppyScreen.PuppyScreen.Width(5),Zaltavex.PuppyScreen.PuppyScreen.Height(80),Zaltavex.PuppyScreen.PuppyScreen.Width(20),Zaltavex.PuppyScreen.PuppyScreen.Height(8)), buttonMinus, counterFont))
		{
			if(_pointsSpecial > 2 && _totalPoints >= 6)
			{
				_pointsSpecial--;
				_totalPoints--;
				GetComponent<AudioSource>().PlayOneShot(sub);
			}
		}
		
		if(GUI.Button(new Rect(Zaltavex.PuppyScreen.PuppyScreen.Width(80),Zaltavex.PuppyScreen.PuppyScreen.Height(20),Zaltavex.PuppyScreen.PuppyScreen.Width(20),Zaltavex.PuppyScreen.PuppyScreen.Height(8)), buttonPlus, counterFont))
		{
			// Adding stops when the stat reaches 6 or the total reaches 10. For example 6, 2, 2
			// already totals 10, so every plus button then does nothing.
			if(_pointsPunch < 6 && _totalPoints < 10)
			{
				_pointsPunch++;
				_totalPoints++;
				GetComponent<AudioSource>().PlayOneShot(add);
			}
		}
		
		if(GUI.Button(new Rect(Zaltavex.PuppyScreen.PuppyScreen.Width(80),Zaltavex.PuppyScreen.PuppyScreen.Height(50),Zaltavex.PuppyScreen.PuppyScreen.Width(20),Zaltavex.PuppyScreen.PuppyScreen.Height(8)), buttonPlus, counterFont))
		{
			if(_pointsKick < 6 && _totalPoints < 10)
			{
				_pointsKick++;
				_totalPoints++;
				GetComponent<AudioSource>().PlayOneShot(add);
			}
		}
		
		if(GUI.Button(new Rect(Zaltavex.PuppyScreen.PuppyScreen.Width(80),Zaltavex.PuppyScreen.PuppyScreen.Height(80),Zaltavex.PuppyScreen.PuppyScreen.Width(20),Zaltavex.PuppyScreen.PuppyScreen.Height(8)), buttonPlus, counterFont))
		{
			if(_pointsSpecial < 6 && _totalPoints < 10)
			{
				_pointsSpecial++;
				_totalPoints++;
				GetComponent<AudioSource>().PlayOneShot(add);
			}
		}
		
		// Selection index -1 and the discarded return value make these grids display only: one
		// square per point, six per row.
		GUI.SelectionGrid(new Rect(PuppyScreen.Width(20),PuppyScreen.Height(20),PuppyScreen.Width(60),PuppyScreen.Height(20)), -1, CreateComboArray(_pointsPunch,"Square_Punch"),6,counterFont);
		GUI.SelectionGrid(new Rect(PuppyScreen.Width(20),PuppyScreen.Height(50),PuppyScreen.Width(60),PuppyScreen.Height(20)), -1, CreateComboArray(_pointsKick,"Square_Kick"),6,counterFont);
		GUI.SelectionGrid(new Rect(PuppyScreen.Width(20),PuppyScreen.Height(80),PuppyScreen.Width(60),PuppyScreen.Height(20)), -1, CreateComboArray(_pointsSpecial,"Square_Special"),6,counterFont);
		
		// Because of &&, the button is drawn every frame, but the save runs only when it is
		// clicked and the total is exactly 10.
		if(GUI.Button(new Rect(Zaltavex.PuppyScreen.PuppyScreen.Width(70),Zaltavex.PuppyScreen.PuppyScreen.Height(5),Zaltavex.PuppyScreen.PuppyScreen.Width(20),Zaltavex.PuppyScreen.PuppyScreen.Height(8)), "Next") && CheckTotalPoints())
		{
			// Keys are built from the CurrentPlayer prefix, e.g. "p1_pointsPrimary". CurrentPlayer
			// is then set back to "p1_" before the scene changes.
			PlayerPrefs.SetInt(PlayerPrefs.GetString("CurrentPlayer","p1_")+"pointsPrimary", _pointsPunch);
			PlayerPrefs.SetInt(PlayerPrefs.GetString("CurrentPlayer","p1_")+"pointsSecondary", _pointsKick);
			PlayerPrefs.SetInt(PlayerPrefs.GetString("CurrentPlayer","p1_")+"pointsSpecial", _pointsSpecial);
			PlayerPrefs.SetString("CurrentPlayer", "p1_");
			Application.LoadLevel("Game");
		}
		
	}
	
	bool CheckTotalPoints()
	{
		
		if(_totalPoints == 10)
			return true;
		
		
		return false;
	}
	
	/// <summary>
	/// Returns points entries that all reference the one texture loaded from "Sprites/" plus route;
	/// zero points gives an empty array.
	/// </summary>
	Texture[] CreateComboArray(int points,string route)
	{
		Texture point = (Texture)Resources.Load("Sprites/"+route);
		Texture[] texture = new Texture[points];
		
		for(int i=0; i<points; i++)
		{
			texture[i]=point;
		}
		
		return texture;
	}
}
