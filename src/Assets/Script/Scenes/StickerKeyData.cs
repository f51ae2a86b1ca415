/*
 * A lazily created singleton mapping each LEVEL to its own list of string keys. Keys holds no
 * duplicates per level, and a level's list is created empty on first access.
 */
using System.Collections.Generic;

// The free save keys of each world's sticker page ("0" .. MAX_STICKERS-1).
public class StickerKeyData
{
	private static StickerKeyData _instance;
	public static StickerKeyData Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new StickerKeyData();
			}
			return _instance;
		}
	}

	private Dictionary<LEVEL, List<string>> _keys = new Dictionary<LEVEL, List<string>>();

	private List<string> Keys(LEVEL level)
	{
		List<string> keys;
		if (!_keys.TryGetValue(level, out keys))
		{
			keys = new List<string>();
			_keys.Add(level, keys);
		}
		return keys;
	}

	public void Add(string key)
	{
		// Adds the key to every value of LEVEL; a list that already has it is left unchanged.
		foreach (LEVEL level in System.Enum.GetValues(typeof(LEVEL)))
		{
			Add(level, key);
		}
	}

	public void Add(LEVEL level, string key)
	{
		if (!Keys(level).Contains(key))
		{
			Keys(level).Add(key);
		}
	}

	public void Remove(LEVEL level, string key)
	{
		Keys(level).Remove(key);
	}

	public void RemoveAt(LEVEL level, int index)
	{
		// This removes by position, where Remove removes by value.
		Keys(level).RemoveAt(index);
	}

	public int Count(LEVEL level)
	{
		return Keys(level).Count;
	}

	public string Data(LEVEL level, int index)
	{
		// An index of Count or more throws ArgumentOutOfRangeException.
		return Keys(level)[index];
	}

	public void Clear(LEVEL level)
	{
		Keys(level).Clear();
	}
}
