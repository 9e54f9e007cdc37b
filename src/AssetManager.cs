/*
 * Wraps Resources.Load so that a lookup returning null logs a warning with its path and hands back
 * null instead of failing. The LoadAt* methods build a path with AssetURI.GetModulePath from a
 * folder or module plus a name, then pass it to a Load overload. The GameObject forms cast with
 * as, so a result of another type also comes back as null. LoadModule also instantiates the loaded
 * prefab, and UnloadUnsed frees unreferenced assets and then forces a garbage collection.
 */
using System;
using UnityEngine;

public class AssetManager
{
    public static T Load<T>(string path) where T : UnityEngine.Object
    {
        // Goes through the Type overload so that a miss logs the same warning as every other load.
        return (T)(AssetManager.Load(path, typeof(T)));
    }

    public static GameObject Load(string path)
    {
        GameObject result = Resources.Load(path) as GameObject;
        if (result == null)
        {
            Logger.Log("Warning: Load Failed " + path);
        }
        return result;
    }

    public static UnityEngine.Object Load(string path, System.Type type)
    {
        UnityEngine.Object result = Resources.Load(path, type);
        if (result == null)
        {
            Logger.Log("Warning: Load Failed " + path);
        }
        return result;
    }

    public static GameObject LoadAtCommon(string name)
    {
        return AssetManager.LoadAtCommon(name, typeof(GameObject)) as GameObject;
    }

    public static UnityEngine.Object LoadAtCommon(string name, System.Type type)
    {
        string path = AssetURI.GetModulePath("Common", name);
        return AssetManager.Load(path, type);
    }

    public static GameObject LoadAtControls(string name)
    {
        return AssetManager.LoadAtControls(name, typeof(GameObject)) as GameObject;
    }

    public static UnityEngine.Object LoadAtControls(string name, System.Type type)
    {
        string path = AssetURI.GetModulePath("Controls", name);
        return AssetManager.Load(path, type);
    }

    public static GameObject LoadAtModule(string name, string module)
    {
        return AssetManager.LoadAtModule(name, module, typeof(GameObject)) as GameObject;
    }

    public static UnityEngine.Object LoadAtModule(string name, string module, System.Type type)
    {
        string path = AssetURI.GetModulePath(module, name);
        return AssetManager.Load<UnityEngine.Object>(path);
    }
    public static GameObject LoadModule(string name, EventHandler onComplete = null)
    {
        string path = AssetURI.GetModulePath(name);
        GameObject other = AssetManager.Load<GameObject>(path);
        if (other != null)
        {
            // The clone is renamed to the bare module name, dropping Unity's "(Clone)" suffix,
            // because ModuleManager compares Current.name with requested module names.
            GameObject gameObject = UnityEngine.Object.Instantiate(other) as GameObject;
            gameObject.name = name;
            return gameObject;
        }
        return null;
    }

    public static void UnloadUnsed()
    {
        // Unreferenced assets are released first, so the collection that follows can reclaim what
        // they held; ModuleManager calls this after each module swap.
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
