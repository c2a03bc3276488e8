/*
 * Drives the in-game scene through the shared Scenes and Play helpers. Each test starts fresh,
 * stores the prefs it needs, loads the level scene and calls GameControl, CameraController and
 * SoundManager handlers directly. It then checks the bus inputs, UI panels, follow target, time
 * scale and prefs that result. The static properties re-resolve through Scenes on every access, so
 * they always point into the scene loaded last. PlayerPrefs, Time.timeScale and the Constants
 * flags are global, so parallel runs are disabled for the assembly and tests must not overlap.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{
	static GameControl Control => Scenes.control;
	/// <summary>
	/// The children of campos are the camera anchors; child 0 is the default follow target, and
	/// later clicks step through children 1 to 5.
	/// </summary>
	static Transform Campos => Scenes.bus.transform.FindChild("campos");
	static GameObject Backlights => Scenes.bus.transform.FindChild("backlights").gameObject;

	[Fact]
	public void Level_start_switches_on_the_stored_level_and_hands_the_bus_to_controls_and_camera()
	{
		// Stored level 3 is expected to activate level child 2, which is the stored number minus
		// one.
		Scenes.FreshStart(0);
		PlayerPrefs.SetInt("levelno", 3);
		PlayerPrefs.SetInt("cash", 500);
		AdsManager.instance.bannerShown = true;
		Scenes.Load(2);
		Transform levels = Scenes.levelManager.transform;
		Assert.True(levels.GetChild(2).gameObject.activeSelf && !levels.GetChild(0).gameObject.activeSelf);
		// TotalsParking is a static read after the load, and the cash label shows the stored 500
		// as text.
		Assert.Equal((2, "500"), (LevelManager.TotalsParking, Scenes.levelManager.cashtext.text));
		Assert.True(Scenes.levelManager.objectivedialoge.activeSelf && Scenes.bus.gameObject.activeSelf);
		// The banner flag is set beforehand so the load can be seen clearing it.
		Assert.False(AdsManager.instance.bannerShown);
		Assert.Same(Campos.GetChild(0), Scenes.follow.target);
		// The race button already drives the bus while the objective dialog is still open, before
		// any control scheme is chosen.
		Control.RaceButtonPressed();
		Assert.Equal(1f, Play.Vehicle.forwardInput);

		// FreeMoode is static, so it is reset straight after the load to keep it from leaking into
		// later tests.
		ModeSelection.FreeMoode = true;
		Scenes.Load(2);
		ModeSelection.FreeMoode = false;
		// Free ride leaves all ten level children inactive; ten matches levels 1 to 10 used
		// elsewhere.
		for (int i = 0; i < 10; i++) Assert.False(Scenes.levelManager.transform.GetChild(i).gameObject.activeSelf);
		Assert.Contains("free ride", Scenes.levelManager.objectivedialoge.transform.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void Choosing_controls_swaps_the_panels_sets_the_flags_and_starts_the_fuel_timer()
	{
		// With choose false the objective dialog stays open, so this test can walk through
		// objectiveok and the control choice itself.
		Play.Level(choose: false);
		Control.objectiveok();
		Assert.True(!Control.ObjectiveDialoge.activeSelf && Control.controldialoge.activeSelf);
		Control.TiltControl();
		Assert.True(Constants.starttime && Constants.tiltcontrol && !Constants.steercontrol);
		Assert.True(!Control.controldialoge.activeSelf && !Control.steercontrols.activeSelf && Control.fakeBreak.activeSelf && !Control.originalBreak.activeSelf);
		// After one simulated second the fuel bar has dropped, because choosing a scheme set
		// Constants.starttime.
		Scenes.Frames(1f);
		Assert.True(Play.Fuel < 1f);
		Control.SteeringControl();
		Assert.True(Constants.steercontrol && !Constants.tiltcontrol && Control.steerWheelUI.activeSelf && Control.originalBreak.activeSelf);
		Control.ButtonControl();
		Assert.True(!Constants.steercontrol && !Constants.tiltcontrol && Control.steercontrols.activeSelf && !Control.steerWheelUI.activeSelf);

		// A control scheme is chosen while paused and time only resumes afterwards; the fuel bar
		// is still expected to read full a second later.
		Play.Level(choose: false);
		GameObject button = Play.Button();
		Control.PauseButtonClicked(button);
		Control.ButtonControl();
		Control.ResumeButtonClicked(button);
		Scenes.Frames(1f);
		Assert.Equal(1f, Play.Fuel);
	}

	[Fact]
	public void Buttons_set_and_clear_the_inputs_with_automatic_transmission()
	{
		Play.Level();
		EVP.VehicleStandardInput v = Play.Vehicle;
		GameObject button = Play.Button();
		Control.RaceButtonPressed();
		Assert.Equal(1f, v.forwardInput);
		Control.RaceButtonReleased();
		// Race is released first, so reverse is checked with forwardInput back at 0.
		Control.ReverseButtonPressed();
		Assert.Equal((0f, 1f), (v.forwardInput, v.reverseInput));
		Control.ReverseButtonReleased();
		Assert.Equal((0f, 0f), (v.forwardInput, v.reverseInput));
		Control.BreakButtonPressed();
		Assert.True(v.handbrakeInput == 1f && Backlights.activeSelf);
		Control.BreakButtonReleased();
		Assert.True(v.handbrakeInput == 0f && !Backlights.activeSelf);
		// A pressed steering button shrinks to 0.8 scale as feedback, and release restores 1.
		Control.LeftButtonPressed(button);
		Assert.Equal((-1f, 0.8f), (v.steerInput, button.transform.localScale.x));
		Control.LeftButtonReleased(button);
		Assert.Equal((0f, 1f), (v.steerInput, button.transform.localScale.x));
		Control.RightButtonPressed(button);
		Assert.Equal(1f, v.steerInput);
		// Throttle and handbrake are both held so ResetInputs can be seen zeroing all four inputs
		// at once.
		Control.RaceButtonPressed();
		Control.BreakButtonPressed();
		Control.ResetInputs();
		Assert.Equal((0f, 0f, 0f, 0f), (v.forwardInput, v.reverseInput, v.steerInput, v.handbrakeInput));
		Control.VehicleControlsActive(false);
		Assert.False(Control.vehicleUiControls.activeSelf);
		Control.VehicleControlsActive(true);
		Assert.True(Control.vehicleUiControls.activeSelf);
	}

	[Fact]
	public void Manual_transmission_drives_by_the_gear_shown_and_reverse_brakes()
	{
		// Transmission 2 is the manual setting, as the Manual toggle in MenuTests shows.
		Play.Level(transmission: 2);
		EVP.VehicleStandardInput v = Play.Vehicle;
		GameObject button = Play.Button();
		Control.RaceButtonPressed();
		Assert.Equal((1f, 0f), (v.forwardInput, v.reverseInput));
		Control.RaceButtonReleased();
		// After DriveGearPress, race feeds reverseInput instead of forwardInput, so the gear shown
		// decides the direction.
		Control.DriveGearPress(button);
		Control.RaceButtonPressed();
		Assert.Equal((0f, 1f), (v.forwardInput, v.reverseInput));
		Control.RaceButtonReleased();
		// In manual the reverse button brakes: handbrake goes to 1 and the backlights light, while
		// reverseInput stays 0.
		Control.ReverseButtonPressed();
		Assert.True(v.handbrakeInput == 1f && v.reverseInput == 0f && Backlights.activeSelf);
		Control.ReverseButtonReleased();
		Assert.True(v.handbrakeInput == 0f && !Backlights.activeSelf);
		Control.ReverseGearPress(button);
		Control.RaceButtonPressed();
		Assert.Equal(1f, v.forwardInput);
	}

	[Fact]
	public void Tilt_and_wheel_steer_the_bus()
	{
		Play.Level();
		// The sensitivity is stored before TiltControl so it is in effect when tilt steering
		// starts.
		PlayerPrefs.SetFloat("tiltsens", 2f);
		Control.TiltControl();
		Input.acceleration = new Vector3(0.3f, 0f, 0f);
		Scenes.Frames(0.02f);
		// Sensitivity 2 times acceleration x 0.3 gives steerInput 0.6.
		Assert.Equal(0.6f, Play.Vehicle.steerInput, 3);
		Input.acceleration = new Vector3(-0.8f, 0f, 0f);
		Scenes.Frames(0.02f);
		// -0.8 times 2 is -1.6, which is held at the -1 limit.
		Assert.Equal(-1f, Play.Vehicle.steerInput);

		Control.SteeringControl();
		// A quarter turn of the wheel image is expected to give half steer.
		Control.steerWheelUI.transform.eulerAngles = new Vector3(0f, 0f, -90f);
		Scenes.Frames(0.02f);
		Assert.Equal(0.5f, Play.Vehicle.steerInput, 3);
		Control.steerWheelUI.transform.eulerAngles = new Vector3(0f, 0f, 180f);
		Scenes.Frames(0.02f);
		// Only the magnitude is checked because a half turn of 180 degrees reads the same as -180.
		Assert.Equal(1f, System.Math.Abs(Play.Vehicle.steerInput), 3);

		Control.ButtonControl();
		Control.LeftButtonPressed(Play.Button());
		Scenes.Frames(0.02f);
		Assert.Equal(-1f, Play.Vehicle.steerInput);
	}

	[Fact]
	public void Camera_follows_steps_through_the_views_and_orbits()
	{
		Play.Level();
		CameraController cams = Scenes.cameras;
		// A first frame lets the follow camera settle before its z is sampled.
		Scenes.Frames(0.02f);
		float z = Scenes.follow.transform.position.z;
		Scenes.bus.transform.position = new Vector3(0f, 0f, 20f);
		Scenes.Frames(0.02f);
		// Moving the bus 20 units in z moves the follow camera by the same 20 within one frame, so
		// the offset is kept.
		Assert.Equal(z + 20f, Scenes.follow.transform.position.z, 3);

		cams.CamBtnClick();
		// The first click turns off the follow camera and enables the separate view on anchor 1.
		Assert.True(!Scenes.follow.gameObject.activeSelf && Campos.GetChild(1).gameObject.activeSelf);
		// Clicks two to five bring the follow camera back, aimed at anchors 2 to 5 in turn.
		for (int i = 2; i < 6; i++)
		{
			cams.CamBtnClick();
			Assert.True(Scenes.follow.gameObject.activeSelf && !Campos.GetChild(1).gameObject.activeSelf);
			Assert.Same(Campos.GetChild(i), Scenes.follow.target);
		}
		cams.CamBtnClick();
		// The sixth click wraps around to anchor 0.
		Assert.Same(Campos.GetChild(0), Scenes.follow.target);

		GameObject button = Play.Button();
		cams.cambtnpressed(button);
		Assert.Equal(0.8f, button.transform.localScale.x);
		cams.cambtnUnpressed(button);
		Control.CameraSwitchPressed(button);
		Assert.Equal(0.8f, button.transform.localScale.x);

		// RotateCam aims at anchor 4 and turns it; after one second its yaw lies between 34 and 37
		// degrees, and the camera has moved sideways.
		cams.RotateCam(Scenes.bus.gameObject);
		Assert.Same(Campos.GetChild(4), Scenes.follow.target);
		Vector3 before = Scenes.follow.transform.position;
		Scenes.Frames(1f);
		Assert.InRange(Campos.GetChild(4).eulerAngles.y, 34f, 37f);
		Assert.NotEqual(before.x, Scenes.follow.transform.position.x, 1);

		cams.CamPosForPassengers(Scenes.water);
		Assert.Same(Scenes.water.transform, Scenes.follow.target);
	}

	[Fact]
	public void Pause_stops_time_and_sounds_and_resume_undoes_it()
	{
		Play.Level();
		GameObject button = Play.Button();
		AudioSource engine = Scenes.bus.GetComponent<AudioSource>();
		Control.PauseButtonClicked(button);
		// Pausing zeroes both time scale and listener volume and pauses the engine source, not
		// just the dialog.
		Assert.True(Time.timeScale == 0f && AudioListener.volume == 0f && engine.isPaused && Control.pauseDialoge.activeSelf);
		// lastRequest records the most recent ad request; pausing asks for an interstitial.
		Assert.Equal("interstitial", AdsManager.instance.lastRequest);
		Control.ResumeButtonClicked(button);
		Assert.True(Time.timeScale == 1f && AudioListener.volume == 1f && engine.isPlaying && !Control.pauseDialoge.activeSelf);
	}

	[Fact]
	public void Restart_menu_next_and_restart_after_completing_load_the_right_level()
	{
		// Restart is expected to reload level 4, that is level child 3, with time and volume back
		// to 1.
		Play.Level(levelno: 4);
		Control.PauseButtonClicked(Play.Button());
		Control.RestartButtonClicked(Play.Button());
		Scenes.Frames(0.02f);
		Assert.True(Time.timeScale == 1f && AudioListener.volume == 1f && Scenes.levelManager.transform.GetChild(3).gameObject.activeSelf);
		// Time is frozen first to show that going to the main menu restores the time scale.
		Time.timeScale = 0f;
		Control.MainMenuClicked(Play.Button());
		Assert.Equal((0, 1f), (SceneManager.GetActiveScene().buildIndex, Time.timeScale));

		Play.Level(levelno: 4);
		Scenes.complete.LevelComplete();
		// Completing level 4 advanced the stored level, so Next is expected to show level child 4.
		Control.NextLevelButtonClicked(Play.Button());
		Scenes.Frames(0.02f);
		Assert.True(Time.timeScale == 1f && Scenes.levelManager.transform.GetChild(4).gameObject.activeSelf);
		Scenes.complete.LevelComplete();
		// Restarting from the complete dialog is expected to leave levelno at 5 and show level
		// child 4.
		Control.LevelCompleteRestart(Play.Button());
		Scenes.Frames(0.02f);
		Assert.True(PlayerPrefs.GetInt("levelno") == 5 && Scenes.levelManager.transform.GetChild(4).gameObject.activeSelf);

		// Completing level 10 wraps levelno to 1 (see StopTests), yet a restart from the complete
		// dialog is expected to reload level 10 with levelno left at 10.
		Play.Level(levelno: 10);
		Scenes.complete.LevelComplete();
		Control.LevelCompleteRestart(Play.Button());
		Scenes.Frames(0.02f);
		Assert.True(PlayerPrefs.GetInt("levelno") == 10 && Scenes.levelManager.transform.GetChild(9).gameObject.activeSelf);
	}

	[Fact]
	public void Horn_sounds_while_held_and_radio_steps_through_the_stations_then_off()
	{
		Play.Level();
		SoundManager s = Scenes.sound;
		GameObject button = Play.Button();
		Control.HornBtnClick(button);
		Assert.True(s.horn.isPlaying);
		Control.HornBtnOff(button);
		Assert.False(s.horn.isPlaying);
		// The first radio press plays station 0 along with the button click effect, the next plays
		// station 1, and the third stops the radio.
		Control.radiobtn();
		Assert.True(s.radio.isPlaying && s.radio.clip == s.radioStations[0] && s.effects.clip == s.buttonClick);
		Control.radiobtn();
		Assert.True(s.radio.isPlaying && s.radio.clip == s.radioStations[1]);
		Control.radiobtn();
		Assert.False(s.radio.isPlaying);
	}

	[Fact]
	public void Signals_blink_their_lamp_and_each_press_alternates()
	{
		Play.Level();
		Transform signals = Scenes.bus.transform.FindChild("carsignals");
		GameObject button = Play.Button();
		// The left signal lights lamp child 1, shows its active button and plays the blink clip.
		Control.leftSignal(button);
		Assert.True(signals.gameObject.activeSelf && signals.GetChild(1).gameObject.activeSelf && Control.leftSignalActiveBtn.activeSelf);
		Assert.Same(Scenes.sound.signalBlink, Scenes.sound.effects.clip);
		// The lamp is off by 0.4 s and lit again by 0.9 s, so it blinks rather than staying lit.
		Scenes.Frames(0.4f);
		Assert.False(signals.GetChild(1).gameObject.activeSelf);
		Scenes.Frames(0.5f);
		Assert.True(signals.GetChild(1).gameObject.activeSelf);
		// A second press of the same signal turns the lamp and its button off.
		Control.leftSignal(button);
		Scenes.Frames(1f);
		Assert.False(signals.GetChild(1).gameObject.activeSelf || Control.leftSignalActiveBtn.activeSelf);

		Control.rightSignal(button);
		Assert.True(signals.GetChild(0).gameObject.activeSelf && Control.rightSignalActiveBtn.activeSelf);
		// The first parking press is expected to clear the running right signal; the second lights
		// both lamps.
		Control.ParkingSignal(button);
		Assert.False(signals.GetChild(0).gameObject.activeSelf || Control.rightSignalActiveBtn.activeSelf);
		Control.ParkingSignal(button);
		Assert.True(signals.gameObject.activeSelf && signals.GetChild(0).gameObject.activeSelf && signals.GetChild(1).gameObject.activeSelf && Control.parkingSignalActiveBtn.activeSelf);
	}
}
