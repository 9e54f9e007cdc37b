/*
 * Empty drop slot holding the position number and depth a dropped hero takes.
 */
using UnityEngine;

public class UIBattleDragDropSurface : MonoBehaviour {
    public GameObject itemRenderer;
    public int position;
    public int depth;
}
