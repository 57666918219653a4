public static class Constants {
	public const string MP3_EXTENSION = ".mp3";
	
	/// <summary>
	/// Matched against backslash-separated paths in SanitizeSongPath.
	/// </summary>
	public const string RESOURCES_FOLDER = "Resources\\";
	
	/// <summary>
	/// Seconds before a song's end at which the playlist advances (UpdatePlaylist, and
	/// MoodFluxController.CheckSongChange).
	/// </summary>
	public const float PLAYLIST_CHANGE_DELAY = 1.0f;
	
	public const float DEFAULT_VOLUME = 0.8f;

	public const float DEFAULT_LIKENESS = 0.50f;

	public const float LIKENESS_THRESHHOLD = 0.60f;

	public const int DEFAULT_NUMBER_OF_SONGS_PLAYED = 1;

	public const int MIN_DEFAULT_MOOD_SONGS_ADDED = 2;

	public const int MAX_DEFAULT_MOOD_SONGS_ADDED = 5;

	public const int LAST_SONGS_TRACKED = 3;
	
	public const string METADATA_FILE = "song_metadata";
}
