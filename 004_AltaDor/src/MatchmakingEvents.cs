/*
 * Holds inspector references for the matchmaking screen's fighters, labels, tweens and loader. No
 * behaviour is defined here.
 */
using UnityEngine;
using Zaltavex.Util;

public class MatchmakingEvents : MonoBehaviour {
	
	public UI2DSpriteAnimation playerAnimation;
	public UI2DSpriteAnimation enemyAnimation;
	
	public TweenTransform upperTween;
	public TweenTransform bottomTween;
	
	public UILabel playerLabel;
	public UILabel enemyLabel;
	
	public UILabel playerRank;
	public UILabel enemyRank;
	
	public UILabel playerRanking;
	public UILabel enemyRanking;
	
	private MatchmakingOnline matchmaking;
	
	public GameObject playerFighterPivot;
	public GameObject enemyFighterPivot;
	
	public CharacterTypeToPrefab typeToPrefab;
	public CharacterLoader characterLoader;
	
	public GameObject loadingObject;
	
	/// <summary>
	/// The values count up from 0 in the order declared, starting at Type.
	/// </summary>
	private enum CharacterProperty
	{
		Type = 0,
		Attack,
		Defense,
		Life,
		RealLevel,
		UpgradedLevel,
		Experience
	}
}
