/*
 * Holds inspector references to a background sprite, a ball and an animation object.
 */
using UnityEngine;

public class UIBattleRageRender : MonoBehaviour {
	public UISprite background;
	public GameObject ball;
	public GameObject animte;
}
