/*
 * All state is static. The first Start creates the lasting object; each sound gets its own
 * AudioSource component on it, destroyed when the sound stops. Play and PlayLoop sound at once and
 * in parallel in _playing. Enqueued sounds wait in _queue until PlayQueuedSounds and then play one
 * at a time as _queuePlaying. Each frame Tick reaps finished sounds, advances the queue, and only
 * then runs the done-callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

// Plays the game's clips on AudioSources of one lasting object: voice, effects and music, a queue, loops and done-callbacks.
// A name resolves to Resources "Audio/<TYPE>/<name>" ("SignIn/GBW_SI_07", "GBW_PP_03"), or is taken as is when it starts with "Audio/".
public static class AudioManager {
	private class Sound {
		public string name;
		public SoundType type;
		public AudioSource source;
		public OnDonePlaying onDonePlaying;
		/// <summary>
		/// Seconds left of a queued pause; Tick counts this down.
		/// </summary>
		public float silence;
		/// <summary>
		/// Null for a silence, which tells Start to create no AudioSource.
		/// </summary>
		public string path;
		public float volume;
	}

	/// <summary>
	/// Null until the first Start; Tick runs only once this object exists.
	/// </summary>
	private static AudioManagerUpdater _updater;
	private static List<Sound> _playing = new List<Sound>();
	private static List<Sound> _queue = new List<Sound>();
	/// <summary>
	/// The queue item now sounding or counting silence; null means the queue is idle.
	/// </summary>
	private static Sound _queuePlaying;
	/// <summary>
	/// While set, Tick does nothing, and any new source is paused as soon as it starts.
	/// </summary>
	private static bool _isPaused;

	#region Play
	public static float Play(string name, SoundType type = SoundType.VO, float volume = 1f, OnDonePlaying onDonePlaying = null, bool stopSameType = false) {
		if (stopSameType) {
			// Queued sounds of the same type are cleared as well, through StopAndClearQueueByType.
			StopSoundOfType(type);
		}
		Sound sound = Create(name, type, volume, onDonePlaying);
		Start(sound, false);
		_playing.Add(sound);
		// The returned value is the clip's length in seconds.
		return sound.source.clip.length;
	}

	public static void PlayLoop(string name, SoundType type, float volume = 1f) {
		Sound sound = Create(name, type, volume, null);
		Start(sound, true);
		_playing.Add(sound);
	}

	public static void Enqueue(string name, SoundType type = SoundType.VO, float volume = 1f, OnDonePlaying onDonePlaying = null) {
		// Nothing plays until PlayQueuedSounds is called.
		_queue.Add(Create(name, type, volume, onDonePlaying));
	}

	//a pause of some seconds in the queue
	public static void Enqueue(float silence, SoundType type, OnDonePlaying onDonePlaying = null) {
		Sound sound = new Sound();
		sound.name = string.Empty;
		sound.type = type;
		sound.silence = silence;
		sound.onDonePlaying = onDonePlaying;
		_queue.Add(sound);
	}

	public static void PlayQueuedSounds() {
		// Does nothing while a queue item is active; Tick then moves through the rest of the
		// queue.
		if (_queuePlaying == null) {
			PlayNextInQueue();
		}
	}
	#endregion

	#region State
	public static bool IsPlaying(SoundType type) {
		for (int i = 0; i < _playing.Count; i++) {
			if (_playing[i].type == type) return true;
		}
		// The queue head counts too, even a silence with no source.
		return _queuePlaying != null && _queuePlaying.type == type;
	}

	public static bool IsPlaying(string name, SoundType type) {
		// Matching uses only the part after the last slash, so "SignIn/GBW_SI_01" and "GBW_SI_01"
		// find the same sound.
		Sound sound = Find(name);
		return sound != null && sound.type == type;
	}

	public static AudioSource GetAudioSourceByName(string name) {
		Sound sound = Find(name);
		return sound != null ? sound.source : null;
	}
	#endregion

	#region Stop
	public static void StopSound(string name) {
		Sound sound = Find(name);
		// Stops every sound with that short name. The loop ends because Stop takes each sound out
		// of _playing, and Find only returns the queue head while it still has a source.
		while (sound != null) {
			Stop(sound);
			sound = Find(name);
		}
	}

	public static void StopSoundOfType(SoundType type) {
		// The loop runs backwards because Stop removes entries from _playing.
		for (int i = _playing.Count - 1; i >= 0; i--) {
			if (_playing[i].type == type) Stop(_playing[i]);
		}
		StopAndClearQueueByType(type);
	}

	public static void StopAndClearQueue() {
		_queue.Clear();
		// The head is stopped but not replaced, and no done-callbacks run.
		if (_queuePlaying != null) Stop(_queuePlaying);
	}

	public static void StopAndClearQueueByType(SoundType type) {
		_queue.RemoveAll(s => s.type == type);
		if (_queuePlaying != null && _queuePlaying.type == type) {
			Stop(_queuePlaying);
			// Once the head is stopped, the next item still in the queue starts.
			PlayNextInQueue();
		}
	}

	public static void StopAllAudioImmediately() {
		// No done-callbacks run for anything stopped here.
		_queue.Clear();
		if (_queuePlaying != null) Stop(_queuePlaying);
		for (int i = _playing.Count - 1; i >= 0; i--) {
			Stop(_playing[i]);
		}
	}

	public static void ClearAudio() {
		StopAllAudioImmediately();
		_isPaused = false;
	}

	public static void StopAndClearSoundPools() {
		ClearAudio();
	}

	public static void Pause() {
		_isPaused = true;
		ForEachSource(s => s.Pause());
	}

	public static void Resume() {
		_isPaused = false;
		ForEachSource(s => s.Play());
	}
	#endregion

	#region Private
	private static string ResolvePath(string name, SoundType type) {
		if (name.StartsWith("Audio/")) return name;
		// Example: "GBW_PP_03" with SoundType.VO resolves to "Audio/VO/GBW_PP_03".
		return "Audio/" + type.ToString() + "/" + name;
	}

	private static string ShortName(string name) {
		int slash = name.LastIndexOf('/');
		return slash < 0 ? name : name.Substring(slash + 1);
	}

	private static Sound Create(string name, SoundType type, float volume, OnDonePlaying onDonePlaying) {
		Sound sound = new Sound();
		sound.name = name;
		sound.type = type;
		sound.path = ResolvePath(name, type);
		sound.volume = volume;
		sound.onDonePlaying = onDonePlaying;
		return sound;
	}

	private static void Start(Sound sound, bool loop) {
		if (_updater == null) {
			GameObject obj = new GameObject("AudioManager");
			Object.DontDestroyOnLoad(obj);
			_updater = obj.AddComponent<AudioManagerUpdater>();
		}
		// Start still creates the lasting object before skipping here, so Tick runs and counts
		// silences down.
		if (sound.path == null) return; //a silence

		sound.source = _updater.gameObject.AddComponent<AudioSource>();
		sound.source.clip = Resources.Load<AudioClip>(sound.path);
		sound.source.volume = sound.volume;
		sound.source.loop = loop;
		sound.source.Play();
		if (_isPaused) sound.source.Pause();
	}

	private static void Stop(Sound sound) {
		_playing.Remove(sound);
		// Stop does not start the next queued item; callers that need the queue to move on call
		// PlayNextInQueue.
		if (_queuePlaying == sound) _queuePlaying = null;
		if (sound.source != null) {
			sound.source.Stop();
			Object.Destroy(sound.source);
			sound.source = null;
		}
	}

	private static Sound Find(string name) {
		string shortName = ShortName(name);
		for (int i = 0; i < _playing.Count; i++) {
			if (ShortName(_playing[i].name) == shortName) return _playing[i];
		}
		// The head matches only while it has a source, so silences are never found by name.
		if (_queuePlaying != null && _queuePlaying.source != null && ShortName(_queuePlaying.name) == shortName) return _queuePlaying;
		return null;
	}

	private static void ForEachSource(System.Action<AudioSource> action) {
		for (int i = 0; i < _playing.Count; i++) {
			if (_playing[i].source != null) action(_playing[i].source);
		}
		if (_queuePlaying != null && _queuePlaying.source != null) action(_queuePlaying.source);
	}

	private static void PlayNextInQueue() {
		// Cleared first so an empty queue leaves the manager idle.
		_queuePlaying = null;
		if (_queue.Count == 0) return;

		_queuePlaying = _queue[0];
		_queue.RemoveAt(0);
		Start(_queuePlaying, false);
	}

	private static void Done(Sound sound) {
		OnDonePlaying onDone = sound.onDonePlaying;
		if (onDone == null) return;

		//the object that asked may be gone with its scene
		Object target = onDone.Target as Object;
		// A destroyed Unity object compares equal to null even though the reference is set, so
		// such callbacks are skipped. Static methods (Target null) and plain C# targets still run.
		if (onDone.Target is Object && target == null) return;
		onDone();
	}

	//called each frame by the lasting object
	internal static void Tick(float deltaTime) {
		// A paused AudioSource reports isPlaying false, so without this early return every paused
		// sound would be reaped as finished.
		if (_isPaused) return;

		// Callbacks are gathered and run only after the lists are settled, so a callback can call
		// Play or Enqueue without upsetting the loops below.
		List<Sound> finished = new List<Sound>();
		for (int i = _playing.Count - 1; i >= 0; i--) {
			Sound sound = _playing[i];
			if (sound.source == null || !sound.source.isPlaying) {
				finished.Add(sound);
				Stop(sound);
			}
		}

		Sound queued = _queuePlaying;
		if (queued != null) {
			bool isOver;
			if (queued.source != null) {
				isOver = !queued.source.isPlaying;
			} else {
				// Example: a 0.5 s silence at 60 frames per second ends after about 30 frames.
				queued.silence -= deltaTime;
				isOver = queued.silence <= 0f;
			}
			if (isOver) {
				Stop(queued);
				finished.Add(queued);
				// The next queued item starts in this same frame.
				PlayNextInQueue();
			}
		}

		for (int i = 0; i < finished.Count; i++) {
			Done(finished[i]);
		}
	}
	#endregion
}

// The lasting object that drives AudioManager each frame.
public class AudioManagerUpdater : MonoBehaviour {
	void Update() {
		// Time.deltaTime is scaled time, so queued silences follow Time.timeScale.
		AudioManager.Tick(Time.deltaTime);
	}
}
