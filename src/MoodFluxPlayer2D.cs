/*
 * Test front end that drives a MoodFluxPlayer through immediate-mode GUI. Awake builds the player
 * on an AudioSource added to this object, and Update advances its playlist every frame. Each OnGUI
 * pass draws, from left to right, the library list, the current song details and the control
 * buttons, then the playlist. A click calls the matching player method during the pass in which
 * GUI.Button reports it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
/// <summary>
/// Used for testing audio playing system
/// </summary>
public class MoodFluxPlayer2D : MonoBehaviour
{
    private MoodFluxPlayer moodFluxPlayer;
    /// <summary>
    /// The text field's contents must be fed back into GUI.TextField on every OnGUI call, so the
    /// typed text lives in this field between passes.
    /// </summary>
    private string songLikeness = String.Empty;

    private void Awake()
    {
        // The player is created in Awake so it exists before the first Update or OnGUI call uses
        // it.
        moodFluxPlayer = new MoodFluxPlayer(gameObject.AddComponent<AudioSource>());
    }

    void Start()
    {
    }

    void Update()
    {
        moodFluxPlayer.UpdatePlaylist();
    }
    void OnGUI()
    {
        RenderLibrary();
        RenderCurrentSong();
        RenderControls();
        RenderPlaylist();
    }
    private void RenderLibrary()
    {
        Dictionary<string, List<SongData>> librarySongs = moodFluxPlayer.LibrarySongs;

        // i counts rows across all dictionary entries, so songs from every key stack in one column
        // 25 px apart. For example, the third song overall (i = 2) is drawn at y = 75.
        int i = 0;
        foreach (KeyValuePair<string, List<SongData>> librarySongsPair in librarySongs)
        {
            foreach (SongData song in librarySongsPair.Value)
            {
                // The name button sets the current song, and the "+" button beside it appends the
                // song to the playlist.
                if (GUI.Button(new Rect(10, (i + 1) * 25, 300, 25), song.FullName()))
                {
                    moodFluxPlayer.CurrentSong = song;
                }
                if (GUI.Button(new Rect(10 + 300, (i + 1) * 25, 25, 25), "+"))
                {
                    moodFluxPlayer.AddToPlaylist(song);
                }
                i++;
            }
        }
    }

    private void RenderCurrentSong()
    {
        SongData currentSong = moodFluxPlayer.CurrentSong;
        // Details are drawn only when the player reports a current song, as rows from y = 25 to y
        // = 125 at x = 340.
        if (moodFluxPlayer.HasCurrentSong())
        {
            GUI.Label(new Rect(340, 25, 300, 25), "Song:" + currentSong.FullName());
            GUI.Label(new Rect(340, 50, 300, 25), "Album:" + currentSong.Album);
            GUI.Label(new Rect(340, 75, 300, 25), "Genre:" + currentSong.Genre);
            GUI.Label(new Rect(340, 100, 300, 25), "Year:" + currentSong.Year);
            GUI.Label(new Rect(340, 125, 300, 25), "PlayTime:" + moodFluxPlayer.CurrentPlayTime().ToString() + "/" + currentSong.Duration.ToString());
        }
    }

    private void RenderControls()
    {
        // GUI.Button is evaluated first, so the button is always drawn; the && only blocks the
        // action when there is no current song.
        if (GUI.Button(new Rect(340, 150, 100, 25), "Play") && moodFluxPlayer.HasCurrentSong())
        {
            moodFluxPlayer.Play();
        }

        if (GUI.Button(new Rect(340 - 100, 300, 100, 25), "MoodMode"))
        {
            moodFluxPlayer.InitializeMoodMode();
        }

        // GUI.TextField returns the edited text, which is stored back so the next pass shows it.
        songLikeness = GUI.TextField(new Rect(340, 300, 100, 100), songLikeness);

        // Like Play, the press is ignored with no current song, and also when the field does not
        // parse as a float.
        float likeness;
        if (GUI.Button(new Rect(340 + 100, 300, 100, 100), "Add Likeness") && moodFluxPlayer.HasCurrentSong()
            && float.TryParse(songLikeness, NumberStyles.Float, CultureInfo.InvariantCulture, out likeness))
        {
            moodFluxPlayer.AddLikenessCoeficient(moodFluxPlayer.CurrentSong.Genre,likeness);
        }

        if (GUI.Button(new Rect(340 + 100 + 10, 150, 100, 25), "Pause") && moodFluxPlayer.HasCurrentSong())
        {
            moodFluxPlayer.Pause();
        }

        if (GUI.Button(new Rect(340 + 100 + 10 + 100 + 10, 150, 100, 25), "Stop") && moodFluxPlayer.HasCurrentSong())
        {
            moodFluxPlayer.Stop();
        }

        // Unlike Play, Pause and Stop, the playlist, navigation and volume buttons act without
        // checking for a current song.
        if (GUI.Button(new Rect(340, 175, 100, 25), "Play Playlist"))
        {
            moodFluxPlayer.PlayPlaylist(false);
        }

        if (GUI.Button(new Rect(340 + 100 + 10, 175, 25, 25), "<"))
        {
            moodFluxPlayer.PlayPrevious();
        }

        if (GUI.Button(new Rect(340 + 100 + 35 + 10, 175, 25, 25), ">"))
        {
            moodFluxPlayer.PlayNext();
        }

        if (GUI.Button(new Rect(340, 200, 50, 25), "Vol -"))
        {
            moodFluxPlayer.DecreaseVolume();
        }

        if (GUI.Button(new Rect(340 + 50 + 10, 200, 50, 25), "Vol +"))
        {
            moodFluxPlayer.IncreaseVolume();
        }

        if (GUI.Button(new Rect(340 + 10 + 10 + 50 + 50, 200, 50, 25), "Mute"))
        {
            moodFluxPlayer.MuteUnmute();
        }
    }

    private void RenderPlaylist()
    {
        List<SongData> playlist = moodFluxPlayer.Playlist;

        if (playlist.Count > 0)
        {
            // Only the last 18 entries are shown. With 25 songs, drawing starts at index 7, and j
            // restarts the rows so that index 7 sits at y = 25.
            int noOfPlaylistSongsToRender = 0;
            if (playlist.Count > 18)
            {
                noOfPlaylistSongsToRender = playlist.Count - 18;
            }
            int j = 0;
            for (int i = noOfPlaylistSongsToRender; i < playlist.Count; i++)
            {
                if (GUI.Button(new Rect(330 + 340, (j + 1) * 25, 300, 25), playlist[i].FullName()))
                {
                    moodFluxPlayer.CurrentSong = playlist[i];
                }
                if (GUI.Button(new Rect(565 + 405, (j + 1) * 25, 25, 25), "-"))
                {
                    // The "-" button removes that entry from the player's playlist.
                    moodFluxPlayer.RemoveFromPlaylist(playlist[i]);
                }
                j++;
            }
        }
    }
}
