/*
 * Wraps one Unity AudioSource to play the current song's clip and manage volume. Volume steps by
 * 0.1 and is floored at 0 by SetVolume. Mute toggles between silence and the last audible level.
 */
using UnityEngine;
using System;

public class AudioService {

	private AudioSource audioSource;

	private SongData _currentSong;

	/// <summary>
	/// Level restored on unmute. Its starting value covers unmuting when no level has been saved
	/// yet.
	/// </summary>
	private float previousVolume = 0.1f;
	
	public AudioService (AudioSource audioSource) {
		this.audioSource = audioSource;

		this.audioSource.volume = Constants.DEFAULT_VOLUME;
	}

	public void Play () {
		// Play always assigns the clip from CurrentSong, so CurrentSong must be set first.
		audioSource.clip = _currentSong.SongStream;
		audioSource.Play();
	}

	public void Pause(){
		audioSource.Pause();
	}

	public void Stop(){
		audioSource.Stop();
	}

	public SongData CurrentSong {
		get {
			return _currentSong;
		}
		set {
			_currentSong = value;
		}
	}

	public TimeSpan CurrentPlayTime() {
		return TimeSpan.FromSeconds(audioSource.time);
	}

	public bool IsPlaying() {
		return audioSource.isPlaying;
	}

	public void DecreaseVolume() {
		if(audioSource.volume > 0)
			audioSource.volume -= 0.1f;
	}

	public void IncreaseVolume() {
		if(audioSource.volume < 1)
			audioSource.volume += 0.1f;		
	}

	public void SetVolume(float volume) {

		if(volume > 0)
			audioSource.volume = volume;
		else audioSource.volume = 0;
	}

	public void Mute() {
		// Toggle example: at 0.8, the first call saves 0.8 and sets 0. The second call restores
		// 0.8. If the saved level is not above 0, 0.1 is used instead.
		if(audioSource.volume != 0) {
			previousVolume = audioSource.volume;
			audioSource.volume = 0;
		} 
		else {

			if(previousVolume > 0) {
				audioSource.volume = previousVolume;
			} else {
				audioSource.volume = 0.1f;
			}
		}
	}
}
