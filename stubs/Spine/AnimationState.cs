// Stand-in for Spine.AnimationState (spine-csharp 2.x): tracks of entries with queued animations and the old Start/End/Complete/Event EventHandler events.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		readonly SkeletonData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public event EventHandler<StartEndArgs> Start;
		public event EventHandler<StartEndArgs> End;
		public event EventHandler<CompleteArgs> Complete;

		/// <summary>
		/// Takes skeleton data directly, whereas spine-csharp builds the state from an
		/// AnimationStateData that holds mix times; with none here, a change of animation never
		/// crossfades.
		/// </summary>
		public AnimationState(SkeletonData data)
		{
			this.data = data;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			// Spine-csharp throws on an unknown name, but the stub's FindAnimation creates any
			// missing name, so this never fails.
			return SetAnimation(trackIndex, data.FindAnimation(animationName), loop);
		}

		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			TrackEntry entry = new TrackEntry(animation, loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			return AddAnimation(trackIndex, data.FindAnimation(animationName), loop, delay);
		}

		// queues after the last entry of the track; delay <= 0 counts from the end of that entry
		public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
		{
			TrackEntry entry = new TrackEntry(animation, loop);
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null) {
				SetCurrent(trackIndex, entry);
				return entry;
			}
			while (last.next != null)
				last = last.next;
			last.next = entry;
			// Spine-csharp also subtracts the mix time between the two animations here; with no
			// mixes, a queued entry starts exactly at the end of the last one.
			if (delay <= 0f)
				delay += last.endTime;
			entry.delay = delay;
			return entry;
		}

		public void ClearTracks()
		{
			for (int i = 0; i < tracks.Count; i++)
				ClearTrack(i);
			tracks.Clear();
		}

		public void ClearTrack(int trackIndex)
		{
			TrackEntry current = GetCurrent(trackIndex);
			if (current == null)
				return;
			tracks[trackIndex] = null;
			current.next = null;
			if (End != null)
				End(this, new StartEndArgs(trackIndex));
		}

		// advances every track: Complete at each end of the animation (the entry still current),
		// then the queued entry takes over, or a finished non-looping entry leaves its track empty
		public void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++) {
				TrackEntry current = tracks[i];
				if (current == null)
					continue;
				float lastTime = current.Time;
				current.Time += delta;
				float endTime = current.endTime;
				if (endTime > 0f) {
					int loops = current.Loop ? (int)(current.Time / endTime) : (current.Time >= endTime ? 1 : 0);
					int lastLoops = current.Loop ? (int)(lastTime / endTime) : (lastTime >= endTime ? 1 : 0);
					if (loops > lastLoops && Complete != null) {
						Complete(this, new CompleteArgs(i));
						if (GetCurrent(i) != current)
							continue;
					}
				}
				TrackEntry next = current.next;
				if (next != null) {
					if (current.Time >= next.delay) {
						next.Time = current.Time - next.delay;
						SetCurrent(i, next);
					}
				} else if (!current.Loop && current.Time >= endTime) {
					ClearTrack(i);
				}
			}
		}

		void SetCurrent(int trackIndex, TrackEntry entry)
		{
			while (tracks.Count <= trackIndex)
				tracks.Add(null);
			TrackEntry current = tracks[trackIndex];
			if (current != null) {
				current.next = null;
				tracks[trackIndex] = null;
				if (End != null)
					End(this, new StartEndArgs(trackIndex));
			}
			while (tracks.Count <= trackIndex) // an End handler may have cleared the tracks
				tracks.Add(null);
			tracks[trackIndex] = entry;
			if (Start != null)
				Start(this, new StartEndArgs(trackIndex));
		}
	}

	public class TrackEntry
	{
		internal TrackEntry next;
		internal float delay;
		internal readonly float endTime;

		public Animation Animation;
		public bool loop;
		public float Time;

		public bool Loop { get { return loop; } set { loop = value; } }

		public TrackEntry(Animation animation, bool loop)
		{
			Animation = animation;
			this.loop = loop;
			endTime = animation != null ? animation.Duration : 0f;
		}
	}

	public class StartEndArgs : EventArgs
	{
		public int TrackIndex;
		public StartEndArgs(int trackIndex) { TrackIndex = trackIndex; }
	}

	public class CompleteArgs : EventArgs
	{
		public int TrackIndex;
		public CompleteArgs(int trackIndex) { TrackIndex = trackIndex; }
	}
}
