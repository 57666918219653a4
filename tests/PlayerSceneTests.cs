/*
 * Exercises the 2D player scene by clicking the rects its OnGUI draws and reading the drawn
 * control strings, the audio source and the console output. The tests cover song picking, playlist
 * editing, playlist playback and auto-advance, playback and volume controls, mood mode and
 * likeness entry.
 */
using UnityEngine;
using Xunit;
using static SceneDriver;

/// <summary>The 2D test scene's controls, clicked at the rects that its OnGUI draws.</summary>
public class PlayerSceneTests
{
	[Fact]
	public void PickAddPlayThePlaylistAndMoveOnAtASongsEnd()
	{
		Scenes.Build2D();
		// Picking the first song shows its name in the label at (340, 25).
		Click(20, 35);
		Assert.Contains("Label (340, 25, 300, 25) Song:Chamber Trio - Nocturne", Engine.Controls);
		Click(320, 35);
		Click(320, 60);
		Click(320, 35);
		Assert.Contains("Button (670, 50, 300, 25) Night Drive - Low Beams", Engine.Controls);
		// After these three clicks the playlist has two rows, with Night Drive second and no third
		// row, so adding the same song twice does not add it again.
		Assert.DoesNotContain(Engine.Controls, c => c.StartsWith("Button (670, 75"));
		Click(350, 185);
		Assert.Equal("chamber_trio_nocturne", Audio().clip.name);
		// Waiting past the first clip's end makes playback move on to the next song.
		Do("wait 5.5");
		Assert.Equal("night_drive_low_beams", Audio().clip.name);
		Assert.True(Audio().isPlaying);
		// Removing the first row moves Night Drive up to y 25.
		Click(980, 35);
		Assert.Contains("Button (670, 25, 300, 25) Night Drive - Low Beams", Engine.Controls);
	}

	[Fact]
	public void PlayPauseStopVolumeMoodModeAndLikeness()
	{
		Scenes.Build2D();
		Click(350, 160);
		// Play with no song picked loads no clip.
		Assert.Null(Audio().clip);
		Click(20, 60);
		Click(350, 160);
		Do("wait 1");
		Click(460, 160);
		float paused = Audio().time;
		Assert.False(Audio().isPlaying);
		Click(350, 160);
		// Resuming continues from the paused time, within 0.1 s.
		Assert.InRange(Audio().time, paused, paused + 0.1f);
		Click(570, 160);
		Assert.Equal(0f, Audio().time);
		Click(350, 210);
		Assert.Equal(0.7f, Audio().volume, 3);
		Click(470, 210);
		Click(470, 210);
		Assert.Equal(0.7f, Audio().volume, 3);
		// The likeness typed into the field is logged with its value.
		Assert.Contains("the value 0.9", Log(() => { Click(350, 310); Do("type 0.9"); Click(450, 310); }));
		// Mood mode fills the playlist to exactly three rows.
		Click(250, 310);
		Assert.Contains(Engine.Controls, c => c.StartsWith("Button (670, 75"));
		Assert.DoesNotContain(Engine.Controls, c => c.StartsWith("Button (670, 100"));
	}

	[Fact]
	public void AddLikenessWithNoSongOrAnEmptyFieldIsIgnored()
	{
		Scenes.Build2D();
		// Neither a likeness added with no song nor an empty field with a song picked may log
		// anything. Afterwards, play must still work.
		string log = Log(() => { Click(350, 310); Do("type 0.9"); Click(450, 310); });
		Scenes.Build2D();
		Click(20, 60);
		log += Log(() => Click(450, 310));
		Assert.DoesNotContain("Error", log);
		Assert.DoesNotContain("add likeness", log);
		Click(350, 160);
		Assert.True(Audio().isPlaying);
	}
}
