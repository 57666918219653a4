/*
 * Drives the main scene with mouse moves, button presses, keys and waits, then checks start-up
 * layout, genre-to-band-to-song drill-down, orbiting, core gestures, mood mode, the visualizer,
 * the volume buttons, shutdown and music-driven visuals. Most tests begin with StartMain, which
 * rebuilds the scene and runs twenty seconds of start-up so each one starts from the genre view.
 * Labels returns sorted text, so expected label lists are given in sorted order.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static SceneDriver;

public class MainSceneTests
{
	/// <summary>
	/// Sorted order, not library order; the library yields Classical, Rock, Electronic.
	/// </summary>
	static readonly string[] Genres = { "Classical", "Electronic", "Rock" };

	[Fact]
	public void StartUpShowsOneLabelledNodePerGenre()
	{
		StartMain();
		Assert.Equal(Genres, Labels());
		foreach (GameObject label in GameObject.FindGameObjectsWithTag("NodeText"))
			Assert.Equal(Camera.main.WorldToViewportPoint(label.transform.parent.position), label.transform.position);
		// One connector for each of the three genre nodes.
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Connector").Length);
		Assert.Equal(60f, Camera.main.fieldOfView, 0);
		Assert.Equal(35f, GameObject.FindWithTag("OuterLayer").renderer.sharedMaterial.floats["_RimBrightness"], 1);
		Assert.True(GameObject.FindWithTag("CoreAura").renderer.enabled);
		Assert.Equal("Loop", GameObject.FindWithTag("CoreBody").animation.playing);
		Assert.Equal(1f, GameObject.FindWithTag("CoreBody").transform.rotation.w, 2);
		// Started again before the stop's caps delay and loop pass are over: neither acts on the new run.
		AnimationController core = GameObject.FindWithTag("CoreAnimationController").GetComponent<AnimationController>();
		core.StopCoreAnimation();
		Engine.Run(0.5f);
		core.StartCoreAnimation();
		Engine.Run(20);
		Assert.True(core.hexCapsGo.activeSelf);
		Assert.Equal(1f, AnimationController.fanSpeed);
		// A real stop must still reach the End clip. Frames are stepped one at a time so the
		// playing clip is sampled on every frame, not only after the last one.
		core.StopCoreAnimation();
		Assert.Contains("End", Enumerable.Range(0, 250).Select(i => { Engine.Frame(); return GameObject.FindWithTag("CoreBody").animation.playing; }).ToList());
	}

	[Fact]
	public void DrillDownFromGenreToBandToSongPlaysIt()
	{
		StartMain();
		// Release holds the mouse over the node, then moves it 100 px toward the screen centre,
		// which drills down.
		Release("Rock", true);
		Assert.Equal(new[] { "Night Drive", "Stone Circle" }, Labels());
		Release("Stone Circle", true);
		Assert.Equal(new[] { "Stone Circle - First Light", "Stone Circle - Old Roads" }, Labels());
		Release("Stone Circle - Old Roads", true);
		Assert.True(Audio().isPlaying);
		Assert.Equal("stone_circle_old_roads", Audio().clip.name);
		// Playing a song leaves both song nodes in view.
		Assert.Equal(2, Labels().Length);
	}

	[Fact]
	public void HoldOverEmptySpaceGrabsNothing()
	{
		StartMain();
		// A hold at (640, 650) finds no node, so the 100 px move afterwards must leave the genre
		// view unchanged.
		Do("move 640 650", "wait 2", "move 540 650", "wait 3");
		Assert.Equal(Genres, Labels());
	}

	[Fact]
	public void PrevViewGoesFromSongsToBandsToGenres()
	{
		StartMain();
		Release("Rock", true);
		Release("Night Drive", true);
		Assert.Equal(new[] { "Night Drive - Low Beams" }, Labels());
		Do("key Space");
		// Click takes GUI coordinates, so (20, 210) is 210 px from the top. Each click is followed
		// by a four-second run to let the view transition end.
		Click(20, 210);
		Engine.Run(4);
		Assert.Equal(new[] { "Night Drive", "Stone Circle" }, Labels());
		Click(20, 210);
		Engine.Run(4);
		Assert.Equal(Genres, Labels());
	}

	[Fact]
	public void DraggingWithTheLeftButtonOrbitsTheNodes()
	{
		StartMain();
		// Orbiting happens only while the left button is down. The moves after "up 0" must leave
		// the rotation's w exactly where the drag ended.
		Do("move 300 300", "down 0", "move 400 300", "move 500 300", "move 600 300", "up 0");
		Quaternion turned = GameObject.FindWithTag("Player").transform.rotation;
		Assert.True(turned.w < 0.999f);
		Do("move 700 300", "move 800 300");
		Assert.Equal(turned.w, GameObject.FindWithTag("Player").transform.rotation.w);
		// Sideways then up: the ring pitches about its own right axis, which stays level.
		Do("down 0", "move 900 300", "move 900 320", "wait 3", "up 0");
		Quaternion pitched = GameObject.FindWithTag("Player").transform.rotation;
		Assert.NotEqual(0f, (pitched * Vector3.forward).y, 2);
		// The right axis keeps a y of zero to three places, so the pitch adds no roll.
		Assert.Equal(0f, (pitched * Vector3.right).y, 3);
	}

	[Fact]
	public void HeldCoreTapPausesAndSidewaysReleasePlaysNext()
	{
		StartMain();
		// A middle click starts playback; the six-second wait gives the song time to begin.
		Do("down 2", "up 2", "wait 6");
		Assert.True(Audio().isPlaying);
		string first = Audio().clip.name;
		// Holding near the centre and then right-clicking pauses.
		Do("move 650 360", "wait 2", "down 1", "up 1");
		Assert.False(Audio().isPlaying);
		// A hold at (650, 380) followed by a 100 px move to the right plays a different song.
		Do("move 650 380", "wait 2", "move 750 380", "wait 1");
		Assert.True(Audio().isPlaying);
		Assert.NotEqual(first, Audio().clip.name);
		// A pulse speed of zero must not hold the frame.
		GameObject.FindWithTag("Player").GetComponent<InputManager>().corePulseSpeed = 0;
		// Runs on a task with a ten-second limit, so a loop that never ends on a zero speed fails
		// the test instead of hanging it.
		Assert.True(Task.Run(() => Do("move 650 360", "wait 2", "down 1", "up 1")).Wait(10000));
		Assert.False(Audio().isPlaying);
	}

	[Fact]
	public void MoodModePlaysOneSongPerGenreAndDropsAReleasedNode()
	{
		StartMain();
		// In mood mode there is one node per genre, which the distinct-genre count checks.
		Do("down 2", "up 2", "wait 1");
		Assert.Equal(3, Labels().Length);
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Node").Select(n => n.GetComponent<SongNodeData>().SongData.Genre).Distinct().Count());
		Assert.True(Audio().isPlaying);
		Do("key Space");
		// Two clicks on the button at (60, 70) must add nodes beyond the first three.
		Click(60, 70);
		Click(60, 70);
		Engine.Run(2);
		// The left button that pressed > also started an orbit whose release fell inside the
		// transition; one more click ends it.
		Do("down 0", "up 0");
		int grown = Labels().Length;
		Assert.True(grown > 3);
		string removed = Labels()[0];
		// A release away from the core with a 0.1 s settle turns the node into a RemovedNode at
		// once. The next two seconds let it fly out and be destroyed.
		Release(removed, false, 0.1f);
		Assert.Equal(grown - 1, GameObject.FindGameObjectsWithTag("Node").Length);
		Assert.Single(GameObject.FindGameObjectsWithTag("RemovedNode"));
		Engine.Run(2);
		Assert.Empty(GameObject.FindGameObjectsWithTag("RemovedNode"));
		// A node released while another still flies out stays a node.
		StartMain();
		Do("down 2", "up 2", "wait 1");
		// Slows the nodes so that the first released node is still flying out when the second is
		// released.
		GameObject.FindWithTag("Player").GetComponent<MoodFluxController>().nodeMoveSpeed = 0.5f;
		string[] left = Labels();
		Release(left[0], false, 0.1f);
		Release(left[1], false, 0.1f);
		Engine.Run(20);
		Assert.Empty(GameObject.FindGameObjectsWithTag("RemovedNode"));
	}

	[Fact]
	public void VisualizerZoomsInAndBack()
	{
		StartMain();
		Do("key Space");
		// The button at (100, 210) toggles the visualizer: nodes are hidden at field of view 20,
		// and a second click restores 60 and the genres.
		Click(100, 210);
		Engine.Run(6);
		Assert.Equal(20f, Camera.main.fieldOfView, 0);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Node"));
		Click(100, 210);
		Engine.Run(6);
		Assert.Equal(60f, Camera.main.fieldOfView, 0);
		Assert.Equal(Genres, Labels());
	}

	[Fact]
	public void SpaceShowsTheButtonsAndTheVolumeButtonsWork()
	{
		StartMain();
		// The volume controls are drawn only after Space, which then shows eight buttons.
		Assert.DoesNotContain(Engine.Controls, c => c.EndsWith("Mute"));
		Do("key Space");
		Assert.Equal(8, Engine.Controls.Count(c => c.StartsWith("Button")));
		// The button at (20, 110) sets the volume to 0.7. The one at (20, 160) mutes, and a second
		// press restores 0.7.
		Click(20, 110);
		Assert.Equal(0.7f, Audio().volume, 3);
		Click(20, 160);
		Assert.Equal(0f, Audio().volume);
		Click(20, 160);
		Assert.Equal(0.7f, Audio().volume, 3);
	}

	[Fact]
	public void EscapeShutsDownAndQuits()
	{
		StartMain();
		Do("key Escape");
		// Escape runs the shutdown sequence. After forty seconds the engine's quit flag is set,
		// the nodes are gone, the inner rim is dark, the field of view is 40 and the outer ring is
		// fully transparent.
		Engine.Run(40);
		Assert.True(Engine.quit);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Node"));
		Assert.Equal(0f, GameObject.FindWithTag("InnerLayer").renderer.sharedMaterial.floats["_RimBrightness"], 1);
		Assert.Equal(40f, Camera.main.fieldOfView, 0);
		Assert.Equal(0f, GameObject.Find("Outer Ring").renderer.sharedMaterial.color.a);
	}

	[Fact]
	public void MusicDrivesTheHueAndTheHoloTexture()
	{
		StartMain();
		Do("down 2", "up 2", "wait 6");
		float hue = Camera.main.GetComponent<HSVScript>().Hue;
		// One more second of playback must move the camera hue.
		Engine.Run(1);
		Assert.NotEqual(hue, Camera.main.GetComponent<HSVScript>().Hue);
		Texture2D texture = (Texture2D)GameObject.Find("Holo_Layer_Inner").renderer.sharedMaterial.mainTexture;
		Assert.Equal(1024, texture.width);
		// The holo texture is 1024 px wide and, while music plays, pixel 100 has a red value of
		// 0.5.
		Assert.Equal(0.5f, texture.pixels[100].r, 3);
		Assert.Equal(1f, GameObject.FindWithTag("Core").transform.localScale.x, 3);
	}

	[Fact]
	public void CoreIntroMovesTheClustersInTurnsTheRingAndReturnsThem()
	{
		Scenes.BuildMain(false);
		// One frame records the cluster's start position before the intro moves it. The cluster
		// then reaches the origin by 2.2 s, the ring turns within four more seconds, and the
		// cluster is back by sixteen seconds after that.
		Engine.Frame();
		Vector3 start = GameObject.Find("Memory Cluster01").transform.localPosition;
		Engine.Run(2.2f);
		Assert.Equal(Vector3.zero, GameObject.Find("Memory Cluster01").transform.localPosition);
		Engine.Run(4);
		Assert.NotEqual(1f, GameObject.Find("Holo_Ring").transform.localRotation.w);
		Engine.Run(16);
		Assert.Equal(start, GameObject.Find("Memory Cluster01").transform.localPosition);
	}
}
