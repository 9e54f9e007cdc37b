/*
 * Turns itself off in Start, so later Update callbacks do not run; subclasses can override Start
 * and still call it.
 */
using UnityEngine;

public class DisableBehaviour : MonoBehaviour
{
	protected virtual void Start ()
	{ 
		enabled = false;
	}
}
