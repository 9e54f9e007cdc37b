/*
 * Marks one formation slot. It holds the card object in the slot (null when empty) and the
 * position reported when cards move between slots.
 */
using UnityEngine;

public class UIFormationDragDropSurface : MonoBehaviour {
    public GameObject itemRenderer;
    public int position;
}
