/*
 * Static helpers over the genre-keyed library. They flatten it, build genre and band placeholder
 * nodes for views, count songs, pick random songs and shuffle lists. GetLikenessInformation splits
 * the library into liked and other pools for mood batches. All randomness comes from one shared
 * Random.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic; 

public static class PlayerUtil {

	/// <summary>
	/// Shared generator so rapid successive calls do not reuse the same seed.
	/// </summary>
	static System.Random rnd = new System.Random();

	/// <summary>
	/// Example: "C:\\proj\\Assets\\Resources\\Songs\\a.mp3" drops the extension and everything
	/// through "Resources\\", and becomes "Songs/a".
	/// </summary>
	public static string SanitizeSongPath(string path) {

		int mp3Index = path.LastIndexOf ('.');
		string sanitizedPath = mp3Index == -1 ? path : path.Substring (0, mp3Index);
		string sanitizedFromResources = sanitizedPath.Substring (sanitizedPath.IndexOf(Constants.RESOURCES_FOLDER) + Constants.RESOURCES_FOLDER.Length);

		return sanitizedFromResources.Replace ("\\", "/");
	}

	public static List<SongData> GetAllLibrarySongDatas(Dictionary<string, List<SongData>> librarySongs) {
		
		List<SongData> allSongs = new List<SongData>();
		
		foreach(KeyValuePair<string, List<SongData>> entry in librarySongs) {			
			allSongs.AddRange(entry.Value);			
		}
		
		return allSongs;
	}

	/// <summary>
	/// One Genre node per dictionary key, carrying only the genre name.
	/// </summary>
	public static List<SongData> GetAllGenreDatas(Dictionary<string, List<SongData>> librarySongs) {
		
		List<SongData> allGenres = new List<SongData>();
		
		foreach(KeyValuePair<string, List<SongData>> entry in librarySongs) {
			SongData genreData = new SongData (NodeType.Genre);
			genreData.Genre = entry.Key;
			allGenres.Add(genreData);
		}
		
		return allGenres;
	}

	/// <summary>
	/// Distinct artists in order of first appearance within the given genre, each wrapped as a Band
	/// node.
	/// </summary>
	public static List<SongData> GetBandDatasForGenre(Dictionary<string, List<SongData>> librarySongs, string genre) {
		
		List<string> artistNames = new List<string>();
		
		foreach(KeyValuePair<string, List<SongData>> entry in librarySongs) {
			
			if(entry.Key.Equals(genre)) {
				
				foreach(SongData song in entry.Value) {
					
					if(!artistNames.Contains(song.Artist)) {
						artistNames.Add(song.Artist);
					}
				}
			}
		}
		
		List<SongData> bandsList = new List<SongData>();

		foreach(string name in artistNames) {
			SongData band = new SongData(NodeType.Band);			
			band.Artist = name;
			band.Genre = genre;
			bandsList.Add(band);
		}
		
		return bandsList;
	}

	/// <summary>
	/// Searches every genre, so an artist's songs across genres are all returned.
	/// </summary>
	public static List<SongData> GetSongDatasForBand(Dictionary<string, List<SongData>> librarySongs, string bandName) {		
		List<SongData> bandSongs = new List<SongData>();
		
		foreach(KeyValuePair<string, List<SongData>> entry in librarySongs) {
			
			foreach(SongData song in entry.Value) {
				if(song.Artist.Equals(bandName)) {
					bandSongs.Add(song);
				}
			}
		}		
		return bandSongs;
	}

	public static int GetNumberOfSongs(Dictionary<string, List<SongData>> librarySongs)
	{
		int numberOfSongs = 0;
		foreach(KeyValuePair<string, List<SongData>> entry in librarySongs) {
			numberOfSongs += entry.Value.Count;
		}

		return numberOfSongs;
	}

	public static SongData GetRandomSongFromList(List<SongData> songs)
	{
		// Next(Count) yields 0..Count-1; an empty list makes the indexer throw.
		return songs[rnd.Next(songs.Count)];
	}

	/// <summary>
	/// Fisher–Yates in place. Example with 3 items: n=2 swaps index 2 with a random index 0..2,
	/// then n=1 swaps index 1 with 0..1.
	/// </summary>
	public static void Shuffle <T>(this List<T> list) {  
		int n = list.Count;  
		while (n > 1) {  
			n--;  
			int k = rnd.Next(n + 1);  
			T value = list[k];  
			list[k] = list[n];  
			list[n] = value;  
		}  
	}

	public static LikenessInformation GetLikenessInformation(Dictionary<string, List<SongData>> librarySongs, List<GenreLikenessData> likenessRanking, Queue<SongData> lastPlayedSongs){
		LikenessInformation info = new LikenessInformation();
		foreach(GenreLikenessData genreLikeness in likenessRanking)
		{
			// Genres at or above 0.60 count as liked; lower or unrated genres fall into the other
			// pool.
			if(genreLikeness.LikenessCoeficient >= Constants.LIKENESS_THRESHHOLD){
				info.LikedGenres.Add(genreLikeness.Genre);
			}
		}

		foreach(KeyValuePair<string, List<SongData>> genreSongs in librarySongs)
		{
			if(info.LikedGenres.Contains(genreSongs.Key))
			{
				info.LikedGenreSongs.AddRange(genreSongs.Value);
			}
			else{
				info.OtherGenreSongs.AddRange(genreSongs.Value);
			}
		}

		// Recently played songs are removed from both pools, so a mood batch avoids repeating
		// them.
		foreach(SongData queueSong in lastPlayedSongs)
		{
			info.LikedGenreSongs.Remove(queueSong);
			info.OtherGenreSongs.Remove(queueSong);
		}

		return info;
	}

}
