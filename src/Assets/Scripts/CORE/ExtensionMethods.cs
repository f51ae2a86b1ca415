using UnityEngine;
using System.Collections.Generic;

// Extension methods the game calls on lists, arrays, transforms and game objects.
public static class ExtensionMethods {
	public static T Random<T>(this List<T> list) {
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	public static T Random<T>(this T[] array) {
		return array[UnityEngine.Random.Range(0, array.Length)];
	}

	public static T First<T>(this List<T> list) {
		return list[0];
	}

	public static T First<T>(this T[] array) {
		return array[0];
	}

	public static T Last<T>(this List<T> list) {
		return list[list.Count - 1];
	}

	public static T Last<T>(this T[] array) {
		return array[array.Length - 1];
	}

	public static void SetLocalX(this Transform transform, float x) {
		Vector3 position = transform.localPosition;
		position.x = x;
		transform.localPosition = position;
	}

	public static void SetLocalY(this Transform transform, float y) {
		Vector3 position = transform.localPosition;
		position.y = y;
		transform.localPosition = position;
	}

	public static void ShiftLocalX(this Transform transform, float x) {
		Vector3 position = transform.localPosition;
		position.x += x;
		transform.localPosition = position;
	}

	public static void ShiftLocalY(this Transform transform, float y) {
		Vector3 position = transform.localPosition;
		position.y += y;
		transform.localPosition = position;
	}

	public static void SetLocalPosition(this Transform transform, float x, float y, float z) {
		transform.localPosition = new Vector3(x, y, z);
	}

	//the angle in radians
	public static void SetZRotation(this Transform transform, float radians) {
		Vector3 angles = transform.localEulerAngles;
		angles.z = radians * Mathf.Rad2Deg;
		transform.localEulerAngles = angles;
	}

	public static void SetRotationEulerAngles(this Transform transform, Vector3 eulerAngles) {
		transform.localEulerAngles = eulerAngles;
	}

	//the layer of the object and all below it
	public static void SetLayerOnAll(this GameObject gameObject, int layer) {
		gameObject.layer = layer;
		foreach (Transform child in gameObject.transform) {
			child.gameObject.SetLayerOnAll(layer);
		}
	}

	//the components of type T on the object and its parents
	public static T[] GetComponentsInParents<T>(this GameObject gameObject) where T : Component {
		List<T> components = new List<T>();
		for (Transform current = gameObject.transform; current != null; current = current.parent) {
			components.AddRange(current.GetComponents<T>());
		}
		return components.ToArray();
	}

	//the first component of type T on the object or one of its parents
	public static T GetComponentInParents<T>(this GameObject gameObject) where T : Component {
		Transform current = gameObject.transform;
		while (current != null) {
			T component = current.GetComponent<T>();
			if (component != null) return component;
			current = current.parent;
		}
		return null;
	}

	// detaches and destroys every child (the parent is empty at once, the children go at the end of the frame)
	public static void DestroyChildren(this Transform transform) {
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
			children.Add(child);
		foreach (Transform child in children) {
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}
}
