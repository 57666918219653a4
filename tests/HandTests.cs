/*
 * Checks the main scene's hand-tracking input by sending typed hand, gesture, alert, nose and key
 * commands through SceneDriver, then reading labels, camera field of view, audio state, scene
 * objects and console output. Hand turns a screen point into the camera image point the scene
 * reads back, so each test can aim at screen positions the same way the mouse tests do.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneDriver;

public class HandTests
{
	/// <summary>The camera image point that the scene maps to a screen point.</summary>
	static string Hand(float screenX, float screenY)
	{
		// The image is mirrored and scaled from a 1280 by 720 screen. For example, Hand(889, 360)
		// gives x = (1 - 889 / 1280) * 640 = 195.5 and y = (720 - 360) / 1.5 = 240, and Hand(780,
		// 360) gives "hand 250 240".
		return "hand " + (1 - screenX / 1280) * 640 + " " + (720 - screenY) / 1.5f;
	}

	static bool Playing() { return Audio().isPlaying; }

	[Fact]
	public void WithoutTheCameraTheMouseIsUsed()
	{
		StartMain(false);
		// With no camera attached, the hold and move over a node must change nothing, so the genre
		// labels stay.
		Do(Hand(889, 360), "wait 2", Hand(780, 360), "wait 5");
		Assert.Equal(new[] { "Classical", "Electronic", "Rock" }, Labels());
	}

	[Fact]
	public void HoldingTheHandOverANodeAndMovingItToTheCoreDrillsDown()
	{
		// The hand is there from the first frame, before the depth image's size is known.
		Scenes.BuildMain(true);
		Do(Hand(780, 360));
		// Lets the start-up sequence finish before the drill-down, with the hand already present.
		Engine.Run(20);
		Do(Hand(889, 360), "wait 2", Hand(780, 360), "wait 5");
		Assert.Equal(new[] { "Chamber Trio" }, Labels());
		// The hand marker must land back on the screen x that was sent, which checks the mapping
		// in Hand both ways.
		Assert.Equal(780, Camera.main.WorldToScreenPoint(GameObject.Find("hand(Clone)").transform.position).x, 0);
		// Two more hold-and-move passes go from the band to its songs and then play the chosen
		// song; the last wait is shorter because only playback is checked.
		Do(Hand(889, 360), "wait 2", Hand(780, 360), "wait 5", Hand(889, 360), "wait 2", Hand(780, 360), "wait 3");
		Assert.Equal("chamber_trio_nocturne", Audio().clip.name);
		Assert.True(Playing());
	}

	[Fact]
	public void GesturesOrbitGoBackTapAndSwitchModes()
	{
		StartMain(true);
		// The hand moves 200 px between grab start and grab end, and this must turn the Player
		// away from the identity rotation.
		Do(Hand(700, 200), "wait 1", "gesture grab start", Hand(900, 200), "wait 1", "gesture grab end", "wait 1");
		Assert.True(GameObject.FindWithTag("Player").transform.rotation.w < 0.999f);
		// Each thumb_up toggles the visualizer: the first zooms the field of view to 20 and the
		// next returns it to 60; the extra wait lets the first transition end.
		Do("gesture thumb_up in_progress 2", "wait 6");
		Assert.Equal(20f, Camera.main.fieldOfView, 0);
		Do("wait 3", "gesture thumb_up in_progress 2", "wait 6");
		Assert.Equal(60f, Camera.main.fieldOfView, 0);
		// The number after in_progress picks the action: 1 stops playback here and 2 starts it
		// again.
		Do("gesture v_sign in_progress 1", "wait 2");
		Assert.False(Playing());
		Do("gesture v_sign in_progress 2", "wait 2");
		Assert.True(Playing());
		// A tap with the hand held near the screen centre pauses the song.
		Do(Hand(650, 360), "wait 2", "gesture tap start", "wait 0.1");
		Assert.False(Playing());
	}

	[Fact]
	public void SwipeGoesBack()
	{
		StartMain(true);
		// After one drill-down, a swipe must go back to the three genres.
		Do(Hand(889, 360), "wait 2", Hand(780, 360), "wait 5", "gesture swipe start", "wait 5");
		Assert.Equal(new[] { "Classical", "Electronic", "Rock" }, Labels());
	}

	[Fact]
	public void AlertsShowAndKeyISwitchesToTheMouse()
	{
		StartMain(true);
		Do("alert too_far");
		Assert.Contains("Label (10, 700, 300, 20) ALERT_HAND_TOO_FAR", Engine.Controls);
		Do("alert tracked");
		Assert.Contains("Label (10, 700, 300, 20) ", Engine.Controls);
		Do("down 2", "up 2", "wait 2");
		Assert.False(Playing());
		Do("key I", "down 2", "up 2", "wait 2");
		Assert.True(Playing());
	}

	[Fact]
	public void AShakingNoseRaisesTheRatingThatBecomesTheGenresLikeness()
	{
		StartMain(true);
		EmotionManager emotion = GameObject.FindWithTag("Player").GetComponent<EmotionManager>();
		Do("gesture v_sign in_progress 2", "wait 2");
		// The nose x swings between 300 and 320 each call. With the third value of 50 the rating
		// stays 0; without it the rating climbs above 0.5.
		for (int i = 0; i < 10; i++) Do("nose " + (300 + i % 2 * 20) + " 200 50");
		Assert.Equal(0f, emotion.GetRating(false));
		for (int i = 0; i < 10; i++) Do("nose " + (300 + i % 2 * 20) + " 200");
		Assert.True(emotion.GetRating(false) > 0.5f);
		// Space shows the buttons and the click at (60, 70) logs the genre's new likeness. The
		// pattern accepts a value from 0.5 up to 1.
		Assert.Matches("add likeness for [A-Za-z]+ the value 0\\.[5-9]|the value 1", Log(() => { Do("key Space"); Click(60, 70); }));
	}

	[Fact]
	public void AGrabActivatesTheActionsObjects()
	{
		StartMain(true);
		Assert.Null(GameObject.Find("Activated Light"));
		// The "Activated Light" object exists only after a grab starts.
		Do("gesture grab start");
		Assert.NotNull(GameObject.Find("Activated Light"));
	}
}
