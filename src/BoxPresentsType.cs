/*
 * Event name the box presents model raises after storing new presents data.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class BoxPresentsType
{
	public const string GET_BOX_PRESNETS_VALUE_SUCCEED = "get_boxs_presents_value_succeed";
}
