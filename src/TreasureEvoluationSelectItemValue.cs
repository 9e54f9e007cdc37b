/*
 * Pairs a treasure with its checked state in the reselection popup.
 */
using UnityEngine;

public class TreasureEvoluationSelectItemValue
{
    public TreasureValue treasureValue;
    public bool isSelected;
} 
