/*
 * Checks the player's rules directly through its public calls, without driving a scene. These
 * cover parsing the metadata file, library queries and path cleanup, the shuffle, likeness ranking
 * and filtering, playlist wrap-around, mood batches, hold-gesture direction, nose-shake rating and
 * angle math. Library reloads from Resources.Folder on each call, so a test can point that folder
 * at its own files and restore it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The library, playlist, likeness, hold, nose and angle rules, through the scripts' public calls.</summary>
public class RulesTests
{
	static Dictionary<string, List<SongData>> Library()
	{
		return new LibraryService().LoadLibrary();
	}

	[Fact]
	public void LibrarySkipsLinesWithTheWrongFieldCountAndNeedsAValidLine()
	{
		// A unique temporary folder holds two copies of one shipped mp3, named a and b to match
		// the metadata ids.
		string folder = Path.Combine(Path.GetTempPath(), "moodflux-" + Guid.NewGuid());
		Directory.CreateDirectory(Path.Combine(folder, "Songs"));
		File.Copy(Path.Combine(Resources.Folder, "Songs", "pulse_unit_signal.mp3"), Path.Combine(folder, "Songs", "a.mp3"));
		File.Copy(Path.Combine(Resources.Folder, "Songs", "pulse_unit_signal.mp3"), Path.Combine(folder, "Songs", "b.mp3"));
		string shipped = Resources.Folder;
		try
		{
			Resources.Folder = folder;
			// Only the first line has seven fields, so only Song A is kept. Its duration of 8000
			// becomes 8 seconds, and its stream is named after the id a.
			File.WriteAllText(Path.Combine(folder, "song_metadata.txt"), "a|Band|Song A|Album|Jazz|2001|8000\nb|Band|Song B|Album|Jazz|2001\n");
			SongData song = Library()["Jazz"].Single();
			Assert.Equal("Song A", song.Title);
			Assert.Equal(2001u, song.Year);
			Assert.Equal(8, song.Duration.TotalSeconds);
			Assert.Equal("a", song.SongStream.name);
			// With only a three-field line, no genre is loaded and the library is empty.
			File.WriteAllText(Path.Combine(folder, "song_metadata.txt"), "b|Band|Song B\n");
			Assert.Empty(Library());
		}
		finally
		{
			// Restored in finally so that later tests read the shipped library even if an
			// assertion fails.
			Resources.Folder = shipped;
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void PlayerUtilQueriesTheLibrary()
	{
		Dictionary<string, List<SongData>> library = Library();
		// Genres come back in library order, not sorted.
		Assert.Equal(new[] { "Classical", "Rock", "Electronic" }, PlayerUtil.GetAllGenreDatas(library).Select(g => g.FullName()));
		Assert.All(PlayerUtil.GetAllGenreDatas(library), g => Assert.Equal(NodeType.Genre, g.Type));
		Assert.Equal(new[] { "Night Drive", "Stone Circle" }, PlayerUtil.GetBandDatasForGenre(library, "Rock").Select(b => b.FullName()));
		Assert.Equal(new[] { "First Light", "Old Roads" }, PlayerUtil.GetSongDatasForBand(library, "Stone Circle").Select(s => s.Title));
		Assert.Equal(5, PlayerUtil.GetNumberOfSongs(library));
		Assert.Equal(5, PlayerUtil.GetAllLibrarySongDatas(library).Count);
		// Keeps the part after Resources, uses forward slashes and drops the extension.
		Assert.Equal("Songs/Rock/a", PlayerUtil.SanitizeSongPath("C:\\music\\Resources\\Songs\\Rock\\a.mp3"));
		List<int> numbers = Enumerable.Range(0, 50).ToList();
		numbers.Shuffle();
		Assert.Equal(Enumerable.Range(0, 50), numbers.OrderBy(n => n));
		// Equal order after a shuffle of fifty items has a chance of one in 50!, so this check
		// does not flake in practice.
		Assert.NotEqual(Enumerable.Range(0, 50), numbers);
	}

	[Fact]
	public void LikenessInformationSplitsLikedGenresAndLeavesOutRecentSongs()
	{
		Dictionary<string, List<SongData>> library = Library();
		// Rock at 0.6 counts as liked and Classical, at its default, does not. Rock's three songs
		// minus the recent one leave two, and no Electronic song is among the others.
		List<GenreLikenessData> ranking = new List<GenreLikenessData> { new GenreLikenessData("Rock") { LikenessCoeficient = 0.6f }, new GenreLikenessData("Classical") };
		Queue<SongData> recent = new Queue<SongData>(new[] { library["Rock"][0], library["Electronic"][0] });
		LikenessInformation info = PlayerUtil.GetLikenessInformation(library, ranking, recent);
		Assert.Equal(new[] { "Rock" }, info.LikedGenres);
		Assert.Equal(2, info.LikedGenreSongs.Count);
		Assert.Equal(new[] { "Classical" }, info.OtherGenreSongs.Select(s => s.Genre));
	}

	[Fact]
	public void PlaylistNextAndPreviousWrap()
	{
		AudioSource source = new AudioSource();
		PlaylistManager playlist = new PlaylistManager(new AudioService(source));
		List<SongData> songs = PlayerUtil.GetAllLibrarySongDatas(Library());
		// PlayNext on an empty playlist sets no current song.
		playlist.PlayNext();
		Assert.Null(playlist.CurrentSong);
		songs.Take(3).ToList().ForEach(playlist.AddToPlaylist);
		// Adding a song that is already there is ignored, so the count stays at three.
		playlist.AddToPlaylist(songs[0]);
		Assert.Equal(3, playlist.Playlist.Count);
		// From no current song, PlayPrevious starts at the first entry; from the first, it wraps
		// to the last, and PlayNext then wraps back to the first.
		playlist.PlayPrevious();
		Assert.Equal(songs[0], playlist.CurrentSong);
		playlist.PlayPrevious();
		Assert.Equal(songs[2], playlist.CurrentSong);
		playlist.PlayNext();
		Assert.Equal(songs[0], playlist.CurrentSong);
		Assert.Equal(songs[0].SongStream, source.clip);
		// After the current song is removed, PlayNext plays songs[1].
		playlist.RemoveFromPlaylist(songs[0]);
		playlist.PlayNext();
		Assert.Equal(songs[1], playlist.CurrentSong);
	}

	[Fact]
	public void LikenessIsARunningAverageKeptInDescendingOrder()
	{
		MoodFluxPlayer player = new MoodFluxPlayer(new AudioSource());
		player.InitializeMoodMode();
		Assert.Equal(3, player.Playlist.Select(s => s.Genre).Distinct().Count());
		Assert.Equal(3, player.LikenessRanking.Count);
		// 0.65 is (0.5 + 0.8) / 2: a starting 0.5 over one song, averaged with the new 0.8 over
		// two songs. The raise also moves Rock to the top.
		player.AddLikenessCoeficient("Rock", 0.8f);
		Assert.Equal("Rock", player.LikenessRanking[0].Genre);
		Assert.Equal(0.65f, player.LikenessRanking[0].LikenessCoeficient, 4);
		Assert.Equal(2, player.LikenessRanking[0].NoOfSongsPlayed);
		// A genre that is not yet ranked gets an entry.
		player.AddLikenessCoeficient("Jazz", 1f);
		Assert.Equal(0.5f, player.LikenessRanking.Single(g => g.Genre == "Jazz").LikenessCoeficient);
	}

	[Fact]
	public void MoodBatchComesAtTheLastEntryFromLikedAndOtherGenres()
	{
		MoodFluxPlayer player = new MoodFluxPlayer(new AudioSource());
		player.InitializeMoodMode();
		player.PlayPlaylist(true);
		// PlayNext returns true only when it adds a new batch. Here that happens on reaching the
		// third entry, the last one.
		Assert.False(player.PlayNext());
		Assert.True(player.PlayNext());
		// Three genres make a batch of three; only the two songs not played lately are left.
		Assert.Equal(5, player.Playlist.Count);
		Assert.Equal(5, player.Playlist.Distinct().Count());
		player.SetMoodMode(false);
		// With mood mode off, reaching the end adds no batch.
		Assert.False(player.PlayNext());
	}

	/// <summary>
	/// A positive x feeds one hundred frames at that point, enough to trigger a hold. A negative x
	/// feeds one frame at its absolute value, enough to release.
	/// </summary>
	static List<string> Hold(params float[] xs)
	{
		HoldGesture hold = new HoldGesture();
		List<string> events = new List<string>();
		hold.OnHoldTriggered += p => events.Add("hold");
		hold.OnHoldReleased += (d, right) => events.Add(d + (right ? " right" : " left"));
		foreach (float x in xs)
			for (int i = 0; i < (x < 0 ? 1 : 100); i++) hold.Update(new Vector3(Math.Abs(x), 300, 0));
		return events;
	}

	[Fact]
	public void HoldTriggersAfterStillnessAndReleasesWithADirection()
	{
		// Single frames never hold, so nothing is reported.
		Assert.Empty(Hold(-900, -900));
		Assert.Equal(new[] { "hold", "ToCore right" }, Hold(900, -800));
		Assert.Equal(new[] { "hold", "ToOutside right" }, Hold(900, -1000));
		Assert.Equal(new[] { "hold", "ToCore left" }, Hold(300, -400));
		Assert.Equal(new[] { "hold", "ToOutside left" }, Hold(300, -200));
		// The side comes from the release point: 660 to 600 ends left of centre and moves further
		// from it, so it is reported as ToOutside left.
		Assert.Equal(new[] { "hold", "ToOutside left" }, Hold(660, -600));
	}

	[Fact]
	public void NoseShakingRaisesTheRatingAndStillnessLowersIt()
	{
		NoseAnalyzer nose = new NoseAnalyzer(5f, false);
		nose.Update(new Vector3(300, 200, 0));
		// Ten swings of 10 px in x drive the rating to 1, and six hundred still frames pull it
		// back below 0.5.
		for (int i = 0; i < 5; i++) { nose.Update(new Vector3(310, 200, 0)); nose.Update(new Vector3(300, 200, 0)); }
		float shaking = nose.GetRating();
		Assert.Equal(1f, shaking);
		for (int i = 0; i < 600; i++) nose.Update(new Vector3(300, 200, 0));
		Assert.True(nose.GetRating() < 0.5f);
		nose.Reset();
		// After Reset, 4 px swings in x leave the rating at 0, while the same swings in y raise
		// it.
		for (int i = 0; i < 5; i++) { nose.Update(new Vector3(304, 200, 0)); nose.Update(new Vector3(300, 200, 0)); }
		Assert.Equal(0f, nose.GetRating());
		for (int i = 0; i < 5; i++) { nose.Update(new Vector3(300, 204, 0)); nose.Update(new Vector3(300, 200, 0)); }
		Assert.True(nose.GetRating() > 0);
	}

	[Fact]
	public void ClampAngleAndSphericalToCartesian()
	{
		// Results fall in 0 to 360: -30 clamps to -20 and comes back as 340, and -10 comes back as
		// 350.
		Assert.Equal(20f, MoodFluxController.ClampAngle(30, -20, 20));
		Assert.Equal(340f, MoodFluxController.ClampAngle(-30, -20, 20));
		Assert.Equal(350f, MoodFluxController.ClampAngle(-10, -20, 20));
		Assert.Equal(10f, MoodFluxController.ClampAngle(10, -20, 20));
		// A first angle of 90 points along -x, and a second angle of 90 with radius 2 points up
		// along y.
		Vector3 v = MoodFluxController.SphericalToCartesian(1, 90, 0);
		Assert.Equal(new Vector3(-1, 0, 0), v);
		Assert.Equal(new Vector3(0, 2, 0), MoodFluxController.SphericalToCartesian(2, 0, 90));
	}
}
