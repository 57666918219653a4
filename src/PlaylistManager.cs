/*
 * Holds an ordered playlist and its own current song. Every play path first copies that song into
 * the shared AudioService, then starts it. Next and previous wrap around the ends. A current song
 * missing from the list sends next back to the first entry, while previous replays it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaylistManager {

	private List<SongData> _playlist; 

	private AudioService playlistPlayer;

	private SongData _currentSong;

	public PlaylistManager (AudioService audioService) {	
		_playlist = new List<SongData>();
		playlistPlayer = audioService;
	}

	/// <summary>
	/// Resumes the current song if set; otherwise starts the first entry. With an empty list and no
	/// current song it does nothing.
	/// </summary>
	public void Play() {
		if(_currentSong != null){
			playlistPlayer.CurrentSong = _currentSong;
			playlistPlayer.Play();
		} else if(_playlist.Count > 0) {
			_currentSong = _playlist[0];
			playlistPlayer.CurrentSong = _currentSong;
			playlistPlayer.Play();
		}
	}

	public void Pause(){
		if(playlistPlayer.IsPlaying()){
		playlistPlayer.Pause();
		}
	}

	public void Stop(){
		if(playlistPlayer.IsPlaying()){
		playlistPlayer.Stop();
		}
	}

	public void PlaySong(SongData song) {
		_currentSong = song;
		Play();
	}
	
	public void PlayNext() {
		if(_playlist.Count > 0) {
			if(_currentSong == null) {
				Play();
			} else {
				int currentSongIndex = _playlist.IndexOf(_currentSong);
				if(currentSongIndex != -1) {
					int nextSongIndex =  ++currentSongIndex;
					// Wraps: in a 3-song list, index 2 moves to 0.
					if(nextSongIndex < _playlist.Count) {
						_currentSong = _playlist[nextSongIndex];
					} else {
						_currentSong = _playlist[0];
					}
					
					Play();
				} else {
					// Current song no longer in the list, so restart from the first entry.
					_currentSong = _playlist[0];
					Play();
				}
			}
		}
	}

	public void PlayPrevious() {
		if(_playlist.Count > 0) {
			if(_currentSong == null) {
				Play();
			} else {
				int currentSongIndex = _playlist.IndexOf(_currentSong);
				if(currentSongIndex != -1) {
					
					int previousSongIndex = --currentSongIndex;
					
					if(previousSongIndex >= 0) {
						_currentSong = _playlist[previousSongIndex];
					} else {
						// Wraps: stepping back from index 0 goes to the last entry.
						_currentSong = _playlist[_playlist.Count - 1];
					}
					
					Play();
				} else {
					// Current song not in the list, so it is replayed.
					Play();
				}
			}
		}
	}

	public void ClearPlaylist() {
		// Replaces the list rather than emptying it; references taken earlier from Playlist keep
		// the old songs. The current song is not reset.
		_playlist = new List<SongData>();
	}

	public void AddToPlaylist(SongData song) {
		//only accept song if it isn't already in the playlist
		if(_playlist.IndexOf(song) == -1){
			_playlist.Add (song);
		}

	}

	public void RemoveFromPlaylist(SongData song) {

		if(_playlist.IndexOf(song) != -1) {
			_playlist.Remove(song);
		}
	}

	/// <summary>
	/// The setter swaps the list without touching the current song.
	/// </summary>
	public List<SongData> Playlist {
		get {
			return _playlist;
		}
		set {
			_playlist = value;
		}
	}

	public SongData CurrentSong {
		get {
			return _currentSong;	
		} 
		set {
			_currentSong = value; 
		}
	}
}
