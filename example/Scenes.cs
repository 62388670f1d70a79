/*
 * Builds the objects of each scene by name, using the game's own scripts, whenever Program's scene
 * builder opens a scene. The loading screen gets the loader and analytics objects, the intro comic
 * gets one comic object, and every scene whose name starts with "Level" gets the same small level.
 * A level holds a camera, terrain, managers, a goal, a flower, five sheep and the wind and
 * lightning powers. The sheep and wind prefabs are made through Host.NewPrefab and filled in here
 * before the managers that clone them are handed them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects that the game's scenes would hold, with the game's own scripts.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// A name matching none of the branches builds nothing, so that scene opens empty.
	/// </summary>
	public static void Build(string scene)
	{
		if (scene == LevelNames.LOADING_SCREEN)
		{
			new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
			new GameObject("Analytics").AddComponent<AnalyticsManager>();
		}
		else if (scene == LevelNames.INTRO_COMIC)
			Comic1();
		else if (scene.StartsWith("Level"))
			Level();
	}

	/// <summary>
	/// Makes a new object holding just component T, optionally under parent, and returns the
	/// component; callers reach the object itself through its gameObject.
	/// </summary>
	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	public static void Comic1()
	{
		var comic = new GameObject("Comic1");
		comic.AddComponent<Animator>();
		comic.AddComponent<ComicControl>();
		// GetComponent finds the Animator only because it was added two lines earlier on this same
		// object.
		comic.AddComponent<AnimatorControl>().animator = comic.GetComponent<Animator>();
		var texts = comic.AddComponent<ComicOneLocalization>();
		texts.text1 = Add<TextMesh>("Text1", comic.transform);
		texts.text2 = Add<TextMesh>("Text2", comic.transform);
		texts.text3 = Add<TextMesh>("Text3", comic.transform);
		texts.text4 = Add<TextMesh>("Text4", comic.transform);
		texts.text5 = Add<TextMesh>("Text5", comic.transform);
		var fades = new List<FadeSequence.FadeObject>();
		// Three panels, Panel1 to Panel3, each fading in over 0.5 s, kept in that order in the
		// array.
		for (int i = 1; i <= 3; i++)
		{
			var panel = Add<MeshRenderer>("Panel" + i, comic.transform);
			fades.Add(new FadeSequence.FadeObject { gameObject = panel.gameObject, fadeType = FadeSequence.FadeType.FadeIn, fadeTime = 0.5f });
		}
		comic.AddComponent<FadeSequence>().fadeSequence = fades.ToArray();
	}

	public static void Level()
	{
		// The MainCamera tag is what lets Camera.main find this camera, and Program's swipes
		// convert world points through it.
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.transform.rotation = Quaternion.Euler(60, 0, 0);
		camera.AddComponent<CameraMovement>();
		camera.AddComponent<ProgressPoint>().catchUpSpeed = new AnimationCurve(new Keyframe(0, 0), new Keyframe(10, 6));

		var terrain = Add<BoxCollider>("Terrain");
		terrain.gameObject.tag = Tags.TERRAIN;
		// The layer is set by name so that the terrainLayer masks built with
		// LayerMask.GetMask(Layers.TERRAIN) include this collider.
		terrain.gameObject.layer = LayerMask.NameToLayer(Layers.TERRAIN);
		// With the centre at y -0.5, the 1-unit-thick box has its top face at y 0, where
		// everything stands; along z it spans 80 ± 100, from -20 to 180.
		terrain.size = new Vector3(60, 1, 200);
		terrain.center = new Vector3(0, -0.5f, 80);

		Add<LevelManager>("LevelManager");
		Add<AudioPool>("AudioPool");
		Add<TimeManager>("TimeManager");

		var goal = Add<GoalSegment>("Goal");
		goal.tag = Tags.GOAL;
		// FoldLocation is this position, (0, 0, 25); with the 16 × 10 trigger below, the fold
		// covers x -8 to 8 and z 20 to 30.
		goal.transform.position = new Vector3(0, 0, 25);
		var fold = goal.gameObject.AddComponent<BoxCollider>();
		fold.isTrigger = true;
		fold.size = new Vector3(16, 2, 10);

		var flower = Add<Flower>("Flower");
		flower.tag = Tags.FLOWER;
		// The flower sits at z 8, between the sheep starting at z 2 or 3 and the fold.
		flower.transform.position = new Vector3(0, 0, 8);
		flower.gameObject.AddComponent<SphereCollider>().isTrigger = true;

		var sheepManager = Add<SheepManager>("SheepManager");
		sheepManager.sheepPrefab = SheepPrefab();
		// Starting positions for i = 0 to 4 are x -2.4, -1.2, 0, 1.2, 2.4 at z 2, 3, 2, 3, 2.
		for (int i = 0; i < 5; i++)
			sheepManager.sheepStartSettings.Add(new SheepManager.SheepStartSetting { position = new Vector3(i * 1.2f - 2.4f, 0, 2 + i % 2) });

		var wind = Add<WindControlManager>("WindControlManager");
		wind.wind = WindPrefab();
		wind.terrainLayer = LayerMask.GetMask(Layers.TERRAIN);
		var zeus = Add<ZeusPower>("ZeusPower");
		zeus.gameObject.AddComponent<RawImage>();
		zeus.cooldownTimeInSeconds = new[] { 10, 6, 3 };
		zeus.LightningParticleSystem = Host.NewPrefab("Bolt");
	}

	/// <summary>
	/// Only length is set; in the stub AudioSource, isPlaying lasts that long, so AudioPool reuses
	/// a source only after its clip's length has passed.
	/// </summary>
	public static AudioClip Clip(float length)
	{
		return new AudioClip { length = length };
	}

	public static GameObject SheepPrefab()
	{
		var prefab = Host.NewPrefab("Sheep");
		prefab.tag = Tags.SHEEP;
		prefab.layer = LayerMask.NameToLayer(Layers.SHEEP);
		// Freezing Y position and all rotation keeps each sheep upright on the terrain's top face
		// while it is pushed.
		prefab.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
		prefab.AddComponent<SphereCollider>().center = new Vector3(0, 0.5f, 0);
		prefab.AddComponent<Animator>();
		prefab.AddComponent<AudioSource>();
		foreach (var child in new[] { "SparklingParticles", "ConsumableEatCircle" })
			Add<ParticleSystem>(child, prefab.transform);
		new GameObject("BlobShadow").transform.parent = prefab.transform;
		var model = new GameObject("sheepModel_grp");
		model.transform.parent = prefab.transform;
		// Wool and body get separate renderers so that DestroyableSheep can retexture both through
		// meshResources.
		var wool = Add<SkinnedMeshRenderer>("woolGeo", model.transform);
		var body = Add<SkinnedMeshRenderer>("sheepGeo", model.transform);

		var sheep = prefab.AddComponent<Sheep>();
		sheep.sounds.eatingSound = Clip(1);
		sheep.sounds.scaredSound = Clip(1);
		sheep.wool = wool.gameObject;
		sheep.meshResources.woolRenderer = wool;
		sheep.meshResources.sheepRenderer = body;
		sheep.meshResources.fatWoolMaterial = new Material();
		sheep.meshResources.fatSheepMaterial = new Material();
		// Each marker starts inactive (see Marker), so it stays hidden until its Show is called.
		sheep.feedbackPlusGameObject = Marker<FeedbackElementTrigger>("FeedbackPlus", prefab);
		sheep.feedbackMinusGameObject = Marker<FeedbackElementTrigger>("FeedbackMinus", prefab);
		sheep.feedbackExclamationMarkGameObject = Marker<FeedbackElementToggle>("FeedbackExclamation", prefab);
		prefab.AddComponent<Wool>().woolPopSound = Clip(0.2f);
		prefab.AddComponent<DestroyableSheep>().ScorchedTexture = new Texture();
		return prefab;
	}

	/// <summary>
	/// Puts component T on a new child of the sheep and deactivates it; it returns the object, not
	/// the component.
	/// </summary>
	static GameObject Marker<T>(string name, GameObject sheep) where T : Component
	{
		var marker = Add<T>(name, sheep.transform).gameObject;
		marker.SetActive(false);
		return marker;
	}

	public static GameObject WindPrefab()
	{
		var prefab = Host.NewPrefab("Wind");
		prefab.tag = Tags.WIND;
		var trigger = prefab.AddComponent<SphereCollider>();
		trigger.isTrigger = true;
		trigger.radius = 1;
		prefab.AddComponent<TrailRenderer>();
		foreach (var child in new[] { "WindParticles", "WindDust", "WindPebbles" })
			Add<ParticleSystem>(child, prefab.transform);
		// The wind's terrainLayer is the same mask as the WindControlManager's.
		var wind = prefab.AddComponent<Wind>();
		wind.soundClips.foregroundWind = Clip(0.5f);
		wind.soundClips.backgroundWind = Clip(2);
		wind.terrainLayer = LayerMask.GetMask(Layers.TERRAIN);
		return prefab;
	}
}
