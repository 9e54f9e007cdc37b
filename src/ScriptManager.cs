/*
 * Holds an assembly loaded from raw bytes and looks up type names in it, with the normal runtime
 * lookup as a fallback. Until Load has been called, both Get overloads return null. Add attaches a
 * component by type name and prefers a type from the loaded assembly; ModelManager uses GetType
 * the same way when it creates models by name.
 */
using System;
using System.Reflection;
using UnityEngine;

public class ScriptManager
{
    private static ScriptManager mInstance;

    private Assembly mAssembly;

    public static ScriptManager GetInstance()
    {
        if (ScriptManager.mInstance == null)
        {
            ScriptManager.mInstance = new ScriptManager();
        }
        return ScriptManager.mInstance;
    }

    public static Type GetType(string name)
    {
        return ScriptManager.GetInstance().Get(name);
    }

    public static Type GetType(Type type)
    {
        return ScriptManager.GetInstance().Get(type);
    }

    public static Component AddComponent(GameObject go, string name)
    {
        return ScriptManager.GetInstance().Add(go, name);
    }

    public static UIScriptBehaviour AddScript(GameObject go, string name)
    {
        return ScriptManager.GetInstance().Add(go, name) as UIScriptBehaviour;
    }

    public void Load(byte[] bytes)
    {
        this.mAssembly = Assembly.Load(bytes);
    }

    public Type Get(string name)
    {
        if (this.mAssembly == null)
        {
            return null;
        }
        return this.mAssembly.GetType(name);
    }

    public Type Get(Type type)
    {
        if (this.mAssembly == null)
        {
            return null;
        }
        // Only the short Name is passed, and Assembly.GetType expects a full name, so this finds a
        // type only if it is declared without a namespace.
        return this.mAssembly.GetType(type.Name);
    }

    public Component Add(GameObject go, string typeName)
    {
        Type type = this.Get(typeName);
        if (type != null)
        {
            return go.AddComponent(type);
        }
        // Type.GetType with a bare name searches the calling assembly and mscorlib.
        return go.AddComponent(Type.GetType(typeName));
    }
}
