/*
 * Runs the epilogue screen. On start it moves itself to the main camera, adds two audio sources
 * and loops the music clip at the saved music volume. The main-menu button plays a click at the
 * saved sound volume and loads the main menu scene.
 */
using UnityEngine;

public class EpilogueController : MonoBehaviour {
	
	#region variables
	#region sounds
	[Header("Sounds")]
	public AudioClip soundButton;
	public AudioClip music;
	#endregion	
	private AudioSource audioSource;
	private AudioSource audioSourceMusic;
	#endregion

	protected void Start() {
		audioSource = gameObject.AddComponent<AudioSource>();
		transform.position = Camera.main.transform.position;
		audioSourceMusic = gameObject.AddComponent<AudioSource>();
		audioSourceMusic.volume = Game.GetVolumeMusic();
		if(null != music) {
			audioSourceMusic.clip = music;
			audioSourceMusic.loop = true;
			audioSourceMusic.Play();
		}
	}

	public void OnButtonFullVersion() {
	}
	public void OnButtonWebSite() {
	}
	public void OnButtonMainMenu() {
		PlaySound(soundButton);
		Application.LoadLevel("MainMenu-2");
	}

	private void PlaySound(AudioClip clip) {
		var volume = Game.GetVolumeSound();
		PlaySound(clip, volume);
	}
	private void PlaySound(AudioClip clip, float volume) {
		// Does nothing when the clip is unset or Start has not yet created the source.
		if(null != clip && null != audioSource) {
			audioSource.PlayOneShot(clip, volume);
		}
	}
}
