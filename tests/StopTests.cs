/*
 * Plays the bus-stop cycle by sending trigger and collision messages and stepping frames. It
 * covers parking in a bay, boarding and dropping off passengers, and the level-complete payout and
 * unlocks. It also covers the fail causes, the fuel timer with its video and pump refills,
 * stopping traffic, and rate-us. Park and Board carry the bus into each stop, and Board itself
 * lets time pass. Several timings here count from the start of boarding.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class StopTests
{
	static GameControl Control => Scenes.control;
	static GameCompleteScript Complete => Scenes.complete;
	static Transform Campos => Scenes.bus.transform.FindChild("campos");
	/// <summary>
	/// Door state is read from the first door's animator bool.
	/// </summary>
	static bool DoorsOpen => Scenes.bus.doors.transform.GetChild(0).GetComponent<Animator>().GetBool("dooropen");

	/// <summary>
	/// Sends the message to the bay's direction check, then to the first count corner triggers; a
	/// count of 0 touches only the direction check.
	/// </summary>
	static void Corners(GameObject bay, string message, int count)
	{
		Scenes.Contact(message, bay.transform.FindChild("checkdirection").gameObject);
		for (int i = 0; i < count; i++) Scenes.Contact(message, bay.transform.FindChild("parks").GetChild(i).gameObject);
	}

	[Fact]
	public void Parking_needs_the_right_way_and_all_four_corners_until_the_bar_is_full()
	{
		Play.Level();
		GameObject bay = Scenes.NextBay();
		// Facing backwards with all four corners touched brings up the turn-around hint and no
		// parking bar.
		Scenes.bus.transform.eulerAngles = new Vector3(0f, 180f, 0f);
		Corners(bay, "OnTriggerStay", 4);
		Scenes.Frames(1f);
		Assert.True(Scenes.bus.TurnArround.activeSelf && !Scenes.bus.parkingbar.activeSelf);
		Corners(bay, "OnTriggerExit", 0);
		Assert.False(Scenes.bus.TurnArround.activeSelf);

		Scenes.bus.transform.eulerAngles = Vector3.zero;
		// Three corners for a full second are not enough to start parking.
		Corners(bay, "OnTriggerStay", 3);
		Scenes.Frames(1f);
		Assert.False(Scenes.bus.parkingbar.activeSelf);
		Corners(bay, "OnTriggerStay", 4);
		Scenes.Frames(0.1f);
		Assert.True(Scenes.bus.parkingbar.activeSelf && Scenes.bus.parkingbar.GetComponent<UnityEngine.UI.Image>().fillAmount > 0f);
		// Leaving one corner hides the bar and resets it to 0, and no door button appears.
		Scenes.Contact("OnTriggerExit", bay.transform.FindChild("parks").GetChild(1).gameObject);
		Scenes.Frames(1f);
		Assert.True(!Scenes.bus.parkingbar.activeSelf && Scenes.bus.parkingbar.GetComponent<UnityEngine.UI.Image>().fillAmount == 0f && !Control.busdoorbtn.activeSelf);

		Scenes.Park(bay);
		// Parking hides the bay's first two children, removes its minimap item and activates the
		// next bay in the parent.
		Assert.False(bay.transform.GetChild(0).gameObject.activeSelf || bay.transform.GetChild(1).gameObject.activeSelf);
		Assert.True(bay.transform.GetChild(0).GetComponent<bl_MiniMapItem>().removed);
		Assert.True(bay.transform.parent.GetChild(1).gameObject.activeSelf);
		Assert.True(!Control.vehicleUiControls.activeSelf && Control.busdoorbtn.activeSelf);
		// The bus is frozen in place and watched from anchor 5 while passengers board.
		Assert.Equal(RigidbodyConstraints.FreezeAll, Scenes.bus.GetComponent<Rigidbody>().constraints);
		Assert.Same(Campos.GetChild(5), Scenes.follow.target);
		Transform group = bay.transform.FindChild("passengers").GetChild(0);
		// Three of the four passengers in the first group are active.
		Assert.Equal(3, Enumerable.Range(0, 4).Count(i => group.GetChild(i).GetComponent<PassengerController>().ActiveNow));
		Assert.True(Scenes.bus.MiniMap.activeSelf);
		// The minimap stays up for a moment after parking and is gone after one second.
		Scenes.Frames(1f);
		Assert.False(Scenes.bus.MiniMap.activeSelf);
	}

	[Fact]
	public void Chosen_passengers_board_sit_and_the_bus_is_free_again()
	{
		Play.Level();
		GameObject bay = Scenes.NextBay();
		Scenes.Park(bay);
		Scenes.Board(bay, 2.8f);
		Assert.True(DoorsOpen && Control.SpeedUppassengers.activeSelf && !Control.busdoorbtn.activeSelf);
		// After 2.8 s of boarding, three passengers are counted and parented under the bus.
		Assert.Equal((3, 3), (Scenes.bus.passengersTotalCount, Scenes.bus.passengers.transform.childCount));
		// FastForward sets the time scale to its argument, so the next frames run at double speed.
		Control.FastForward(2f);
		Assert.Equal(2f, Time.timeScale);
		Scenes.Frames(2f);
		Assert.False(DoorsOpen);
		Scenes.Frames(3f);
		Assert.True(Control.vehicleUiControls.activeSelf && Scenes.bus.MiniMap.activeSelf && !Control.SpeedUppassengers.activeSelf);
		// When boarding ends the bus is unfrozen, time returns to 1 and the camera goes back to
		// anchor 0.
		Assert.Equal((RigidbodyConstraints.None, 1f), (Scenes.bus.GetComponent<Rigidbody>().constraints, Time.timeScale));
		Assert.Same(Campos.GetChild(0), Scenes.follow.target);
	}

	[Fact]
	public void Last_stop_lets_the_chosen_passengers_off_and_completes_ten_seconds_later()
	{
		Play.Level();
		Play.FirstStop();
		GameObject bay = Scenes.NextBay();
		// The first rider is kept so it can be followed after it leaves the bus.
		Transform rider = Scenes.bus.passengers.transform.GetChild(0);
		Scenes.Park(bay);
		Scenes.Board(bay, 3f);
		Assert.Equal(0, Scenes.bus.passengers.transform.childCount);
		Assert.True(Vector3.Distance(rider.position, Scenes.bus.transform.position) > 3f);
		// Board already used three of the ten seconds, so 5 more (8 total) is too soon and 2 more
		// (10) shows the dialog.
		Scenes.Frames(5f);
		Assert.False(Complete.LevelCompDialog.activeSelf);
		Scenes.Frames(2f);
		Assert.True(Complete.LevelCompDialog.activeSelf);
	}

	[Fact]
	public void Level_complete_pays_advances_unlocks_and_stops_the_game()
	{
		Play.Level();
		PlayerPrefs.SetInt("cash", 1000);
		Play.FirstStop();
		Scenes.Park(Scenes.NextBay());
		Scenes.Frames(11f);
		Assert.True(Complete.LevelCompDialog.activeSelf && !Complete.RateUsDialoge.activeSelf);
		// 1000 stored plus the 11000 reward gives 12000; level 2 is stored as current and
		// unlocked.
		Assert.Equal((12000, "12000", 2, 1), (PlayerPrefs.GetInt("cash"), Complete.TotalCash.text, PlayerPrefs.GetInt("levelno"), PlayerPrefs.GetInt("unlocklevelno2")));
		// Completion pauses music and the engine and freezes time, and then asks for a video ad.
		Assert.True(Scenes.sound.music.isPaused && Scenes.bus.GetComponent<AudioSource>().isPaused && Time.timeScale == 0f);
		Assert.Equal("video", AdsManager.instance.lastRequest);
	}

	[Fact]
	public void Endings_count_once_level_ten_wraps_and_rate_us_comes_every_second_time_until_liked()
	{
		Play.Level(levelno: 10);
		Complete.LevelComplete();
		// Completing level 10 wraps to 1 without creating an unlock key for 11, and rate-us does
		// not show the first time.
		Assert.True(PlayerPrefs.GetInt("levelno") == 1 && !PlayerPrefs.HasKey("unlocklevelno11") && !Complete.RateUsDialoge.activeSelf);
		// Fail and time-up after a completion do nothing, so each load ends only once.
		Complete.LevelFail();
		Complete.TimeUp();
		Assert.False(Complete.LevelFailDialog.activeSelf);
		Assert.Equal(11000, PlayerPrefs.GetInt("cash"));

		Scenes.Load(2);
		// A second completion in the same load pays nothing (11000 plus 11000 across the two loads
		// is 22000), but the second finished level brings up rate-us.
		Complete.LevelComplete();
		Complete.LevelComplete();
		Assert.True(Complete.RateUsDialoge.activeSelf);
		Assert.Equal(22000, PlayerPrefs.GetInt("cash"));
		Control.RateUs_IlikeIt();
		for (int i = 0; i < 2; i++)
		{
			Scenes.Load(2);
			Complete.LevelComplete();
			Assert.False(Complete.RateUsDialoge.activeSelf);
		}
	}

	[Fact]
	public void Hitting_a_passenger_fast_or_water_fails_the_level_once()
	{
		Play.Level();
		GameObject passenger = Scenes.NextBay().transform.FindChild("passengers").GetChild(0).GetChild(0).gameObject;
		// A hit at speed 2 is not a fail, but at 4 it fails with the passengers reason.
		Scenes.bus.GetComponent<Rigidbody>().velocity = new Vector3(2f, 0f, 0f);
		Scenes.Contact("OnTriggerEnter", passenger);
		Scenes.Frames(0.5f);
		Assert.False(Complete.LevelFailDialog.activeSelf);
		Scenes.bus.GetComponent<Rigidbody>().velocity = new Vector3(4f, 0f, 0f);
		Scenes.Contact("OnTriggerEnter", passenger);
		Scenes.Frames(0.5f);
		Assert.True(Complete.LevelFailDialog.activeSelf && Time.timeScale == 0f);
		Assert.Equal("You hit the passengers", Scenes.bus.levelFailReason.text);

		Play.Level();
		// Water fails at once, and a later completion is ignored.
		Scenes.Contact("OnTriggerEnter", Scenes.water);
		Assert.True(Complete.LevelFailDialog.activeSelf && Time.timeScale == 0f);
		Complete.LevelComplete();
		Assert.False(Complete.LevelCompDialog.activeSelf);
	}

	/// <summary>A level whose tank lasts 10 s, warning at 4 s left, with buttons chosen.</summary>
	static void SmallTank()
	{
		// The tank is resized before the control choice so the timer starts with the small values.
		Play.Level(choose: false);
		Scenes.timer.fullTank = 10f;
		Scenes.timer.lowFuel = 4f;
		Control.objectiveok();
		Control.ButtonControl();
	}

	[Fact]
	public void Fuel_runs_down_warns_once_a_tank_and_running_out_is_time_up()
	{
		SmallTank();
		Scenes.Frames(3f);
		// 3 s of a 10 s tank leaves about 0.7.
		Assert.InRange(Play.Fuel, 0.65f, 0.75f);
		// At 6.2 s only 3.8 s remain, under the 4 s warning, so the dialog pauses time and closes
		// the fuel bar.
		Scenes.Frames(3.2f);
		Assert.True(Control.fuelDialoge.activeSelf && Time.timeScale == 0f && Control.fuelbar.GetComponent<Animator>().GetBool("close"));
		Control.FuelDialogeNo();
		Assert.True(!Control.fuelDialoge.activeSelf && Time.timeScale == 1f);
		// The remaining 3.8 s run out within 4.5 s, which counts as time up; the warning does not
		// show again.
		Scenes.Frames(4.5f);
		Assert.True(!Control.fuelDialoge.activeSelf && Complete.LevelFailDialog.activeSelf && Time.timeScale == 0f);
	}

	[Fact]
	public void Fuel_refills_by_video_when_one_is_ready_and_at_a_pump()
	{
		SmallTank();
		Scenes.Frames(6.2f);
		Advertisement.ready = false;
		// Without an ad, a warning shows and the tank, below half, stays as it is.
		Control.FuelWatchVideo();
		Assert.True(Control.fuelDialogeWarningText.activeSelf && Time.timeScale == 1f && Play.Fuel < 0.5f);
		Advertisement.ready = true;
		Control.FuelWatchVideo();
		Assert.True(!Control.fuelDialoge.activeSelf && Play.Fuel == 1f && Control.fuelbar.GetComponent<Animator>().GetBool("open"));

		// A bigger tank keeps the level from timing out while the pump is tested.
		Scenes.timer.fullTank = 100f;
		Scenes.Frames(3f);
		Scenes.bus.GetComponent<Rigidbody>().velocity = new Vector3(5f, 0f, 0f);
		// Driving into the pump stops the bus, hides the pump and its minimap item, and refills
		// within 1.1 s.
		Scenes.Contact("OnTriggerEnter", Scenes.pump);
		Assert.Equal(0f, Scenes.bus.GetComponent<Rigidbody>().velocity.magnitude);
		Assert.False(Scenes.pump.activeSelf || Scenes.pump.transform.GetChild(0).GetComponent<bl_MiniMapItem>().shown);
		Scenes.Frames(1.1f);
		Assert.True(Play.Fuel > 0.99f);
		Scenes.Frames(9f);
		// About ten seconds later the pump and its minimap item come back.
		Assert.True(Scenes.pump.activeSelf && Scenes.pump.transform.GetChild(0).GetComponent<bl_MiniMapItem>().shown);
	}

	[Fact]
	public void Traffic_stops_while_touching_the_bus_and_a_fast_hit_sounds()
	{
		Play.Level();
		Scenes.Contact("OnTriggerEnter", Scenes.trafic);
		// Traffic stops while touching the bus and resumes at speed 5 after contact ends.
		Assert.Equal(0f, Scenes.trafic.GetComponent<UnityEngine.AI.NavMeshAgent>().speed);
		Scenes.Contact("OnTriggerExit", Scenes.trafic);
		Assert.Equal(5f, Scenes.trafic.GetComponent<UnityEngine.AI.NavMeshAgent>().speed);
		// A collision at speed 1 plays no hit sound; at 3 it does.
		Scenes.bus.GetComponent<Rigidbody>().velocity = new Vector3(1f, 0f, 0f);
		Scenes.bus.gameObject.SendMessage("OnCollisionEnter", new Collision());
		Assert.NotSame(Scenes.sound.busHit, Scenes.sound.effects.clip);
		Scenes.bus.GetComponent<Rigidbody>().velocity = new Vector3(3f, 0f, 0f);
		Scenes.bus.gameObject.SendMessage("OnCollisionEnter", new Collision());
		Assert.Same(Scenes.sound.busHit, Scenes.sound.effects.clip);
	}

	[Fact]
	public void Rate_us_opens_the_store_page_or_waits()
	{
		Play.Level();
		Control.rateUsDialoge.SetActive(true);
		Control.RateUs_NotNow();
		Assert.False(Control.rateUsDialoge.activeSelf);
		Application.openedUrl = null;
		Control.feedBack(Play.Button());
		Assert.Equal(AdsManager.instance.storeUrl, Application.openedUrl);
		Application.openedUrl = null;
		Control.rateUsDialoge.SetActive(true);
		Control.RateUs_IlikeIt();
		Assert.True(!Control.rateUsDialoge.activeSelf && Application.openedUrl == AdsManager.instance.storeUrl && PlayerPrefs.GetInt("rateuscounter") == -1);
	}
}
