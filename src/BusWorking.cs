/*
 * Runs the bus's side of each stop, and handles hazards, from physics trigger callbacks. Facing
 * along a direction trigger and touching four corner triggers fills a parking bar. When the bar is
 * full, the stop is counted, the bus freezes, the door camera is set and a random group of
 * passengers is activated. Passengers who board are counted until all are seated, then the doors
 * close and driving resumes. Leaving any corner cancels the fill. The same callbacks handle fuel
 * pumps, pausing traffic, and failure on hitting a passenger or entering water.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BusWorking : MonoBehaviour
{
	public CameraController camcontrol;
	public GameObject doors;
	public GameObject passengers;
	/// <summary>
	/// Each flag marks that one corner trigger is touched, and all four must be true together for
	/// CheckComplete to start the bar.
	/// </summary>
	private bool park1;
	private bool park2;
	private bool park3;
	private bool park4;
	private int parkcount;
	private float traficspeed;
	private GameObject parkingobj;
	private GameObject stationPassengers;
	public GameObject parkingbar;
	private bool parkingcomplete;
	/// <summary>
	/// Set by the first completed parking and never cleared in this class. Once any stop is parked,
	/// boarding depends only on passengerLoaded.
	/// </summary>
	private bool parkingCompletedCheck;
	public GameObject vehicleControls;
	public GameObject busdoorbtn;
	public int passengersTotalCount;
	public int inBusPassengersTotalCount;
	/// <summary>
	/// These counts are static, so every BusWorking shares them. The sitting count is zeroed here
	/// and in checkpassengerSitting.
	/// </summary>
	public static int passengerSittingCount = 0;
	public static int passengerStandingCount;
	private int rand;
	private int taskTotal;
	public GameCompleteScript gamecond;
	private bool checkDirection;
	public GameObject TurnArround;
	public GameControl controller;
	public GameObject fuelBars;
	public TimeerScript time;
	public GameObject SpeedUppassengers;
	public GameObject MiniMap;
	public SoundManager sound;
	public Text levelFailReason;
	/// <summary>
	/// checkPassengers keeps to one repeating sitting check per stop. passengerLoaded blocks
	/// boarding after the group is seated until CheckParkingCompletion clears it.
	/// </summary>
	private bool checkPassengers;
	private bool passengerLoaded;
	
	private void Start()
	{
		passengersTotalCount = 0;
		passengerSittingCount = 0;
		passengers = transform.FindChild("passengers").gameObject;
	}
	
	private void OnEnable()
	{
		// checkpassengerSitting raises this static event with false to close the doors.
		// Unsubscribing in OnDisable stops it calling a disabled bus.
		GameControl.BusDoorEvent += OpenDoor;
	}
	
	private void OnDisable()
	{
		GameControl.BusDoorEvent -= OpenDoor;
	}
	
	private void OpenDoor(bool open)
	{
		if (open)
		{
			for (int i = 0; i < doors.transform.childCount; i++)
			{
				doors.transform.GetChild(i).GetComponent<Animator>().SetBool("doorclose", false);
				doors.transform.GetChild(i).GetComponent<Animator>().SetBool("dooropen", true);
			}
		}
		else
		{
			sound.BusDoorOpenSound(false);
			for (int j = 0; j < doors.transform.childCount; j++)
			{
				doors.transform.GetChild(j).GetComponent<Animator>().SetBool("dooropen", false);
				doors.transform.GetChild(j).GetComponent<Animator>().SetBool("doorclose", true);
			}
		}
	}
	
	private void GameComplete()
	{
		gamecond.LevelComplete();
	}
	
	/// <summary>
	/// Adds 0.05 per frame, since a zero-second wait still yields a frame, until the bar reaches
	/// 0.9, about 18 steps from 0. The first yield comes before parkingobj is used, so the
	/// OnTriggerStay call that started the bar assigns it first.
	/// </summary>
	private IEnumerator ParkingBarFillUp()
	{
		Debug.Log("ParkingBarFillUp");
		parkingbar.SetActive(true);
		while (true)
		{
			yield return new WaitForSeconds(0f);
			if (parkingbar.GetComponent<Image>().fillAmount >= 0.9f)
			{
				break;
			}
			parkingbar.GetComponent<Image>().fillAmount += 0.05f;
		}
		CheckParkingCompletion();
	}
	
	private void CheckParkingCompletion()
	{
		// Example: with TotalsParking at 3, the third parked stop sets LevelOver and schedules
		// LevelComplete in 10 seconds. Earlier stops instead load that station's passengers for
		// selectPassengers.
		taskTotal++;
		Debug.Log("loacal task : " + taskTotal);
		Debug.Log("total task : " + LevelManager.TotalsParking);
		if (LevelManager.TotalsParking == taskTotal)
		{
			Constants.LevelOver = true;
			Invoke("GameComplete", 10f);
		}
		else
		{
			stationPassengers = parkingobj.transform.FindChild("passengers").gameObject;
		}
		park1 = false;
		park2 = false;
		park3 = false;
		park4 = false;
		parkingobj.tag = "Untagged";
		parkingobj.transform.GetChild(0).gameObject.SetActive(value: false);
		parkingobj.transform.GetChild(1).gameObject.SetActive(value: false);
		parkingobj.transform.GetChild(0).GetComponent<bl_MiniMapItem>().DestroyItem(true);
		parkingobj.transform.parent.transform.GetChild(1).gameObject.SetActive(value: true);
		parkingbar.GetComponent<Image>().fillAmount = 0f;
		parkingbar.SetActive(value: false);
		parkingcomplete = false;
		passengerLoaded = false;
		vehicleControls.SetActive(value: false);
		camcontrol.SetDoorCam();
		selectPassengers();
		// The bus stays frozen with inputs reset while passengers board. BackToControls, invoked
		// after seating, undoes both.
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		controller.ResetInputs();
		Invoke("miniMapDelay_Off", 1.5f);
	}
	
	private void miniMapDelay_Off()
	{
		MiniMap.SetActive(value: false);
	}
	
	private void BackToControls()
	{
		vehicleControls.SetActive(value: true);
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		controller.BreakButtonPressed();
		controller.BreakButtonReleased();
		camcontrol.ResetCamPosition();
		MiniMap.SetActive(value: true);
		SpeedUppassengers.SetActive(value: false);
		Time.timeScale = 1f;
	}
	
	private void selectPassengers()
	{
		Debug.Log("vehicle no : " + VehicleManager.vNo);
		if (passengers.transform.childCount > 0)
		{
			Debug.Log("passenger count : " + passengers.transform.childCount);
			// Integer Random.Range excludes the maximum, so with 8 children it activates the first
			// 3 to 7. Passengers already in the bus come first; otherwise the station group at
			// VehicleManager.vNo is used.
			rand = Random.Range(3, passengers.transform.childCount);
			for (int i = 0; i < rand; i++)
			{
				passengers.transform.GetChild(i).GetComponent<PassengerController>().ActiveNow = true;
			}
			busdoorbtn.SetActive(value: true);
		}
		else
		{
			Debug.Log("station passenger : " + stationPassengers.transform.GetChild(VehicleManager.vNo).childCount);
			rand = Random.Range(3, stationPassengers.transform.GetChild(VehicleManager.vNo).childCount);
			for (int j = 0; j < rand; j++)
			{
				stationPassengers.transform.GetChild(VehicleManager.vNo).transform.GetChild(j).GetComponent<PassengerController>().ActiveNow = true;
			}
			busdoorbtn.SetActive(value: true);
		}
	}
	
	private void SetFuelBar()
	{
		time.ResetTime();
	}
	
	private void checkpassengerSitting()
	{
		// Runs once a second from the first boarding; the second check keeps an empty bus from
		// passing as 0 == 0. passengerLoaded then blocks later triggers from boarding anyone else
		// until the next stop is parked.
		if (passengersTotalCount == passengerSittingCount && passengersTotalCount > 0)
		{
			passengersTotalCount = 0;
			passengerSittingCount = 0;
			Invoke("BackToControls", 4f);
			checkPassengers = false;
			passengerLoaded = true;
			GameControl.BusDoorEvent(false);
			CancelInvoke("checkpassengerSitting");
		}
	}
	
	/// <summary>
	/// The coroutine runs on this component, so it can reactivate the pump trigger even though that
	/// object was deactivated on entry.
	/// </summary>
	private IEnumerator ResetPumpParking(GameObject pump)
	{
		yield return new WaitForSeconds(10f);
		pump.SetActive(value: true);
		pump.transform.GetChild(0).GetComponent<bl_MiniMapItem>().ShowItem();
	}
	
	private void LevelFailDelay()
	{
		gamecond.LevelFail();
	}
	
	private void OnCollisionEnter(Collision coll)
	{
		Debug.Log("colllider with");
		if (GetComponent<Rigidbody>().velocity.magnitude > 2f)
		{
			Debug.Log("colllider with after");
			sound.BusHitSound();
		}
	}
	
	private void OnTriggerEnter(Collider coll)
	{
		if (coll.gameObject.tag == "passenger" && parkingCompletedCheck && !passengerLoaded)
		{
			coll.gameObject.GetComponent<PassengerController>().isInBus = true;
			coll.gameObject.transform.parent = passengers.transform;
			coll.gameObject.tag = "inbuspassenger";
			passengersTotalCount++;
			if (!checkPassengers)
			{
				checkPassengers = true;
				InvokeRepeating("checkpassengerSitting", 1f, 1f);
			}
		}
		// A passenger who boarded was just retagged, so this catches only passengers struck above
		// 3 units per second. Untagging stops the same passenger failing the level twice.
		if (coll.gameObject.tag == "passenger" && GetComponent<Rigidbody>().velocity.magnitude > 3f)
		{
			coll.gameObject.tag = "Untagged";
			levelFailReason.text = "You hit the passengers";
			sound.BusHitSound();
			Invoke("LevelFailDelay", 0.4f);
		}
		if (coll.gameObject.tag == "pumpparking")
		{
			VehicleManager.vehicleManager.StopVehicle(true);
			coll.gameObject.SetActive(value: false);
			StartCoroutine(ResetPumpParking(coll.gameObject));
			coll.gameObject.transform.GetChild(0).GetComponent<bl_MiniMapItem>().HideItem();
			fuelBars.GetComponent<Animator>().SetBool("open", value: true);
			Invoke("SetFuelBar", fuelBars.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
		}
		Debug.Log("Trigger enter in :" + coll.gameObject.tag);
		if (coll.gameObject.tag == "trafic")
		{
			// Only one speed is stored, so each traffic vehicle that leaves gets the speed of the
			// one that entered last.
			traficspeed = coll.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().speed;
			coll.gameObject.GetComponent<SWS.navMove>().ChangeSpeed(0f);
		}
		if (coll.gameObject.tag == "water")
		{
			levelFailReason.text = string.Empty;
			gamecond.LevelFail();
		}
	}
	
	private void OnTriggerStay(Collider coll)
	{
		if (coll.gameObject.tag == "checkdirection")
		{
			// A positive dot product means the bus faces within 90 degrees of the trigger's
			// forward. Otherwise the turn-around prompt shows and the corner checks below are
			// skipped.
			if (Vector3.Dot(transform.forward, coll.gameObject.transform.forward) > 0f)
			{
				checkDirection = true;
			}
			else
			{
				TurnArround.SetActive(value: true);
			}
		}
		if (!checkDirection)
		{
			return;
		}
		if (coll.gameObject.tag == "park1" && !park1)
		{
			park1 = true;
			CheckComplete();
			// The trigger's grandparent is the stop root that CheckParkingCompletion retires.
			parkingobj = coll.gameObject.transform.parent.gameObject.transform.parent.gameObject;
		}
		if (coll.gameObject.tag == "park2" && !park2)
		{
			park2 = true;
			CheckComplete();
			parkingobj = coll.gameObject.transform.parent.gameObject.transform.parent.gameObject;
		}
		if (coll.gameObject.tag == "park3" && !park3)
		{
			park3 = true;
			CheckComplete();
			parkingobj = coll.gameObject.transform.parent.gameObject.transform.parent.gameObject;
		}
		if (coll.gameObject.tag == "park4" && !park4)
		{
			park4 = true;
			CheckComplete();
			parkingobj = coll.gameObject.transform.parent.gameObject.transform.parent.gameObject;
		}
	}
	
	private void CheckComplete()
	{
		if (park1 && park2 && park3 && park4 && !parkingcomplete)
		{
			// The flags are cleared, but parkingcomplete stays set, so later OnTriggerStay calls
			// cannot restart the bar until a corner is left.
			parkingCompletedCheck = true;
			parkingcomplete = true;
			park1 = false;
			park2 = false;
			park3 = false;
			park4 = false;
			Debug.Log("completeeeee");
			StartCoroutine("ParkingBarFillUp");
			parkcount = 0;
		}
	}
	
	private void OnTriggerExit(Collider coll)
	{
		if (coll.gameObject.tag == "trafic")
		{
			coll.gameObject.GetComponent<SWS.navMove>().ChangeSpeed(traficspeed);
		}
		if (coll.gameObject.tag == "checkdirection")
		{
			TurnArround.SetActive(value: false);
			checkDirection = false;
		}
		// Leaving any corner stops the fill by coroutine name and empties the bar, so all four
		// corners must be touched again.
		if (coll.gameObject.tag == "park1")
		{
			parkingcomplete = false;
			park1 = false;
			StopCoroutine("ParkingBarFillUp");
			parkingbar.SetActive(value: false);
			parkingbar.GetComponent<Image>().fillAmount = 0f;
		}
		if (coll.gameObject.tag == "park2")
		{
			parkingcomplete = false;
			park2 = false;
			StopCoroutine("ParkingBarFillUp");
			parkingbar.SetActive(value: false);
			parkingbar.GetComponent<Image>().fillAmount = 0f;
		}
		if (coll.gameObject.tag == "park3")
		{
			parkingcomplete = false;
			park3 = false;
			StopCoroutine("ParkingBarFillUp");
			parkingbar.SetActive(value: false);
			parkingbar.GetComponent<Image>().fillAmount = 0f;
		}
		if (coll.gameObject.tag == "park4")
		{
			parkingcomplete = false;
			park4 = false;
			StopCoroutine("ParkingBarFillUp");
			parkingbar.SetActive(value: false);
			parkingbar.GetComponent<Image>().fillAmount = 0f;
		}
	}
}
