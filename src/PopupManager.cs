/*
 * Attaches a popup under a parent, which defaults to the first UIRoot. It resets the popup's local
 * transform and activates it. A modal popup gets a screen-sized BoxCollider that catches input
 * meant for what lies behind it. An overlay popup gets a screen-sized "overlay" sprite at depth 0
 * from the common atlas. RemovePopup either destroys the popup or only deactivates it so it can be
 * shown again.
 */
using System;
using UnityEngine;

public class PopupManager
{
    // 统一添加Popup
    public static void AddPopup(GameObject popup, bool isModal = true, bool isOverlay = false, Transform parent = null)
    {
        if (parent == null && UIRoot.list.Count > 0)
        {
            parent = UIRoot.list[0].transform;
        }
        // A null popup, or a missing parent with no UIRoot to fall back on, returns without
        // changing anything.
        if (parent == null || popup == null)
        {
            return;
        }
        popup.transform.parent = parent;
        popup.transform.localScale = Vector3.one;
        popup.transform.localPosition = Vector3.zero;
        popup.transform.localRotation = Quaternion.identity;

        if (!popup.activeSelf)
        {
            popup.SetActive(true);
        }
        if (isModal)
        {
            BoxCollider boxCollider = popup.AddComponent<BoxCollider>();
            boxCollider.size = new Vector3(Config.RealWidth, Config.RealHeight, 0f);

            if (popup.transform.position.y != 0f)
            {
                // When the popup's world y is not zero, the collider's center moves down by half
                // the screen height; for example, RealHeight 640 puts it at y = -320.
                boxCollider.center = new Vector3(0f, -Config.RealHeight / 2.0f, 0f);
            }
        }
        // overlay采用最大区域
        if (isOverlay)
        {
            UIAtlas commonAtlas = AssetManager.LoadAtCommon("Common", typeof(UIAtlas)) as UIAtlas;
            UISprite sprite = NGUITools.AddSprite(popup, commonAtlas, "overlay");
            // The sprite is 10 units larger than the screen in each direction, for example 970 by
            // 650 on a 960 by 640 screen.
            sprite.width = (int)Config.RealWidth + 10;
            sprite.height = (int)Config.RealHeight + 10;
            sprite.depth = 0;

            if (popup.transform.position.y != 0f)
            {
                sprite.transform.localPosition = new Vector3(0f, -sprite.height / 2.0f, 0f);
            }
        }
    }

    public static void RemovePopup(GameObject popup, bool isDestroy = true)
    {
        if (popup == null)
        {
            return;
        }
        if (isDestroy)
        {
            // Unity's Destroy removes the object at the end of the current frame, not immediately.
            UnityEngine.Object.Destroy(popup);
        }
        else
        {
            popup.SetActive(false);
        }
    }
}
