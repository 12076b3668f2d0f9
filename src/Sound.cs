/*
 * Acts as a sound service reached through the static Instance, which the most recently awakened
 * object sets. One-shot clips play at the main camera, scaled by the saved sound volume. Named
 * loops each get their own GameObject, kept in a dictionary by clip name until stopped. Clips
 * assigned in the inspector are moved into a name-keyed cache on the first lookup.
 */
using UnityEngine;

/// <summary>
/// Sounds for ClerkGame
/// </summary>
public class Sound : MonoBehaviour {

	public static Sound Instance;
	public string[] pathsToFiles;
	public AudioClip[] sounds;
	private System.Collections.Generic.Dictionary<string, AudioSource> loops = new System.Collections.Generic.Dictionary<string, AudioSource>();
	private System.Collections.Generic.Dictionary<string, AudioClip> audioCache = new System.Collections.Generic.Dictionary<string, AudioClip>();

	public void AddClipToCache(string name) {
		this.GetClip(name);
	}

	/// <summary>
	/// The first lookup moves every inspector clip into the cache and empties the array, so this
	/// happens only once. When two clips share a name, the first one is kept. An unknown name logs
	/// an error and returns null.
	/// </summary>
	private AudioClip GetClip(string name) {
		if(0 < sounds.Length) {
			for(int i = 0, length = sounds.Length; length > i; ++i) {
				if(!audioCache.ContainsKey(sounds[i].name)) {
					audioCache.Add(sounds[i].name, sounds[i]);
				}
			}
			sounds = new AudioClip[0];
		}
		if(audioCache.ContainsKey(name)) {
			return audioCache[name];
		}
		else {
			Debug.LogError(string.Format("clip '{0}' not found", name));
			return null;
		}
	}
	
	public void Play(EventArgs args) {
		if(!args.fastForward) {
			var clip = GetClip(args.String);
			// A sum below 0.01 counts as full volume: (0, 0) gives 1, and (0.3, 0.2) gives 0.5.
			var volume = args.Vector.x + args.Vector.y;
			if(0.01f > volume) volume = 1f;
			Play(clip, volume);
			if(args.Notify) {
				// Reports the act ended once the clip has finished. With no clip, the delay is
				// zero.
				Invoke("Notify", null != clip ? clip.length : 0f);
			}
		}
	}
	public void Play(AudioClip clip, float volumeMultiply = 1) {
		if(null != clip) {
			var volume = volumeMultiply * Game.GetVolumeSound();
			AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position, volume);
		}
	}
	
	public void PlayLoop(EventArgs args) {
		var volume = args.Vector.x + args.Vector.y;
		if(0.01f > volume) volume = 1f;
		PlayLoop(args.String, volume);
	}
	/// <summary>
	/// Looks up the clip by name, so an unknown name logs an error and starts nothing.
	/// </summary>
	public void PlayLoop(string name, float volume = 1) {
		var clip = GetClip(name);
		PlayLoop(clip, volume);
	}
	public void PlayLoop(AudioClip clip, float volume = 1) {
		if(null != clip) {
			var clipKey = clip.name;
			// A loop already playing under the same name is left as it is, even if a different
			// volume is requested.
			if(!loops.ContainsKey(clipKey)) {
				var gameObject = new GameObject(clipKey);
				gameObject.transform.position = Camera.main.transform.position;
				var source = gameObject.AddComponent<AudioSource>();
				source.loop = true;
				source.clip = clip;
				source.volume = Game.GetVolumeSound() * volume;
				source.Play();
				loops.Add(clipKey, source);
			}
		}
	}
	
	public void StopLoop(EventArgs args) {
		StopLoop(args.String);
	}
	/// <summary>
	/// Destroys the loop's GameObject and removes its key, so the same clip can be looped again
	/// later.
	/// </summary>
	public void StopLoop(string name) {
		AudioSource source = null;
		if(loops.TryGetValue(name, out source)) {
			source.Stop();
			Destroy(source.gameObject);
			loops.Remove(name);
		}
	}
	public void StopLoop(AudioClip clip) {
		if(null != clip) {
			StopLoop(clip.name);
		}
	}
	
	private void Notify() {
		CutscenePlayer.Instance.OnActEnded(this.tag);
	}
	
	#region unity functions
	void Awake() {
		Instance = this;
	}
	#endregion
}
