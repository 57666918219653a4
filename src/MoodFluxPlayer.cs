/*
 * Coordinates playback, the playlist and mood-based song selection. The constructor loads the
 * genre-keyed library and wires an AudioService into a PlaylistManager. CurrentSong is read from
 * the AudioService, which PlaylistManager updates whenever it plays. Each play action records the
 * song in a history of at most LAST_SONGS_TRACKED entries. In mood mode, PlayNext feeds an emotion
 * rating into a per-genre likeness ranking. When playback reaches the last playlist entry, it
 * appends songs drawn mostly from genres rated at or above LIKENESS_THRESHHOLD, avoiding the
 * recent history.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoodFluxPlayer {

    private Dictionary<string, List<SongData>> _librarySongs;

    private int _numberOfSongs;

    private AudioService audioPlayer;

    private LibraryService libraryService;

    private PlaylistManager playlistManager;

    private bool moodMode;

    private List<GenreLikenessData> _likenessRanking;

    /// <summary>
    /// Songs appended per mood batch: the genre count clamped into
    /// MIN_DEFAULT_MOOD_SONGS_ADDED..MAX_DEFAULT_MOOD_SONGS_ADDED.
    /// </summary>
    private int numberOfMoodSongsGenerated;

    /// <summary>
    /// Recent songs, oldest first; excluded from mood batches.
    /// </summary>
    private Queue<SongData> lastPlayedSongs;

    /// <summary>
    /// Optional; when null, PlayNext records no likeness.
    /// </summary>
    private EmotionManager emotionManager;


    public MoodFluxPlayer(AudioSource audiosource, EmotionManager emotionManager = null)
    {
        this.emotionManager = emotionManager;
        audioPlayer = new AudioService(audiosource);

        libraryService = new LibraryService();

        playlistManager = new PlaylistManager(audioPlayer);

        lastPlayedSongs = new Queue<SongData>();

        LikenessRanking = new List<GenreLikenessData>();

        _librarySongs = libraryService.LoadLibrary();

        _numberOfSongs = PlayerUtil.GetNumberOfSongs(LibrarySongs);

        // Example: 1 genre gives 2, 3 genres give 3, 7 genres give 5.
        numberOfMoodSongsGenerated = _librarySongs.Count;

        if (numberOfMoodSongsGenerated < Constants.MIN_DEFAULT_MOOD_SONGS_ADDED)
            numberOfMoodSongsGenerated = Constants.MIN_DEFAULT_MOOD_SONGS_ADDED;
        else if (numberOfMoodSongsGenerated > Constants.MAX_DEFAULT_MOOD_SONGS_ADDED)
            numberOfMoodSongsGenerated = Constants.MAX_DEFAULT_MOOD_SONGS_ADDED;
    }

    public void Play()
    {
        audioPlayer.Play();

        if (CurrentSong != null)
        {
            // Drop the oldest entry before adding, so the history never exceeds
            // LAST_SONGS_TRACKED.
            if (lastPlayedSongs.Count == Constants.LAST_SONGS_TRACKED)
            {
                lastPlayedSongs.Dequeue();
            }

            lastPlayedSongs.Enqueue(CurrentSong);
        }

    }
    public void Pause()
    {
        audioPlayer.Pause();
    }

    public void Stop()
    {
        audioPlayer.Stop();
    }

    public void PlayPlaylist(bool fromBeginning = false)
    {

        // This clears only the AudioService's song and stops playback. PlaylistManager keeps its
        // own current song, which its Play resumes when set.
        if (fromBeginning)
        {
            CurrentSong = null;
            playlistManager.Stop();
        }

        // Does nothing while audio is already playing, so repeated calls do not restart the song.
        if (!isPlaying())
        {
            playlistManager.Play();

            if (CurrentSong != null)
            {
                if (lastPlayedSongs.Count == Constants.LAST_SONGS_TRACKED)
                {
                    lastPlayedSongs.Dequeue();
                }

                lastPlayedSongs.Enqueue(CurrentSong);
            }
        }
    }

    public void PlayPrevious()
    {
        playlistManager.PlayPrevious();

        if(CurrentSong != null)
        {
            if (lastPlayedSongs.Count == Constants.LAST_SONGS_TRACKED)
            {
                lastPlayedSongs.Dequeue();
            }

            lastPlayedSongs.Enqueue(CurrentSong);
        }
    }

    public bool PlayNext()
    {
        bool generateSongs = false;

        // Captured before advancing, so the rating is attributed to the song that was just heard.
        SongData currentSong = CurrentSong;

        if(currentSong != null && emotionManager != null)
        {
            float identifiedLikeness;
            identifiedLikeness = emotionManager.GetRating(true);

            AddLikenessCoeficient(currentSong.Genre,identifiedLikeness);
        }

        // After this, CurrentSong is the new song, and that is what is queued in history below.
        playlistManager.PlayNext();
        
        // History and mood extension happen only if a song was current before advancing.
        if (currentSong != null)
        {
            if (lastPlayedSongs.Count == Constants.LAST_SONGS_TRACKED)
            {
                lastPlayedSongs.Dequeue();
            }
            lastPlayedSongs.Enqueue(CurrentSong);

            // Example: with four entries, moving onto index 3 triggers a new batch, and the method
            // returns true.
            if (moodMode && Playlist.IndexOf(CurrentSong) == (Playlist.Count - 1))
            {
                GenerateMoodSongsForPlaylist();
                generateSongs = true;
            }
        }
        return generateSongs;
    }

    public void IncreaseVolume() {
        audioPlayer.IncreaseVolume();
    }

    public void DecreaseVolume() {
        audioPlayer.DecreaseVolume();
    }

    public void SetVolume(float volume) {
        audioPlayer.SetVolume(volume);
    }

    public void MuteUnmute() {
        audioPlayer.Mute();
    }

    public void UpdatePlaylist() {

        if (audioPlayer.IsPlaying())
        {
            // Advances when within PLAYLIST_CHANGE_DELAY of the end. For example, a 200 s song at
            // 199.5 s gives 0.5 < 1.0. This path records neither history nor likeness.
            if (Math.Abs(
                audioPlayer.CurrentSong.Duration.TotalSeconds - audioPlayer.CurrentPlayTime().TotalSeconds)
                < Constants.PLAYLIST_CHANGE_DELAY)
            {
                playlistManager.PlayNext();
            }
        }
    }

    public void AddToPlaylist(SongData song) {
        playlistManager.AddToPlaylist(song);
    }

    public void RemoveFromPlaylist(SongData song) {
        playlistManager.RemoveFromPlaylist(song);
    }

    public void ClearPlaylist()
    {
        playlistManager.ClearPlaylist();
    }


    public bool isLastPlaylistSong() {
        // Requires a current song and a non-empty playlist; otherwise the call throws.
        return playlistManager.CurrentSong.Equals
            (
                playlistManager.Playlist[playlistManager.Playlist.Count - 1]
            );
    }

    public void InitializeMoodMode()
    {
        // Generated before clearing: one random song per genre, shuffled.
        List<SongData> generatedSongs = GetInitialMoodSongs();
        ClearPlaylist();
        LikenessRanking.Clear();

        foreach (SongData song in generatedSongs)
        {
            // Gives every library genre a ranking entry, so later ratings update an existing
            // entry.
            LikenessRanking.Add(new GenreLikenessData(song.Genre));
            AddToPlaylist(song);
        }

        // Enables PlayNext to extend the playlist when it reaches the end.
        moodMode = true;
    }

    private List<SongData> GetInitialMoodSongs()
    {
        List<SongData> generatedPlaylist = new List<SongData>();

        foreach (KeyValuePair<string, List<SongData>> genreSongs in _librarySongs)
        {
            List<SongData> songs = genreSongs.Value;
            generatedPlaylist.Add(
                PlayerUtil.GetRandomSongFromList(songs)
                );
        }

        PlayerUtil.Shuffle(generatedPlaylist);

        return generatedPlaylist;
    }

    public void AddLikenessCoeficient(string genre, float songLikeness)
    {
        Debug.Log("add likeness for " + genre + " the value " + songLikeness);
        GenreLikenessData genreLikenessD = null;
        if (LikenessRanking != null)
        {
            genreLikenessD = LikenessRanking.Find(
                                delegate (GenreLikenessData x)
                                {
                                    return (x.Genre != null && x.Genre == genre);
                                }
                            );
        }
        if (genreLikenessD != null)
        {
            // Running mean. Example: a coefficient of 0.5 over 2 songs plus a rating of 0.8 gives
            // (1.0+0.8)/3 = 0.6, and the count becomes 3.
            genreLikenessD.LikenessCoeficient = (genreLikenessD.LikenessCoeficient * genreLikenessD.NoOfSongsPlayed + songLikeness) / (genreLikenessD.NoOfSongsPlayed + 1);
            genreLikenessD.NoOfSongsPlayed++;
        }
        else
        {
            // An unseen genre gets a fresh entry; this rating is not folded into it.
            LikenessRanking.Add(new GenreLikenessData(genre));
        }
        // Sorted by descending likeness, so the best-liked genre comes first.
        LikenessRanking.Sort(delegate (GenreLikenessData p1, GenreLikenessData p2)

        {
             // descrescator dupa like = *(-1)
            return (-1) * p1.LikenessCoeficient.CompareTo(p2.LikenessCoeficient);
        }
        );
    }

    public void GenerateMoodSongsForPlaylist()
    {
        Debug.Log("Likeness------------------------------------");
        foreach(GenreLikenessData gLD in LikenessRanking)
        {
            Debug.Log(gLD.ToString());
        }
        Debug.Log("------------------------------------");
        Debug.Log("Last Played------------------------------------");
        foreach (SongData x in lastPlayedSongs)
        {
            Debug.Log(x.FullName());
        }
        Debug.Log("------------------------------------");
        List<SongData> generatedSongs = new List<SongData>();
        // Liked share is n/2 rounded up: n=5 gives 3 liked and 2 other.
        int likedSongNo = numberOfMoodSongsGenerated / 2 + (numberOfMoodSongsGenerated % 2 > 0 ? 1 : 0);
        int otherSong = numberOfMoodSongsGenerated - likedSongNo; 

        LikenessInformation info = PlayerUtil.GetLikenessInformation(LibrarySongs, LikenessRanking, lastPlayedSongs);

        // With no liked-genre songs, the whole batch comes from other genres.
        if (info.LikedGenreSongs.Count == 0)
        {
            likedSongNo = 0;
            otherSong = numberOfMoodSongsGenerated;
        }

        for (int i = 0; i < likedSongNo; i++)
        {
            if (info.LikedGenreSongs.Count > 0)
            {
                SongData chosenSong = PlayerUtil.GetRandomSongFromList(info.LikedGenreSongs);
                generatedSongs.Add(chosenSong);
                // Removing the pick prevents the same song appearing twice in one batch.
                info.LikedGenreSongs.Remove(chosenSong);
            }
            else
            {
                // The shortfall moves to other genres. Example: 3 liked wanted, the pool empties
                // at i=1, so otherSong grows by 2.
                otherSong += likedSongNo - i;
                break;
            }
        }

        for (int i = 0; i < otherSong; i++)
        {
            // If other genres run out too, the batch is simply smaller.
            if (info.OtherGenreSongs.Count > 0)
            {
                SongData chosenSong = PlayerUtil.GetRandomSongFromList(info.OtherGenreSongs);
                generatedSongs.Add(chosenSong);
                info.OtherGenreSongs.Remove(chosenSong);
            }
        }

        PlayerUtil.Shuffle(generatedSongs);

        Debug.Log("CACACACACACACACACA");
        foreach(SongData song in generatedSongs)
        {
            Debug.Log(song.ToString());
            // AddToPlaylist skips songs already queued, so fewer than the generated count may be
            // appended.
            AddToPlaylist(song);
        }
    }

    public TimeSpan CurrentPlayTime() {
		return audioPlayer.CurrentPlayTime();
	}

	public bool isPlaying() {
		return audioPlayer.IsPlaying();
	}

	public bool HasCurrentSong() {
		return audioPlayer.CurrentSong != null;
	}

	/// <summary>
	/// Returns PlaylistManager's live list, so callers' changes affect playback order.
	/// </summary>
	public List<SongData> Playlist { 
		get { 
			return playlistManager.Playlist;
		} 
		set { 
			playlistManager.Playlist = value;
		} 
	}

	/// <summary>
	/// Delegates to AudioService, the song PlaylistManager last handed over for playing.
	/// </summary>
	public SongData CurrentSong {
		get {
			return audioPlayer.CurrentSong; 
		} 
		set {
			audioPlayer.CurrentSong = value; 
		} 
	}

	public void SetMoodMode (bool moodMode) {
		this.moodMode = moodMode;
	}

	public bool IsMoodMode () {
		return moodMode;
	}

	public Dictionary<string, List<SongData>> LibrarySongs {
		get {
			return _librarySongs;
		}
		set {
			_librarySongs = value;
		}
	}

	public int NumberOfSongs {
		get {
			return _numberOfSongs;
		}
		set {
			_numberOfSongs = value;
		}
	}

	public List<GenreLikenessData> LikenessRanking { 
		get {
			return _likenessRanking;
		}
		set {
			_likenessRanking = value;
		}
	}
}
