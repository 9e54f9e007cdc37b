/*
 * Pairs an icon sprite with the StoneValue it shows, and has no behaviour of its own.
 */
using UnityEngine;

public class UIStonePart : MonoBehaviour
{
	public UISprite icon;
	public StoneValue value;
}
