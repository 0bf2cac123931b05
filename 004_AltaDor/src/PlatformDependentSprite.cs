/*
 * On start, disables every listed sprite whose platform string differs from the current platform.
 * If no entry matches, it enables the last entry marked Generic. Matching sprites are left in the
 * state they already had.
 */
using UnityEngine;
using System.Collections.Generic;
using AltaDor.Platform;

[System.Serializable]
public class PlatformDependentSpriteStruct {
	public UI2DSprite Sprite;
	public string Platform;
	public bool Generic;
}

public class PlatformDependentSprite : MonoBehaviour {

	public List<PlatformDependentSpriteStruct> Sprites;

	private bool existingSprite = false;
	private UI2DSprite GenericSprite;

	// Use this for initialization
	void Start () {
		for (int i = 0; i < Sprites.Count; i++) {
			if(Sprites[i].Platform != AltaDor.Platform.Platform.GetCurrentPlatform()){
				Sprites[i].Sprite.enabled = false;
			}else{
				existingSprite = true;
			}
			if(Sprites[i].Generic){
				GenericSprite = Sprites[i].Sprite;
			}
		}
		if (!existingSprite && GenericSprite != null) {
			GenericSprite.enabled = true;
		}
	}
}
