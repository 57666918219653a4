// The host's part: builds the scenes that the scripts expect, as an engine scene and its prefabs
// would hold them. There is no art: each renderer only names its material.
using UnityEngine;

public static class Scenes
{
	static GameObject Part(string name, string tag, GameObject parent, Material material, Vector3 position)
	{
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = position;
		if (material != null) go.AddComponent<Renderer>().sharedMaterial = material;
		return go;
	}

	/// <summary>Clears the engine and the depth camera, then places the main camera.</summary>
	static Camera NewScene()
	{
		Engine.Reset();
		SenseCamera.Reset();
		GameObject go = Part("Main Camera", "MainCamera", null, null, new Vector3(0, 0, -10));
		return go.AddComponent<Camera>();
	}

	/// <summary>The 2D test scene: a camera and one object with MoodFluxPlayer2D.</summary>
	public static void Build2D()
	{
		NewScene();
		new GameObject("Player 2D").AddComponent<MoodFluxPlayer2D>();
		Engine.Load();
	}

	/// <summary>The main scene: the core, its layers and animation, the player with its input, and the prefabs.</summary>
	public static void BuildMain(bool cameraAttached)
	{
		Camera camera = NewScene();
		SenseCamera.attached = cameraAttached;
		camera.gameObject.AddComponent<HSVScript>().Material = new Material("HSV");
		camera.gameObject.AddComponent<FFTScript>();

		GameObject core = Part("Core", "Core", null, new Material("Core"), Vector3.zero);
		core.AddComponent<SphereCollider>().radius = 1f;
		core.AddComponent<MoodFluxPlayerVisualizer>();
		GameObject body = Part("CoreBody", "CoreBody", core, null, Vector3.zero);
		body.transform.rotation = Quaternion.AngleAxis(90, Vector3.right);
		Animation animation = body.AddComponent<Animation>();
		animation.AddClip("Start", 2f);
		animation.AddClip("Loop", 4f);
		animation.AddClip("End", 2f);
		Part("CoreAura", "CoreAura", core, new Material("Aura"), Vector3.zero);
		Part("Holo_Layer_Inner", "InnerLayer", core, new Material("Holo Inner"), Vector3.zero);
		Part("Holo_Layer_Middle", "MiddleLayer", core, new Material("Holo Middle"), Vector3.zero);
		Part("Holo_Layer_Outer", "OuterLayer", core, new Material("Holo Outer"), Vector3.zero);
		Part("Holo_Ring", null, core, new Material("Holo Ring"), Vector3.zero).AddComponent<CoreAnimatorScript>();
		Material cluster = new Material("Memory Cluster");
		for (int i = 1; i <= 4; i++) Part("Memory Cluster0" + i, null, core, cluster, Vector3.zero);

		AnimationController controller = Part("CoreAnimationController", "CoreAnimationController", core, null, Vector3.zero).AddComponent<AnimationController>();
		controller.moodFlux = body;
		controller.OuterRing = Part("Outer Ring", null, core, controller.outerRingMaterial = new Material("Outer Ring"), Vector3.zero);
		controller.hexagonsGo = Part("Hexagons", null, core, controller.hexagons = new Material("Hexagons"), Vector3.zero);
		controller.hexCapsGo = Part("Hexagon Caps", null, core, controller.hexagonsCaps = new Material("Hexagon Caps"), Vector3.zero);
		controller.holoSphereGo = Part("Holo Sphere", null, core, controller.holoSphere = new Material("Holo Sphere"), Vector3.zero);
		controller.buttonGlowGo = Part("Button Glow", null, core, controller.buttonGlow = new Material("Button Glow"), Vector3.zero);
		controller.clusterHoloGo = Part("Cluster Holo", null, core, controller.clusterHolo = new Material("Cluster Holo"), Vector3.zero);
		controller.buttonGlowFadeDuration = 1f;

		GameObject node = Engine.MakePrefab(Part("node", "Node", null, new Material("Node"), Vector3.zero));
		node.AddComponent<SongNodeData>();
		node.AddComponent<SphereCollider>().radius = 0.5f;
		Engine.MakePrefab(Part("Spell Effect", "SpellEffectE", node, null, Vector3.zero)).AddComponent<ParticleEmitter>();
		GameObject label = Engine.MakePrefab(Part("label", "NodeText", null, null, Vector3.zero));
		label.AddComponent<GUIText>();
		label.AddComponent<ObjectLabel>();
		GameObject connector = Engine.MakePrefab(Part("connector", "Connector", null, new Material("Connector"), Vector3.zero));

		GameObject player = Part("Player", "Player", null, null, Vector3.zero);
		player.AddComponent<MoodFluxController>();
		SongNodeGenerator generator = player.AddComponent<SongNodeGenerator>();
		generator.songNodePrefab = node;
		generator.textLabelPrefab = label;
		generator.connectorPrefab = connector;
		generator.radiusX = generator.radiusY = 4f;
		generator.coreRadius = 1f;
		generator.satelliteRadius = 0.5f;
		InputManager input = player.AddComponent<InputManager>();
		input.corePulseScale = new Vector3(1.2f, 1.2f, 1.2f);
		input.corePulseSpeed = 0.25f;
		input.nodePulseDelay = 0.2f;
		input.m_handPrefab = Engine.MakePrefab(Part("hand", null, null, new Material("Hand"), Vector3.zero));
		player.AddComponent<MouseControl>();
		player.AddComponent<EmotionManager>();
		// The hand's image range lands on the screen: x across it, y through the offset that
		// brings the point from below the screen back onto it at the camera's default view.
		HandControl2 hand = Part("Hand Control", null, player, null, Vector3.zero).AddComponent<HandControl2>();
		hand.m_scaleFactor = 1f;
		hand.m_offset = new Vector3(0, 11.547f, 0);

		GameObject light = Part("Activated Light", null, null, new Material("Light"), new Vector3(0, -3, 0));
		light.SetActive(false);
		Part("Activate Action", null, null, null, Vector3.zero).AddComponent<ActivateAction>().GameObjects = new GameObject[] { light };
		Engine.Load();
	}
}
