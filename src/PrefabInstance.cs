/*
 * Holds one prefab reference; ExecuteInEditMode makes the component active in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PrefabInstance : MonoBehaviour
{
	public GameObject prefab;
}
