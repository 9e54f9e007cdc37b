/*
 * One activity menu entry, built by ActivityController and drawn by UIActivityItemRenderer.
 */
using UnityEngine;

public class ActivityValue
{
    public string module;

    public int dir;

    public bool isLast;

    public bool flag;

    public int time;
}
