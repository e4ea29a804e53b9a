// Host helpers: build hierarchies and set inspector values, as Unity's scene and prefab files would.
using System;
using System.Reflection;
using UnityEngine;

public static class Build
{
	// A child GameObject under parent (or a root when parent is null) with the given components added.
	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// Sets a serialized field (private ones included, base classes searched) as the inspector would.
	public static T Set<T>(T target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return target; }
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}
}
