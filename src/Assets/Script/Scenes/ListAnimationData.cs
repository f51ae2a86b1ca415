/*
 * A lazily created singleton that keeps a list of StickerAnimation per LEVEL. Every public call
 * goes through Stickers, which creates the level's list on first use and prunes dead entries
 * before use.
 */
using System.Collections.Generic;

// The stickers placed on each world's page; stickers destroyed with their scene drop out.
public class ListAnimationData
{
	private static ListAnimationData _instance;
	public static ListAnimationData Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ListAnimationData();
			}
			return _instance;
		}
	}

	private Dictionary<LEVEL, List<StickerAnimation>> _stickers = new Dictionary<LEVEL, List<StickerAnimation>>();

	private List<StickerAnimation> Stickers(LEVEL level)
	{
		List<StickerAnimation> stickers;
		if (!_stickers.TryGetValue(level, out stickers))
		{
			stickers = new List<StickerAnimation>();
			_stickers.Add(level, stickers);
		}
		// Unity's equality treats destroyed components as null, so destroyed stickers drop out
		// here. Count and Data indices therefore always refer to the pruned list.
		stickers.RemoveAll(s => s == null);
		return stickers;
	}

	public void Add(LEVEL level, StickerAnimation sticker)
	{
		// Add does nothing for a sticker already listed, so each appears at most once per level.
		if (!Stickers(level).Contains(sticker))
		{
			Stickers(level).Add(sticker);
		}
	}

	public void Remove(LEVEL level, StickerAnimation sticker)
	{
		Stickers(level).Remove(sticker);
	}

	public int Count(LEVEL level)
	{
		return Stickers(level).Count;
	}

	public StickerAnimation Data(LEVEL level, int index)
	{
		return Stickers(level)[index];
	}

	public void Sort(LEVEL level)
	{
		Stickers(level).Sort();
	}

	public void Clear(LEVEL level)
	{
		Stickers(level).Clear();
	}

	public void Clear()
	{
		// This drops every level's list; the next access starts with a new empty one.
		_stickers.Clear();
	}
}
