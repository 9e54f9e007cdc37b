using UnityEngine;

/// <summary>
/// Finds a node under a transform by path ("Center/Button/Label") and returns it or one of its
/// components. A missing node, or a node without the component, gives null. The methods are also
/// called as extensions: transform.GetLabel("Name").
/// </summary>
public static class UnityHelper
{
    public static T Get<T>(this Component target, string path) where T : Component
    {
        Transform node = target.transform.Find(path);
        if (node == null)
        {
            return null;
        }
        return node.GetComponent<T>();
    }

    public static T Get<T>(this GameObject target, string path) where T : Component
    {
        return Get<T>(target.transform, path);
    }

    public static GameObject GetObject(this Component target, string path)
    {
        Transform node = target.transform.Find(path);
        if (node == null)
        {
            return null;
        }
        return node.gameObject;
    }

    public static GameObject GetObject(this GameObject target, string path)
    {
        return GetObject(target.transform, path);
    }

    public static UILabel GetLabel(this Component target, string path)
    {
        return Get<UILabel>(target, path);
    }

    public static UILabel GetLabel(this GameObject target, string path)
    {
        return Get<UILabel>(target.transform, path);
    }

    public static UIButton GetButton(this Component target, string path)
    {
        return Get<UIButton>(target, path);
    }

    public static UIButton GetButton(this GameObject target, string path)
    {
        return Get<UIButton>(target.transform, path);
    }

    public static UISprite GetSprite(this Component target, string path)
    {
        return Get<UISprite>(target, path);
    }

    public static UISprite GetSprite(this GameObject target, string path)
    {
        return Get<UISprite>(target.transform, path);
    }
}
