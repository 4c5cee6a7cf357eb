/*
 * Builds each scene from code when the engine loads it: Register maps the names MainMenu, Level
 * and Level_1 to Level_N to the two builders, and each builder creates its objects and fills the
 * fields the game's scripts read, using Obj and Widget to make and parent each object. Objects go
 * into the scripts' arrays in a fixed order, and that order is what the scripts get. promoList and
 * adsList are read only inside Manager, when a scene is built, so values the options set before
 * the first load reach both scenes.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds the two scenes with the game's components and their inspector fields, as the editor's
/// scene files would hold them: "MainMenu" and "Level" (also loaded as "Level_N").
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Sets how many Level_N scenes are registered and how many hunting areas and trophy list
	/// entries a level gets; SaveManager counts trophies and stars for two areas as well.
	/// </summary>
	public const int Areas = 2;

	// Set from the host's options: GameManager.xmlUrl and adsWebUrl of both scenes.
	public static string promoList = string.Empty;
	public static string adsList = string.Empty;

	public static void Register()
	{
		Engine.RegisterScene("MainMenu", BuildMainMenu);
		Engine.RegisterScene("Level", BuildLevel);
		// Each Level_N is the same BuildLevel under another name.
		for (int level = 1; level <= Areas; level++)
			Engine.RegisterScene("Level_" + level, BuildLevel);
	}

	/// <summary>
	/// The parent is set before SetActive, so an object made inactive here is inactive under its
	/// parent from the start.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// The position is set after parenting and is a world position, so children are placed in world
	/// coordinates too.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, float x, float y, float z)
	{
		GameObject go = Obj(name, parent);
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	static T Widget<T>(string name, GameObject parent, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// Returns the Loading child, not the root made above it; only the menu's loading screen gets
	/// Hints and a hint label.
	/// </summary>
	static GameObject LoadingScreen(string root, bool withHints)
	{
		GameObject load = Obj("Loading", Obj(root));
		if (withHints)
			load.AddComponent<Hints>().hintText = Widget<UILabel>("HintText", load);
		return load;
	}

	/// <summary>
	/// volumeBars gets this order: music, SFX, quality.
	/// </summary>
	static UISlider[] Sliders(GameObject parent)
	{
		return new UISlider[] {
			Widget<UISlider>("MusicSlider", parent),
			Widget<UISlider>("SFXSlider", parent),
			Widget<UISlider>("QualitySlider", parent)
		};
	}

	static GameManager Manager(GameObject ui, GameObject sliders, Camera camera, bool withAds)
	{
		GameManager gm = Obj("GameManager").AddComponent<GameManager>();
		gm.xmlUrl = promoList;
		gm.adsWebUrl = adsList;
		gm.mainCamera = camera;
		gm.volumeBars = Sliders(sliders);
		gm.exitPanel = Widget<UIPanel>("ExitPanel", ui, false);
		gm.bannerVitality = Widget<UITexture>("Banner", ui);
		gm.adsVitality = Obj("AdsCarousel", ui);
		gm.adsVitality.AddComponent<Renderer>();
		// Without ads the three arrays are empty, not null; with ads each holds one texture that
		// starts inactive.
		gm.ads1WebVitality = new UITexture[withAds ? 1 : 0];
		gm.ads2WebVitality = new UITexture[withAds ? 1 : 0];
		gm.ads3WebVitality = new UITexture[withAds ? 1 : 0];
		if (withAds) {
			gm.ads1WebVitality[0] = Widget<UITexture>("Ads1", ui, false);
			gm.ads2WebVitality[0] = Widget<UITexture>("Ads2", ui, false);
			gm.ads3WebVitality[0] = Widget<UITexture>("Ads3", ui, false);
		}
		return gm;
	}

	/// <summary>
	/// Each button gets a sprite and a collider; kind sets the one flag that gives its
	/// GameMarketingButton its role.
	/// </summary>
	static void Marketing(GameObject parent, string name, Action<GameMarketingButton> kind)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<UISprite>();
		go.AddComponent<BoxCollider>();
		kind(go.AddComponent<GameMarketingButton>());
	}

	static void BuildMainMenu()
	{
		GameObject ui = Obj("UI Root");
		MainMenu menu = Obj("MainMenu", ui).AddComponent<MainMenu>();
		menu.menuPanels = new UIPanel[] {
			Widget<UIPanel>("Settings", ui),
			Widget<UIPanel>("Credits", ui),
			Widget<UIPanel>("StartScreen", ui)
		};
		// Settings is menuPanels[0]; the GameManager's sliders and the reset window hang under it.
		GameObject settings = menu.menuPanels[0].gameObject;
		menu.creditPanels = new GameObject[] {
			Obj("CreditsStandard", menu.menuPanels[1].gameObject),
			Obj("CreditsFacebook", menu.menuPanels[1].gameObject)
		};
		menu.menuButtons = new UIButton[] { Widget<UIButton>("MenuButton", ui), Widget<UIButton>("BackButton", ui) };
		menu.resetWindow = Obj("ResetWindow", settings, false);
		menu.load = LoadingScreen("LoadingScreen", true);

		Manager(ui, settings, null, true);

		GameObject buttons = Obj("MarketingButtons", ui);
		Marketing(buttons, "FacebookShareButton", b => b.isFacebookShare = true);
		Marketing(buttons, "FacebookButton", b => b.isFacebookBtn = true);
		Marketing(buttons, "AndroidButton", b => b.isAndroidBtn = true);
		Marketing(buttons, "iOSButton", b => b.isiOSBtn = true);
		Marketing(buttons, "MoreGamesButton", b => b.isMoreGamesBtn = true);
		Marketing(buttons, "RemoveAdsButton", b => b.isAdsBtn = true);
		Marketing(buttons, "FacebookLikeBox", b => b.isFacebookStuff = true);
		Marketing(buttons, "GooglePlusBox", b => b.isGooglePlusStuff = true);
	}

	// The ground: flat, but for a hill at (300, 600); dirt west of x = 0, grass elsewhere.
	static Terrain BuildTerrain(Texture2D grass, Texture2D dirt)
	{
		// At (-100, 0, -100) with size 700 by 1000, the terrain spans world x from -100 to 600 and
		// z from -100 to 900, with heights up to 50.
		GameObject go = Obj("Terrain", null, -100, 0, -100);
		Terrain terrain = go.AddComponent<Terrain>();
		go.AddComponent<TerrainCollider>();
		TerrainData data = new TerrainData();
		data.heightmapResolution = 65;
		data.size = new Vector3(700, 50, 1000);
		float[,] heights = new float[65, 65];
		for (int z = 0; z < 65; z++)
			for (int x = 0; x < 65; x++) {
				// Grid points are 700/64 ≈ 10.9 units apart in x and 1000/64 = 15.625 in z; dx and
				// dz are offsets from terrain-local (400, 700), which is world (300, 600).
				float dx = x * 700f / 64 - 400, dz = z * 1000f / 64 - 700;
				// A cone of radius 120 and peak 20 units, divided by the 50-unit height into the
				// 0-1 range SetHeights takes: 0.4 at the centre, 0.2 at 60 units, 0 from 120
				// outward. The array is indexed [z, x].
				heights[z, x] = 20 * Mathf.Max(0, 1 - Mathf.Sqrt(dx * dx + dz * dz) / 120) / 50;
			}
		data.SetHeights(0, 0, heights);
		data.alphamapResolution = 70;
		float[,,] splats = new float[70, 70, 2];
		// Each alphamap cell is 10 units wide, so cells with x < 10 cover local x under 100, world
		// x under 0, and get layer 1, dirt; every other cell gets layer 0, grass, each cell with
		// weight 1 in one layer only.
		for (int z = 0; z < 70; z++)
			for (int x = 0; x < 70; x++)
				splats[z, x, x < 10 ? 1 : 0] = 1;
		data.SetAlphamaps(0, 0, splats);
		SplatPrototype grassSplat = new SplatPrototype();
		grassSplat.texture = grass;
		SplatPrototype dirtSplat = new SplatPrototype();
		dirtSplat.texture = dirt;
		// The prototype order matches the layers painted above: grass 0, dirt 1.
		data.splatPrototypes = new SplatPrototype[] { grassSplat, dirtSplat };
		terrain.terrainData = data;
		return terrain;
	}

	static AudioClip Clip(string name, float length = 0.4f)
	{
		return new AudioClip { name = name, length = length };
	}

	static Texture2D Tex(string name)
	{
		Texture2D texture = new Texture2D(64, 64);
		texture.name = name;
		return texture;
	}

	static void BuildPlayer(GameMenu menu, Texture2D[] grounds)
	{
		// The level's main camera stands at (20, 2, 20), one unit above this start.
		GameObject player = Obj("Player", null, 20, 1, 20);
		player.layer = 12;
		// Starts grounded; the host's ground command changes it.
		player.AddComponent<CharacterController>().isGrounded = true;
		Obj("FootAudio1", player).AddComponent<AudioSource>().volume = 0.8f;
		Obj("FootAudio2", player).AddComponent<AudioSource>().volume = 0.8f;
		AdvFootstepSystem steps = player.AddComponent<AdvFootstepSystem>();
		steps.choiceType = ChoiceType.max;
		steps.defaultMoveClips = new AudioClip[] { Clip("Step_Default") };
		steps.defaultJumpClip = Clip("Jump_Default");
		steps.defaultLandClip = Clip("Land_Default");
		// Walk covers stride speeds up to 4 with strides of 1.5 and Run up to 10 with strides of
		// 2.5; each band has one group per ground texture, with clips named after both, such as
		// Run_Dirt.
		string[] bands = { "Walk", "Run" };
		steps.mapStrideToTextureGroups = new StrideToSound[bands.Length];
		for (int b = 0; b < bands.Length; b++) {
			StrideToSound band = new StrideToSound();
			band.name = bands[b];
			band.maxStrideSpeed = b == 0 ? 4 : 10;
			band.strideLength = b == 0 ? 1.5f : 2.5f;
			band.textureGroups = new TextureGroup[grounds.Length];
			for (int g = 0; g < grounds.Length; g++) {
				TextureGroup group = new TextureGroup();
				group.name = grounds[g].name;
				group.textures = new Texture2D[] { grounds[g] };
				group.moveClips = new AudioClip[] { Clip(band.name + "_" + group.name) };
				group.jumpClips = new AudioClip[] { Clip("Jump_" + group.name) };
				group.landingClips = new AudioClip[] { Clip("Land_" + group.name) };
				band.textureGroups[g] = group;
			}
			steps.mapStrideToTextureGroups[b] = band;
		}
		menu.gunhanddle = Obj("Gun", player).AddComponent<GunHanddle>();
	}

	static GameObject Animal(GameObject pool, string species, bool flying)
	{
		// Animals start inactive in the pool with no position of their own.
		GameObject animal = Obj(species, pool, false);
		BoxCollider box = animal.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 1, 0);
		box.size = new Vector3(1.5f, 2, 2.5f);
		Animation anim = animal.AddComponent<Animation>();
		// Status.animNames keeps this order for every species, so index 4 is always the death
		// clip, named like Deer_death.
		string[] clips = { "idle", "run", "hit", "attack", "death" };
		float[] lengths = { 2, 0.8f, 0.5f, 1.5f, 2 };
		Status status = animal.AddComponent<Status>();
		status.anim = anim;
		status.animNames = new AnimationClip[clips.Length];
		for (int i = 0; i < clips.Length; i++) {
			status.animNames[i] = new AnimationClip { name = species + "_" + clips[i], length = lengths[i] };
			anim.AddClip(status.animNames[i], status.animNames[i].name);
		}
		status.hitsound = new AudioClip[] { Clip(species + "_Hit") };
		TerrainCheck check = animal.AddComponent<TerrainCheck>();
		check.RayL = 5;
		Enemy enemy = animal.AddComponent<Enemy>();
		enemy.Check = check;
		enemy.isFlying = flying;
		// Flying animals get speed 6, the others 3.
		enemy.Speed = flying ? 6 : 3;
		enemy.footstepSound = new AudioClip[] { Clip(species + "_Step") };
		// Each part is a child named Head, Body or Leg whose hitter points back at the animal,
		// which lets the host's shoot find "Deer/Head"; Leg has neither flag set.
		string[] parts = { "Head", "Body", "Leg" };
		foreach (string part in parts) {
			Hit_Body hit = Obj(part, animal).AddComponent<Hit_Body>();
			hit.RootObject = animal;
			hit.PositionFocusOffset = new Vector3(0, 1, 0);
			hit.isHead = part == "Head";
			hit.isBody = part == "Body";
		}
		return animal;
	}

	static LockSenzor Area(int level, Vector3 at)
	{
		// From BuildLevel, level 1 stands at (40, 0, 60) and level 2 at (240, 0, 360).
		GameObject go = Obj("Area" + level, null, at.x, at.y, at.z);
		BoxCollider trigger = go.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(10, 10, 10);
		LockSenzor area = go.AddComponent<LockSenzor>();
		area.level = level;
		area.Animale = new string[] { "Deer", "Boar", "Duck" };
		area.trophyName = "Bear";
		// A 10 by 10 by 1 wall collider 6 units before the area's centre, at ground height.
		area.block = Obj("Area" + level + "Block", go, at.x, 0, at.z - 6);
		area.block.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
		GameObject spawners = Obj("Area" + level + "Spawners", go);
		area.spawner = spawners.transform;
		// Spawner 1 offers Deer, Boar and Duck, spawner 2 Deer, Boar and Bear; both stand 60 units
		// beyond the area, 20 apart in x.
		string[][] lists = { new string[] { "Deer", "Boar", "Duck" }, new string[] { "Deer", "Boar", "Bear" } };
		for (int i = 0; i < lists.Length; i++) {
			GameObject sp = Obj("Spawner" + (i + 1), spawners, at.x + 20 * i, 0, at.z + 60);
			// Switched off before the Spawner is added, so the component joins an inactive object.
			sp.SetActive(false);
			Spawner spawner = sp.AddComponent<Spawner>();
			spawner.Animale = lists[i];
			spawner.radiun = 20;
		}
		// A second trigger 15 units before the centre, 9 before the wall, linked back to the area
		// through root.
		GameObject reset = Obj("Area" + level + "Reset", go, at.x, 0, at.z - 15);
		reset.AddComponent<BoxCollider>().isTrigger = true;
		reset.AddComponent<LockSenzorReset>().root = area;
		return area;
	}

	static AnimalsIcons Icon(string name, GameObject parent)
	{
		AnimalsIcons icon = Obj(name, parent).AddComponent<AnimalsIcons>();
		icon.text = Widget<UILabel>(name + "Count", icon.gameObject);
		icon.icon = Widget<UISprite>(name + "Sprite", icon.gameObject);
		return icon;
	}

	static void BuildLevel()
	{
		GameObject ui = Obj("UI Root");
		GameMenu menu = Obj("GameMenu", ui).AddComponent<GameMenu>();
		menu.CountDownSeconds = 60;
		menu.menuPanels = new UIPanel[] {
			Widget<UIPanel>("Pause", ui),
			Widget<UIPanel>("Results", ui),
			Widget<UIPanel>("GameScreen", ui)
		};
		// Panel order is Pause, Results, GameScreen; their objects are kept as parents for what
		// follows.
		GameObject pause = menu.menuPanels[0].gameObject, results = menu.menuPanels[1].gameObject,
			game = menu.menuPanels[2].gameObject;
		menu.load = LoadingScreen("LevelLoadingScreen", false);

		// The HUD starts hidden under GameScreen.
		menu.gameElem = Obj("GameElements", game, false);
		menu.timeText = Widget<UILabel>("TimeText", menu.gameElem);
		menu.scoreText = Widget<UILabel>("ScoreText", menu.gameElem);
		menu.staminaBar = Widget<UISlider>("StaminaBar", menu.gameElem);
		// Slot 0 is the trophy icon, slots 1 to 3 the animal icons.
		menu.AnimalsIcons = new Transform[4];
		menu.AnimalsIcons[0] = Icon("Trophy", menu.gameElem).transform;
		for (int i = 1; i < 4; i++)
			menu.AnimalsIcons[i] = Icon("Icon" + i, menu.gameElem).transform;
		menu.fadeBg = Widget<UISprite>("FadeBg", game, false);
		menu.pauseButton = Widget<UIButton>("PauseButton", game);
		menu.stopButton = Widget<UIButton>("StopButton", game);
		menu.mapButton = Widget<UIButton>("MapButton", game);
		menu.shootBtn = Widget<VCButtonBase>("ShootButton", game);
		menu.scopeBtn = Widget<VCButtonBase>("ScopeButton", game);
		menu.walkJoy = Widget<VCAnalogJoystickBase>("WalkJoystick", game);
		menu.lookJoy = Widget<VCAnalogJoystickBase>("LookJoystick", game);

		menu.resultStars = new GameObject[] { Obj("Star1", results), Obj("Star2", results), Obj("Star3", results) };
		menu.resultText = new UILabel[] {
			Widget<UILabel>("KillsText", results),
			Widget<UILabel>("HeadShotsText", results),
			Widget<UILabel>("ResultScoreText", results)
		};
		menu.newGunText = Widget<UILabel>("NewGunText", results);
		// One child per area, Trophy1 to TrophyN, so CenterOn(n) lands on child n - 1.
		CenterOnItem trophies = Obj("TrophyList", results).AddComponent<CenterOnItem>();
		for (int level = 1; level <= Areas; level++)
			Obj("Trophy" + level, trophies.gameObject);
		trophies.loading = Obj("TrophyLoading", results, false);

		menu.endPanel = Obj("EndPanel", ui, false);
		menu.worldMap = Widget<UIWorldMap>("WorldMap", ui);
		menu.mapInfo = Obj("MapInfo", menu.worldMap.gameObject, false);
		menu.sky = Obj("Sky", null, false);

		Instructions instructions = Obj("Instructions", ui).AddComponent<Instructions>();
		instructions.instr = Obj("InstrPanel", instructions.gameObject);
		instructions.moveObj = Obj("MoveInstr", instructions.instr);
		instructions.instrMobile = Obj("InstrMobile", instructions.gameObject);
		instructions.moveObjM = new GameObject[] { Obj("MoveInstrMobile", instructions.instrMobile) };

		Camera camera = Obj("Main Camera", null, 20, 2, 20).AddComponent<Camera>();
		// In the level the volume sliders hang under Pause and no ad textures are made.
		Manager(ui, pause, camera, false);

		// Only Grass and Dirt are painted on the terrain; Rock is used by the Rock object's
		// renderer, and all three get footstep groups.
		Texture2D[] grounds = { Tex("Grass"), Tex("Dirt"), Tex("Rock") };
		BuildTerrain(grounds[0], grounds[1]);
		BuildPlayer(menu, grounds);

		GameObject rock = Obj("Rock", null, 30, 0, 10);
		rock.AddComponent<Renderer>().material.mainTexture = grounds[2];
		BoxCollider rockBox = rock.AddComponent<BoxCollider>();
		rockBox.center = new Vector3(0, 1, 0);
		rockBox.size = new Vector3(4, 2, 4);
		// The rock is its own root, so a shot at it aims the camera callbacks at the rock itself.
		rock.AddComponent<Hit_Normal>().RootObject = rock;

		GameObject barrel = Obj("Barrel", null, 45, 0, 100);
		barrel.AddComponent<Renderer>();
		BoxCollider barrelBox = barrel.AddComponent<BoxCollider>();
		barrelBox.center = new Vector3(0, 0.75f, 0);
		barrelBox.size = new Vector3(1, 1.5f, 1);
		// A child at the barrel's own position, handed to Hit_Explode.
		GameObject explosion = Obj("Explosion", barrel, 45, 0, 100);
		explosion.AddComponent<ParticleSystem>();
		explosion.AddComponent<AudioSource>().clip = Clip("Explosion", 2);
		explosion.AddComponent<ExplosionEffect>();
		Hit_Explode explode = barrel.AddComponent<Hit_Explode>();
		explode.RootObject = barrel;
		explode.explosion = explosion;

		// A pool of 16 inactive animals: 5 deer, 5 boar, 4 ducks and 2 bears.
		GameObject pool = Obj("Animals");
		menu.Animals = pool.transform;
		foreach (string species in new string[] { "Deer", "Boar" })
			for (int i = 0; i < 5; i++)
				Animal(pool, species, false);
		for (int i = 0; i < 4; i++)
			Animal(pool, "Duck", true);
		for (int i = 0; i < 2; i++)
			Animal(pool, "Bear", false);

		menu.lockSenzor = new LockSenzor[Areas];
		for (int level = 1; level <= Areas; level++)
			menu.lockSenzor[level - 1] = Area(level, new Vector3(40 + 200 * (level - 1), 0, 60 + 300 * (level - 1)));

		// Holds the four presets the host's shoot picks from by class name; AP_FastHit is its
		// default.
		GameObject actionCam = Obj("ActionCamera", null, 20, 5, 20);
		actionCam.AddComponent<Camera>();
		actionCam.AddComponent<AS_ActionCamera>();
		actionCam.AddComponent<AP_FastHit>();
		actionCam.AddComponent<AP_HitSlowPreset>();
		actionCam.AddComponent<AP_SlowHitPreset>();
		actionCam.AddComponent<AP_BulletFollowPreset>();
	}
}
