/*
 * Draws a skill bar of SkillPoints grid cells, colouring each one as a base point, an upgraded
 * point or empty, and can animate one cell turning into an upgraded point. The cells are created
 * on the first InitializeSkillBar call, so AnimateNewPoint needs that call first.
 */
using UnityEngine;

public class CharacterSkillController : MonoBehaviour{
    public int SkillPoints = 15;

    public Color BaseColor;
    public Color UpgradedColor;
    public Color DefaultColor;
    public GameObject CharacterSkillPointPrefab;
    private GameObject[] CharacterSkillPoints;

    private void InitializeArray(){
        CharacterSkillPoints = new GameObject[SkillPoints];
        for (int i = 0; i < SkillPoints; i++){
            // Each cell is parented under the grid on this object and reset to unit scale and zero
            // depth, so the grid positions it by layout alone.
            GameObject point = Object.Instantiate(CharacterSkillPointPrefab) as GameObject;
            CharacterSkillPoints.SetValue(point, i);
            GetComponent<UIGrid>().AddChild(point.transform);
            point.transform.localScale = Vector3.one;
            point.transform.localPosition = new Vector3(point.transform.localPosition.x, point.transform.localPosition.y, 0);
        }
    }

    public void InitializeSkillBar(int BasePoints, int UpgradedPoints){
        if (CharacterSkillPoints == null){
            InitializeArray();
        }
        // Last index painted with the upgraded colour. For example, 3 base and 2 upgraded points
        // colour cells 0-2 as base, cells 3-4 as upgraded and the rest as default.
        int VariableIndex = BasePoints + UpgradedPoints - 1;
        for (int i = 0; i < SkillPoints; i++){
            if (i < BasePoints){
                CharacterSkillPoints[i].GetComponent<UISprite>().color = BaseColor;
            }else{
              if(i >= BasePoints && i <= VariableIndex){
                CharacterSkillPoints[i].GetComponent<UISprite>().color = UpgradedColor;
              }else{
                CharacterSkillPoints[i].GetComponent<UISprite>().color = DefaultColor;
              }
            }
        }
    }

    public void AnimateNewPoint(int BasePoints, int UpgradedPoints){
        // Index of the newest upgraded cell; for example, 3 base and 2 upgraded gives cell 4. That
        // cell's colour and scale tweens then play forward.
        int point = (UpgradedPoints + BasePoints) - 1;
        CharacterSkillPoints[point].GetComponent<TweenColor>().to = UpgradedColor;
        CharacterSkillPoints[point].GetComponent<TweenColor>().PlayForward();
        CharacterSkillPoints[point].GetComponent<TweenScale>().PlayForward();
    }
}
