// One session as a player plays it: settings, level selection, then level 1 driven through both
// stops to the level-complete dialog. Each line prints what the scripts did, read from the objects.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays one session through the screens Scenes builds. It reaches the game scripts only through
/// their public methods and the frames Scenes runs, so each printed value is whatever those calls
/// left in the objects and PlayerPrefs. The process exit code reports whether the level ended
/// complete, with its reward paid and the next level unlocked.
/// </summary>
public static class Program
{
	static void Say(string what) => Console.WriteLine(what);

	public static int Main()
	{
		Scenes.FreshStart(0);
		Say($"settings: sounds {PlayerPrefs.GetInt("sounds")}, music {PlayerPrefs.GetInt("music")}, tiltsens {PlayerPrefs.GetFloat("tiltsens")}, transmission {PlayerPrefs.GetInt("transmission")}, quality {QualitySettings.GetQualityLevel()}");
		Scenes.settings.soundNext();
		Scenes.settings.TransmissionControl();
		Say($"sound on: sounds {PlayerPrefs.GetInt("sounds")}, effects muted {Scenes.sound.effects.mute}; manual: transmission {PlayerPrefs.GetInt("transmission")}");

		Scenes.Load(1);
		Say($"level selection: level 1 open {Scenes.selection.levels.transform.GetChild(0).GetComponent<UnityEngine.UI.Button>().interactable}, level 2 open {Scenes.selection.levels.transform.GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable}");
		Scenes.selection.LevelSelect(1);
		Scenes.selection.Start(Scenes.Obj("startbutton"));
		// Five frames of 0.02 s give the level's scripts their Start. The bus's own scripts start
		// a frame later than the rest, because VehicleManager switches the bus on during the first
		// Start pass.
		Scenes.Frames(0.1f);
		// Cash before the level, kept so the final check can require a gain of exactly 11000.
		int cash = PlayerPrefs.GetInt("cash");
		Say($"scene {SceneManager.GetActiveScene().buildIndex}: level {LevelManager.LevelNumber} on {Scenes.levelManager.transform.GetChild(0).gameObject.activeSelf}, objective shown {Scenes.levelManager.objectivedialoge.activeSelf}, cash {Scenes.levelManager.cashtext.text}, handbrake shown {Scenes.control.HandBreak.activeSelf}");

		Scenes.control.objectiveok();
		Scenes.control.ButtonControl();
		Say($"buttons chosen: steer buttons shown {Scenes.control.steercontrols.activeSelf}, fuel timer started {Constants.starttime}");
		EVP.VehicleStandardInput input = Scenes.bus.GetComponent<EVP.VehicleStandardInput>();
		GameObject rightButton = Scenes.Obj("rightbutton");
		Scenes.control.RaceButtonPressed();
		Scenes.control.RightButtonPressed(rightButton);
		Say($"driving: forward {input.forwardInput}, steer {input.steerInput}");
		// About 250 frames with both inputs held. If the fuel timer is counting with its default
		// 300 s tank, 5 s leaves a fill of 295/300, printed as 0.98.
		Scenes.Frames(5f);
		Scenes.control.RaceButtonReleased();
		Scenes.control.RightButtonReleased(rightButton);
		Say($"fuel bar after 5 s: {Scenes.control.fuelbar.GetComponent<UnityEngine.UI.Image>().fillAmount:0.00}");

		// Every level is built with two stops, the second hidden under the first, so two passes
		// reach the last bay. NextBay picks each bay from which map markers are still shown.
		for (int stop = 1; stop <= 2; stop++)
		{
			GameObject bay = Scenes.NextBay();
			Scenes.Park(bay);
			Say($"stop {stop} parked: bay marker shown {bay.transform.GetChild(0).gameObject.activeSelf}, controls shown {Scenes.control.vehicleUiControls.activeSelf}, door button shown {Scenes.control.busdoorbtn.activeSelf}, bus frozen {Scenes.bus.GetComponent<Rigidbody>().constraints}");
			Scenes.Board(bay, 10f);
			Say($"stop {stop} after the door: passengers in the bus {Scenes.bus.passengers.transform.childCount}, doors open {Scenes.bus.doors.transform.GetChild(0).GetComponent<Animator>().GetBool("dooropen")}, controls shown {Scenes.control.vehicleUiControls.activeSelf}, mini map shown {Scenes.bus.MiniMap.activeSelf}");
		}
		Scenes.Frames(3f);
		Say($"level complete shown {Scenes.complete.LevelCompDialog.activeSelf}: cash {cash} -> {Scenes.complete.TotalCash.text}, levelno {PlayerPrefs.GetInt("levelno")}, level 2 unlocked {PlayerPrefs.GetInt("unlocklevelno2") == 1}, time scale {Time.timeScale}");
		// Exit code 0 needs the completion dialog shown, cash raised by exactly 11000 and level 2
		// unlocked; anything else gives 1.
		return Scenes.complete.LevelCompDialog.activeSelf && PlayerPrefs.GetInt("cash") == cash + 11000 && PlayerPrefs.GetInt("unlocklevelno2") == 1 ? 0 : 1;
	}
}
