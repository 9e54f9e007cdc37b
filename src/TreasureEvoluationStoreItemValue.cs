/*
 * One store entry; its sid and id are sent when buying it.
 */
using UnityEngine;

public class TreasureEvoluationStoreItemValue
{
    public int bid;
    public string ctype;
    public int id;
    public int sid;
    public int num;
    public int has;
}
