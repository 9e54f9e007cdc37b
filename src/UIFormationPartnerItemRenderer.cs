/*
 * Holds references to partnerUnion and partnerHero; its Start and Update are empty.
 */
using UnityEngine;

public class UIFormationPartnerItemRenderer : MonoBehaviour
{
	public GameObject partnerUnion;

	public GameObject partnerHero;

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}
}
