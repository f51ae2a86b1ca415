// Stand-in for NGUI 3.x EventDelegate: a callback in a list (tween onFinished, button/trigger events); one-shot ones leave the list after firing.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;
	public bool oneShot = false;

	public EventDelegate(Callback call) { mCallback = call; }

	public bool Execute()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj is Callback) return mCallback != null && mCallback.Equals(obj);
		EventDelegate d = obj as EventDelegate;
		return d != null && (ReferenceEquals(d, this) || (mCallback != null && mCallback.Equals(d.mCallback)));
	}

	public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : 0; }

	// runs each delegate of the list; one-shot ones are removed after they ran (the list may change while it runs)
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	// adds the callback once (an equal one already there is kept as it is)
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		return false;
	}
}
