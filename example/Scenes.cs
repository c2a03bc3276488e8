// The engine's part: on each scene load it builds that screen's objects in code, as the scene file
// would, and wires the scripts' public fields; it also sends the physics contacts and runs frames.
using EVP;
using SWS;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each screen in code when a scene loads: index 0 gives the settings screen, 1 the level
/// selection and any other index a level. The static fields keep the scripts built last so callers
/// can reach them. Because building happens inside LoadScene, components get Awake, and OnEnable
/// when active, before their public fields are wired. The remaining helpers act as player and
/// physics: Park and Board move the bus and send trigger messages, and Frames advances time.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Each build replaces only its own fields, so after a load the fields of other screens still
	/// point at objects of a dropped scene.
	/// </summary>
	public static SoundManager sound;
	public static GameSettings settings;
	public static LevelSelectionScript selection;
	public static LevelManager levelManager;
	public static GameControl control;
	public static BusWorking bus;
	public static CameraController cameras;
	public static SmoothFollow1 follow;
	public static TimeerScript timer;
	public static GameCompleteScript complete;
	public static GameObject pump, trafic, water;

	static Scenes()
	{
		SceneManager.sceneLoaded += scene =>
		{
			if (scene.buildIndex == 0) BuildSettings();
			else if (scene.buildIndex == 1) BuildLevelSelection();
			else BuildLevel();
		};
	}

	/// <summary>A new start of the app: nothing stored, nothing carried over, then scene index loads.</summary>
	public static void FreshStart(int index)
	{
		// These statics outlive LoadScene. Without resetting them, a run would inherit stored
		// prefs, a zero time scale left by the fuel dialog, and the last chosen controls.
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1f;
		AudioListener.volume = 1f;
		Advertisement.ready = true;
		Constants.tiltcontrol = Constants.steercontrol = false;
		ModeSelection.FreeMoode = false;
		Load(index);
	}

	/// <summary>Loads the scene and runs its first frame.</summary>
	public static void Load(int index)
	{
		SceneManager.LoadScene(index);
		// Awake and OnEnable already ran while the scene was built. Start runs only inside a
		// frame, so this first frame is what lets the new scripts read their wired fields.
		Frames(0.02f);
	}

	public static void Frames(float seconds, float dt = 0.02f)
	{
		// Counts by adding dt to a float, so Frames(1f) runs 50 frames, or 51 when rounding leaves
		// t just under 1. With Time.timeScale at 0 the frames still run, but game time and invokes
		// stand still.
		for (float t = 0f; t < seconds; t += dt) MonoBehaviour.RunFrame(dt);
	}

	public static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
	{
		GameObject go = new GameObject(name) { tag = tag };
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component, new() => Obj(name, parent).AddComponent<T>();

	static GameObject Trigger(string name, GameObject parent, string tag)
	{
		GameObject go = Obj(name, parent, true, tag);
		go.AddComponent<Collider>();
		return go;
	}

	static SoundManager Sound()
	{
		SoundManager s = Add<SoundManager>("sound");
		s.effects = s.gameObject.AddComponent<AudioSource>();
		s.music = s.gameObject.AddComponent<AudioSource>();
		s.horn = s.gameObject.AddComponent<AudioSource>();
		s.radio = s.gameObject.AddComponent<AudioSource>();
		s.buttonClick = new AudioClip { name = "click" };
		s.signalBlink = new AudioClip { name = "blink" };
		s.busHit = new AudioClip { name = "hit" };
		s.busDoor = new AudioClip { name = "door" };
		s.radioStations = new[] { new AudioClip { name = "station 1" }, new AudioClip { name = "station 2" } };
		return sound = s;
	}

	static void BuildSettings()
	{
		GameObject ui = Obj("settings");
		// Added before its fields are set, so the script's Awake and OnEnable see them null; its
		// Start, on the first frame, sees them wired.
		settings = ui.AddComponent<GameSettings>();
		settings.sound = Sound();
		settings.soundActive = Obj("soundActive", ui);
		settings.soundInActive = Obj("soundInActive", ui);
		settings.musicActive = Obj("musicActive", ui);
		settings.musicInActive = Obj("musicInActive", ui);
		settings.Manual = Obj("Manual", ui);
		settings.Automatic = Obj("Automatic", ui);
		settings.ShadowOn = Obj("ShadowOn", ui);
		settings.ShadowOff = Obj("ShadowOff", ui);
		settings.tiltslider = Add<Slider>("tiltslider", ui);
	}

	static void BuildLevelSelection()
	{
		GameObject ui = Obj("levelselection");
		selection = ui.AddComponent<LevelSelectionScript>();
		selection.sound = Sound();
		selection.levels = Obj("levels", ui);
		for (int i = 1; i <= 10; i++)
		{
			GameObject button = Obj("level" + i, selection.levels);
			button.AddComponent<Button>();
			Obj("marker", Obj("frame", Obj("icon", button)), false);
		}
		selection.levelsLock = Obj("levelsLock", ui);
		selection.lockDialog = Obj("lockDialog", ui, false);
		selection.loading = Obj("loading", ui, false);
		selection.loadingbar = Add<Image>("loadingbar", ui);
		selection.videoWarningText = Obj("videoWarningText", ui, false);
	}

	/// <summary>A stop: child 0 the bay, child 1 what the next stop shows (the next stop, or the finish).</summary>
	static void Stop(GameObject parent, float z, bool active, int stops)
	{
		// With stops 2 this builds a stop at z 50 holding its bay and a hidden stop at z 150,
		// which in turn holds its own bay and a hidden finish. The bay's children are mapmarker,
		// marker, parks, checkdirection and passengers, in that order.
		GameObject stop = Obj("stop", parent, active);
		GameObject bay = Obj("bay", stop);
		Obj("mapmarker", bay).AddComponent<bl_MiniMapItem>();
		Obj("marker", bay);
		GameObject parks = Obj("parks", bay);
		for (int i = 1; i <= 4; i++) Trigger("park" + i, parks, "park" + i);
		Trigger("checkdirection", bay, "checkdirection");
		GameObject group = Obj("vehicle0", Obj("passengers", bay));
		for (int i = 0; i < 4; i++)
		{
			// The level object above is inactive, so these scripts get Awake now. OnEnable, and
			// with it the GameControl.door subscription, comes only when their level and stop are
			// switched on.
			Trigger("passenger", group, "passenger").AddComponent<PassengerController>();
		}
		// Moving the bay carries its whole subtree, so the group first lands at (0, 0, 50) and the
		// next line shifts it to (6, 0, 50). In the opposite order the group would end up at z
		// 100.
		bay.transform.position = new Vector3(0f, 0f, z);
		group.transform.position = new Vector3(6f, 0f, z);
		if (stops > 1) Stop(stop, z + 100f, false, stops - 1);
		else Obj("finish", stop, false);
	}

	static void BuildLevel()
	{
		Sound();
		GameObject ui = Obj("canvas");
		// Built inactive: scripts added to it get Awake but no OnEnable until VehicleManager's
		// Start switches vehicles[vNo] on. Because RunFrame lists the live scripts before calling
		// any Start, the bus scripts start one frame later.
		GameObject busObject = Obj("bus", null, false);
		busObject.AddComponent<Rigidbody>();
		busObject.AddComponent<VehicleStandardInput>();
		busObject.AddComponent<AudioSource>().Play();
		Obj("backlights", busObject, false);
		GameObject signals = Obj("carsignals", busObject, false);
		Obj("right", signals, false);
		Obj("left", signals, false);
		GameObject campos = Obj("campos", busObject);
		for (int i = 0; i < 6; i++) Obj("campos" + i, campos, i != 1).transform.position = new Vector3(0f, 2f, -i);
		Obj("passengers", busObject);
		GameObject doors = Obj("doors", busObject);
		Add<Animator>("frontdoor", doors);
		Add<Animator>("backdoor", doors);

		// Start calls follow the order objects were created, so on the first frame these scripts
		// start in the order they are added here, GameControl before VehicleManager.
		cameras = Add<CameraController>("cameras");
		follow = Add<SmoothFollow1>("camera");
		cameras.smooth = follow;
		complete = Add<GameCompleteScript>("gamecomplete");
		timer = Add<TimeerScript>("timer");
		timer.gameComplete = complete;
		control = Add<GameControl>("gamecontrol");
		VehicleManager vehicles = Add<VehicleManager>("vehicles");
		vehicles.vehicles = new[] { busObject };
		vehicles.cameraController = cameras;

		GameObject levels = Obj("levels");
		for (int i = 1; i <= 10; i++) Stop(Obj("level" + i, levels, false), 50f, true, 2);
		levelManager = levels.AddComponent<LevelManager>();
		levelManager.cashtext = Add<Text>("cash", ui);
		levelManager.objectivedialoge = Obj("objective", ui, false);
		GameObject panel = Obj("panel", levelManager.objectivedialoge);
		Obj("title", panel);
		Add<Text>("message", panel);
		levelManager.pathTarget = Add<PathFinding>("pathtarget");
		pump = Trigger("pump", null, "pumpparking");
		Obj("icon", pump).AddComponent<bl_MiniMapItem>();
		trafic = Trigger("car", null, "trafic");
		trafic.AddComponent<NavMeshAgent>().speed = 5f;
		trafic.AddComponent<navMove>();
		water = Trigger("water", null, "water");

		control.sound = complete.sound = sound;
		control.originalBreak = Obj("originalBreak", ui);
		control.fakeBreak = Obj("fakeBreak", ui, false);
		GameObject gears = Obj("gears", ui);
		control.gearDrive = Obj("gearDrive", gears);
		control.gearReverse = Obj("gearReverse", gears, false);
		control.gearDriveActive = Obj("gearDriveActive", gears, false);
		control.gearReverseActive = Obj("gearReverseActive", gears);
		control.HandBreak = Obj("HandBreak", ui, false);
		control.speedoNeedle = Obj("speedoNeedle", ui);
		control.controldialoge = Obj("controldialoge", ui, false);
		control.steercontrols = Obj("steercontrols", ui, false);
		control.steerWheelUI = Obj("steerWheelUI", ui, false);
		control.pauseDialoge = Obj("pauseDialoge", ui, false);
		control.ObjectiveDialoge = levelManager.objectivedialoge;
		control.leftSignalActiveBtn = Obj("leftSignalActiveBtn", ui, false);
		control.rightSignalActiveBtn = Obj("rightSignalActiveBtn", ui, false);
		control.parkingSignalActiveBtn = Obj("parkingSignalActiveBtn", ui, false);
		control.vehicleUiControls = Obj("vehicleControls", ui);
		control.fuelDialoge = Obj("fuelDialoge", ui, false);
		control.fuelDialogeWarningText = Obj("fuelDialogeWarningText", ui, false);
		control.fuelbar = Obj("fuelbar", ui);
		control.fuelbar.AddComponent<Animator>();
		control.fuelbar.AddComponent<Image>();
		control.timersScript = timer;
		control.SpeedUppassengers = Obj("SpeedUppassengers", ui, false);
		control.directionalLight = Add<Light>("light");
		control.rateUsDialoge = complete.RateUsDialoge = Obj("rateUsDialoge", ui, false);
		control.busdoorbtn = Obj("busdoorbtn", ui, false);

		complete.LevelCompDialog = Obj("LevelCompDialog", ui, false);
		complete.LevelFailDialog = Obj("LevelFailDialog", ui, false);
		complete.TimeUpDialog = Obj("TimeUpDialog", ui, false);
		complete.TotalCash = Add<Text>("TotalCash", ui);

		// Added last and to the inactive bus, so its Awake runs before any field below is set. Its
		// OnEnable and Start come in the first frames, after all the wiring is done.
		bus = busObject.AddComponent<BusWorking>();
		bus.camcontrol = cameras;
		bus.doors = doors;
		bus.parkingbar = Obj("parkingbar", ui, false);
		bus.parkingbar.AddComponent<Image>().fillAmount = 0f;
		bus.vehicleControls = control.vehicleUiControls;
		bus.busdoorbtn = control.busdoorbtn;
		bus.gamecond = complete;
		bus.TurnArround = Obj("TurnArround", ui, false);
		bus.controller = control;
		bus.fuelBars = control.fuelbar;
		bus.time = timer;
		bus.SpeedUppassengers = control.SpeedUppassengers;
		bus.MiniMap = Obj("MiniMap", ui);
		bus.sound = sound;
		bus.levelFailReason = Add<Text>("levelFailReason", ui);
	}

	/// <summary>The physics part: the bus touches (or leaves) other's trigger.</summary>
	public static void Contact(string message, GameObject other)
	{
		// SendMessage calls the method on every bus component that has it, whether enabled or not;
		// components without it are skipped.
		bus.gameObject.SendMessage(message, other.GetComponent<Collider>());
	}

	/// <summary>The bay of the stop being driven to: the first bay whose stop is shown and not yet done.</summary>
	public static GameObject NextBay()
	{
		// Walks from the level's first stop along child 1 while the bay's child 0, its map marker,
		// is hidden. Reaching the finish, which has no children, makes GetChild throw.
		Transform stop = levelManager.transform.GetChild(LevelManager.LevelNumber - 1).GetChild(0);
		while (stop.GetChild(0).GetChild(0).gameObject.activeSelf == false) stop = stop.GetChild(1);
		return stop.GetChild(0).gameObject;
	}

	/// <summary>Drives the bus into the bay facing its way, with all four corners inside, and waits for the bar.</summary>
	public static void Park(GameObject bay)
	{
		bus.GetComponent<Rigidbody>().velocity = Vector3.zero;
		bus.transform.position = bay.transform.position;
		bus.transform.eulerAngles = bay.transform.FindChild("checkdirection").eulerAngles;
		// Each stay message is sent once, before the frames run: direction first, then the four
		// corners, not once per physics step.
		Contact("OnTriggerStay", bay.transform.FindChild("checkdirection").gameObject);
		Transform parks = bay.transform.FindChild("parks");
		for (int i = 0; i < 4; i++) Contact("OnTriggerStay", parks.GetChild(i).gameObject);
		Frames(1f);
	}

	/// <summary>Opens the door and lets each walking passenger of the bay touch the bus as it reaches it.</summary>
	public static void Board(GameObject bay, float seconds)
	{
		Transform group = bay.transform.FindChild("passengers").GetChild(VehicleManager.vNo);
		// Copied before the door opens, because a script that reparents a passenger changes the
		// group's child list during the loop.
		Transform[] waiting = new Transform[group.childCount];
		for (int i = 0; i < waiting.Length; i++) waiting[i] = group.GetChild(i);
		control.BusDoor();
		for (float t = 0f; t < seconds; t += 0.02f)
		{
			MonoBehaviour.RunFrame(0.02f);
			foreach (Transform p in waiting)
			{
				// Enter is sent on every frame a passenger stays within 1 unit of the bus origin
				// and keeps the passenger tag, so only a tag change stops the repeats. Once
				// walking at the default speed of 2, a passenger needs about 2.5 s to close the 6
				// units to 1.
				if (p.gameObject.tag == "passenger" && Vector3.Distance(p.position, bus.transform.position) < 1f)
				{
					Contact("OnTriggerEnter", p.gameObject);
				}
			}
		}
	}
}
