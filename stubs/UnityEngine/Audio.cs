// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener (Unity 4): silent; a clip lasts a fixed placeholder length, playback runs on unscaled game time; Play prints "[sound] <clip name>".
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public const float PlaceholderLength = 2f;

		public float length { get; set; } = PlaceholderLength;

		public AudioClip() { }
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip current;
		bool playing;
		bool paused;
		float startedAt;   // unscaled time when position 0 was (would have been) played
		float pausedAt;    // position when paused
		float oneShotEnd = -1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }

		static float Now { get { return Time.unscaledTime; } }
		static float Length(AudioClip c) { return c != null ? c.length : 0f; }

		public bool isPlaying
		{
			get
			{
				if (oneShotEnd >= 0f && Now < oneShotEnd) return true;
				if (!playing || paused) return false;
				if (loop && Length(current) > 0f) return true;
				if (Now - startedAt >= Length(current)) { playing = false; return false; }
				return true;
			}
		}

		public void Play() { Play(0UL); }
		public void Play(ulong delay)
		{
			if (paused && current == clip) { paused = false; startedAt = Now - pausedAt; return; }
			current = clip;
			playing = current != null;
			paused = false;
			startedAt = Now + delay / 44100f;
			if (current != null) Engine.Print("[sound] " + current.name);
		}
		public void Stop() { playing = false; paused = false; oneShotEnd = -1f; }
		public void Pause()
		{
			if (!playing || paused) return;
			pausedAt = Now - startedAt;
			paused = true;
		}
	}
}
