/*
 * Builds the song library grouped by genre. GeneratedSongTags reads the metadata text resource as
 * one song per line with '|'-separated fields. LoadLibrary then matches every AudioClip under
 * Resources/Songs to the metadata line whose Name equals the clip name, and turns each match into
 * a SongData. Clips without metadata are left out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LibraryService {

	public LibraryService () {	
	}

	public Dictionary<string, List<SongData>> LoadLibrary () {
		Dictionary<string, List<SongData>> songsCollection = new Dictionary<string, List<SongData>> (); 

		List<SongTags> tags = GeneratedSongTags ();

		// With no usable metadata lines nothing is loaded, and an empty dictionary is returned.
		if (tags.Count != 0) {

			AudioClip[] songs = Resources.LoadAll<AudioClip> ("Songs");

			foreach (AudioClip song in songs) {

				string songName = song.name;

				SongTags songTags = null;

				// Linear scan; the first metadata entry with an equal name wins.
				foreach (SongTags tag in tags) {

					if (songName.Equals (tag.Name)) {
						songTags = tag;
						break;
					}
				}

				if (songTags != null) {
					SongData songData = GenerateSongData (songTags, song);

					List<SongData> genreSongs;

					// Genre is the dictionary key, so every list holds at least one song.
					if (songsCollection.TryGetValue (songData.Genre, out genreSongs)) {
						genreSongs.Add (songData);
					} else {
						genreSongs = new List<SongData> ();
						genreSongs.Add (songData);
						songsCollection.Add (songData.Genre, genreSongs);				
					}
				} 
			}

		} else {
			Debug.LogError("You have no valid entries in the metadata file. Please Reimport songs");
		}

		return songsCollection;
	}

	private SongData GenerateSongData(SongTags tag, AudioClip stream) {

		SongData song = new SongData(NodeType.Song);

		song.SongStream = stream;
		song.Artist = tag.Artist;
		song.Title = tag.Title;
		song.Album = tag.Album;
		song.Genre = tag.Genre;
		// Convert throws if Year or Duration text is not numeric.
		song.Year = Convert.ToUInt32(tag.Year);
		// Duration is stored in milliseconds, e.g. 215000 becomes 3:35.
		song.Duration = TimeSpan.FromMilliseconds(Convert.ToDouble(tag.Duration));

		return song;
	}

	private List<SongTags> GeneratedSongTags() {
		
		List<SongTags> songsTags = new List<SongTags>();
		
		TextAsset songTags = Resources.Load<TextAsset>(Constants.METADATA_FILE);
		
		string[] splitedTags = songTags.text.Split('\n');
		
		foreach(string tag in splitedTags) {
			
			string[] tags = tag.Split('|');
			
			// Only lines with exactly seven fields are kept; blank or malformed lines are skipped.
			if(tags.Length == 7) {
				SongTags song = new SongTags();
				song.Name = tags[0];
				song.Artist = tags[1];
				song.Title = tags[2];
				song.Album = tags[3];
				song.Genre = tags[4];
				song.Year = tags[5];
				song.Duration = tags[6];
				
				songsTags.Add(song);
			}
		}
		
		return songsTags;
	}
}
