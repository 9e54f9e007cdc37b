/*
 * Base class holding the event handler that UIGoodsItemRenderer reports its clicks through.
 */
using UnityEngine;

public class UIItemRenderer : UIScriptBehaviour
{
    // event handler
    public TypeEventHandler eventHandler;
}
