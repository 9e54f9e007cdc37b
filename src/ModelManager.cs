/*
 * Keeps one model instance per name in a lazily created registry. GetModel creates a missing model
 * on demand through Activator. The generic form uses the short type name as the key; the string
 * form uses the given name and resolves the type first in the assembly loaded by ScriptManager,
 * then with Type.GetType. DisposeInstance calls Destroy on every registered model and drops the
 * registry, so the next access starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModelManager
{
    private static ModelManager mInstance = null;

    private Dictionary<string, IModel> mModels;

    private ModelManager()
    {
        mModels = new Dictionary<string, IModel>();
    }

	public static ModelManager GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new ModelManager();
		}
		return mInstance;
	}

	public static void DisposeInstance()
	{
		if (mInstance != null)
		{
			mInstance.Dispose();
			mInstance = null;
		}
	}

	public static T GetModel<T>() where T : IModel
	{
		Type type = typeof(T);
		// The key is Type.Name without a namespace, so GetModel("LoginModel") and
		// GetModel<LoginModel>() return the same instance.
		object obj = GetInstance().Get(type.Name);
		if (obj == null)
		{
			obj = Activator.CreateInstance(type);
			GetInstance().Add(type.Name, obj as IModel);
		}
		return (T)obj;
	}

	public static void RemoveModel<T>() where T : IModel
	{
		GetInstance().Remove(typeof(T).Name);
	}

	public static IModel GetModel(string name)
	{
		object obj = GetInstance().Get(name);
		if (obj == null)
		{
			Type type = ScriptManager.GetType(name);
			if (type == null)
			{
				type = Type.GetType(name);
			}
			obj = Activator.CreateInstance(type);
			GetInstance().Add(name, obj as IModel);
		}
		return obj as IModel;
	}

	public static void RemoveModel(string name)
	{
		GetInstance().Remove(name);
	}

	public void Add(string name, IModel model)
	{
		// A duplicate name is logged and ignored, so the model registered first stays.
		if (this.mModels.ContainsKey(name))
		{
			Logger.Log("已經存在的Model: " + name);
			return;
		}
		this.mModels.Add(name, model);
	}

	public void Remove(string name)
	{
		if (this.mModels.ContainsKey(name))
		{
			this.mModels.Remove(name);
		}
	}

	public IModel Get(string name)
	{
		if (!this.mModels.ContainsKey(name))
		{
			return null;
		}
		return this.mModels[name];
	}

	public void Dispose()
	{
		// Every model gets Destroy before the dictionary is cleared.
		foreach (KeyValuePair<string, IModel> current in this.mModels)
		{
			current.Value.Destroy();
		}
		this.mModels.Clear();
	}
}
