/*
 * Shows a character's icon and name in a UI sprite and label, looking the icon up by character
 * type in a list filled in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterIcons : MonoBehaviour{
    [System.Serializable]
    public class CharacterIconsSerializable{
        public Sprite Icon;
        public CharacterTypeToPrefab.CharacterType type;
    }
    public List<CharacterIconsSerializable> icons;
    public UILabel CharacterName;
    public UI2DSprite CharacterSprite;
    public CharacterTypeToPrefab characterTypeToPrefab;

    /// <summary>
    /// The first entry whose type matches is used. If none matches, neither the sprite nor the name
    /// changes. The name comes from the prefab mapping, not from the list.
    /// </summary>
    public void SetCharacter(CharacterTypeToPrefab.CharacterType characterType){
        foreach (CharacterIconsSerializable c in icons){
            if (c.type == characterType){
                CharacterSprite.sprite2D = c.Icon;
                CharacterName.text = characterTypeToPrefab.GetCharsFromType(characterType).name;
                break;
            }
        }
    }
}
