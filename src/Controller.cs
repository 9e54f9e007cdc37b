using UnityEngine;

/// <summary>
/// Base of every module screen. It sits on the module's root, which AssetManager.LoadModule names
/// after the module.
/// </summary>
public class Controller : MonoBehaviour
{
    /// <summary>
    /// True lets ModuleManager.Show close this module when another one opens; false keeps it open
    /// under the new one.
    /// </summary>
    protected bool mIsCorss = true;

    public bool IsCorss
    {
        get { return mIsCorss; }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Loads a prefab of this module, e.g. Load("ArenaEffect") in the Arena module loads
    /// Modules/Arena/ArenaEffect. A missing prefab gives null.
    /// </summary>
    protected GameObject Load(string name)
    {
        return AssetManager.LoadAtModule(name, gameObject.name);
    }

    /// <summary>
    /// Loads a prefab of another module, e.g. LoadAtModule("SubUserInfoBattle", "Controls").
    /// </summary>
    protected GameObject LoadAtModule(string name, string module)
    {
        return AssetManager.LoadAtModule(name, module);
    }
}
