/*
 * Serializable field-only copies of a placed sticker's transform. Set copies a Vector3 or
 * Quaternion into plain floats, and Get rebuilds the Unity value from them.
 */
using System;
using UnityEngine;

// A sticker placed on a world's page: saved per profile in UserData.
[Serializable]
public class StickerAniData {
	public string name;
	public string key;
	public int level;
	public Vector3Data position;
	public QuaternionData rotation;
	public Vector3Data localScale;

	/// <summary>
	/// Strings and nested objects are created here, so none of them is null on a fresh instance.
	/// level stays 0.
	/// </summary>
	public StickerAniData() {
		name = string.Empty;
		key = string.Empty;
		position = new Vector3Data();
		rotation = new QuaternionData();
		localScale = new Vector3Data();
	}
}

[Serializable]
public class Vector3Data {
	public float x;
	public float y;
	public float z;

	public void Set(Vector3 value) {
		x = value.x;
		y = value.y;
		z = value.z;
	}

	public Vector3 Get {
		get { return new Vector3(x, y, z); }
	}
}

[Serializable]
public class QuaternionData {
	public float x;
	public float y;
	public float z;
	/// <summary>
	/// w starts at 1, so Get on a fresh instance returns the identity rotation (0,0,0,1) rather
	/// than an all-zero quaternion.
	/// </summary>
	public float w = 1f;

	public void Set(Quaternion value) {
		x = value.x;
		y = value.y;
		z = value.z;
		w = value.w;
	}

	public Quaternion Get {
		get { return new Quaternion(x, y, z, w); }
	}
}
