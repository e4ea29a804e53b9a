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

	// A UI child: a RectTransform and the given components.
	public static GameObject Ui(GameObject parent, string name, params Type[] components)
	{
		var g = Child(parent, name, typeof(RectTransform));
		foreach (Type t in components) g.AddComponent(t);
		return g;
	}

	public static GameObject Off(GameObject g) { g.SetActive(false); return g; }

	// Sets a serialized field (private ones included, base classes searched) as the inspector would.
	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field).SetValue(target, value);
	}
}
