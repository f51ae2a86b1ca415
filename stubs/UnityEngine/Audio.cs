// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener (Unity 4): silent; a clip lasts a fixed placeholder length, playback runs on unscaled game time; Play prints "[sound] <clip name>".
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public const float PlaceholderLength = 2f;

		public float length { get; set; } = PlaceholderLength;
		public int frequency { get { return 44100; } }
		public int channels { get { return 1; } }
		public int samples { get { return (int)(length * frequency); } }
		public bool isReadyToPlay { get { return true; } }

		public AudioClip() { }
		public AudioClip(string name) { this.name = name; }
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
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public bool ignoreListenerVolume { get; set; }
		public bool ignoreListenerPause { get; set; }
		public float panLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;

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

		public float time
		{
			get
			{
				if (!playing) return 0f;
				float pos = paused ? pausedAt : Now - startedAt;
				float len = Length(current);
				if (loop && len > 0f) pos %= len;
				return Mathf.Min(pos, len);
			}
			set
			{
				if (paused) pausedAt = value;
				else startedAt = Now - value;
			}
		}
		public int timeSamples { get { return (int)(time * 44100); } set { time = value / 44100f; } }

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
		public void PlayDelayed(float delay)
		{
			Play(0UL);
			startedAt = Now + delay;
		}
		public void Stop() { playing = false; paused = false; oneShotEnd = -1f; }
		public void Pause()
		{
			if (!playing || paused) return;
			pausedAt = Now - startedAt;
			paused = true;
		}
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			if (c == null) return;
			Engine.Print("[sound] " + c.name);
			oneShotEnd = Mathf.Max(oneShotEnd, Now + c.length);
		}

		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { PlayClipAtPoint(c, position, 1f); }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume)
		{
			if (c != null) Engine.Print("[sound] " + c.name);
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
