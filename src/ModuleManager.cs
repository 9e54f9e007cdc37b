/*
 * Tracks one full-screen module in Current. Show(name) first hides the current module when it has
 * no Controller or its Controller reports IsCorss. It then loads and instantiates the named module
 * and attaches it as a modal popup under Parent. The name "Main" only clears the old module. City
 * is hidden or shown again as modules cover or reveal it, and Hide destroys a module and clears
 * Current when it is that module.
 */
using System;
using UnityEngine;

public class ModuleManager
{
    public static GameObject City;
    public static GameObject CityTop;
    public static GameObject CityBottom;
    public static GameObject Current;
    public static Transform Parent;

    public static void Show(string name)
    {
        // An empty name, or the name of the module already shown, does nothing; the check works
        // because LoadModule names each clone after its module.
        if (name == string.Empty || (Current != null && Current.name == name))
        {
            return;
        }
        if (Current != null)
        {
            Controller component = Current.GetComponent<Controller>();
            // When the Controller has IsCorss false, the old module stays alive, but Current still
            // moves to the new module if that one loads.
            if (component == null || component.IsCorss)
            {
                ModuleManager.Hide(ModuleManager.Current, true);
                ModuleManager.Current = null;
            }
        }
        // "Main" means no module: the previous module has been hidden at this point, and only
        // unused assets are released.
        if (name == "Main")
        {
            AssetManager.UnloadUnsed();
            return;
        }
        GameObject gameObject = AssetManager.LoadModule(name, null);
        if (gameObject != null)
        {
            ModuleManager.Current = gameObject;
            PopupManager.AddPopup(ModuleManager.Current, true, false, ModuleManager.Parent);
        }
        AssetManager.UnloadUnsed();
    }

	/// <summary>
	/// This overload leaves Current unchanged, so the caller must pass the returned object to Hide
	/// to remove it.
	/// </summary>
	public static GameObject Show(string name, Transform parent, bool hideCity = false)
	{
		if (hideCity && City != null)
		{
			City.SetActive(false);
		}
		GameObject gameObject = AssetManager.LoadModule(name, null);
		if (gameObject != null)
		{
            PopupManager.AddPopup(gameObject, true, false, parent);
		}
		AssetManager.UnloadUnsed();
		return gameObject;
	}

	public static void Hide(GameObject module, bool showCity = true)
	{
		if (module == ModuleManager.Current)
		{
			ModuleManager.Current = null;
		}
		if (showCity && City != null && !City.activeSelf)
		{
			City.SetActive(true);
		}
		if (module != null)
		{
			UnityEngine.Object.Destroy(module);
		}
	}

	public static void Hide()
	{
		ModuleManager.Hide(ModuleManager.Current, true);
	}
}
