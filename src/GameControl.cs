/*
 * Runs the in-level HUD for the player's vehicle. setDefaultControls must receive the vehicle
 * before any input handler runs, since the buttons write straight into its VehicleStandardInput
 * and the signal methods use its carsignals child. One of three steering schemes is picked on the
 * control dialog: tilt and the on-screen wheel are polled each frame, while the arrow buttons set
 * steerInput on press and release. Pause, restart and result-screen buttons work through
 * Time.timeScale and AudioListener.volume. Turn signals blink through self-restarting coroutines,
 * and the fuel and rate-us dialogs go through AdsManager and the timer script.
 */
using EVP;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class GameControl : MonoBehaviour
{


    //Driving wheel controls: 
    private VehicleStandardInput vehiclecontrols;
    //JoyStick controls:
    public GameObject originalBreak, fakeBreak;
    public GameObject gearDrive,
       gearReverse,
       gearDriveActive,
       gearReverseActive;
    public GameObject HandBreak;
    //Utility
    public GameObject speedoNeedle;
    public GameObject controldialoge;
    public GameObject steercontrols;
    public GameObject steerWheelUI;
    int gearNo;
    public SoundManager sound;
    public GameObject backlights, carsignals;
    public GameObject pauseDialoge, ObjectiveDialoge;
    public GameObject leftSignalActiveBtn, rightSignalActiveBtn, parkingSignalActiveBtn;

    //Bus Events
    public static System.Action<bool> door;
    /// <summary>
    /// Both events are raised by BusDoor: door receives the new open state, and BusDoorEvent always
    /// receives true.
    /// </summary>
    public static System.Action<bool> BusDoorEvent;

    //Bus Controls:
    bool isactive = false;

    /// <summary>
    /// Static handle to the live instance, assigned in OnEnable, so other scripts can reach it
    /// without a reference.
    /// </summary>
    public static GameControl gameController;
    public GameObject vehicleUiControls;
    public GameObject fuelDialoge;
    public GameObject fuelDialogeWarningText;
    public TimeerScript timersScript;
    public GameObject fuelbar;
    /// <summary>
    /// While true, choosing a control scheme does not restart the level timer.
    /// </summary>
    bool isGamePause;
    public GameObject SpeedUppassengers;
    public Light directionalLight;
    public GameObject rateUsDialoge;
   public GameObject busdoorbtn;

    bool doorOpen;
    void Start()
    {
        // Transmission 1 shows the handbrake button and hides the gear selector; any other value,
        // such as the 2 the settings screen writes for manual, shows the gears.
        if (PlayerPrefs.GetInt("transmission") == 1)
        {
            HandBreak.SetActive(true);
            gearDrive.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            HandBreak.SetActive(false);
            gearDrive.transform.parent.gameObject.SetActive(true);

        }
        AdsManager.instance.HideBanner();

    }



    void OnEnable()
    {
        gameController = this;
    }

    void OnDisable()
    {
        Destroy(gameController);
    }

    /// <summary>
    /// Tilt steers by the device's tilt times tiltsens; the wheel steers by its turn, half a
    /// circle either way giving full lock. The buttons set steerInput themselves.
    /// </summary>
    void Update()
    {
        // For example, x acceleration 0.4 with tiltsens 2 gives 0.8, and 0.7 gives 1.4, which is
        // clamped to 1. For the wheel, a z angle of 90 gives DeltaAngle 90 and steerInput -0.5,
        // and 270 gives -90 and 0.5.
        if (Constants.tiltcontrol)
            vehiclecontrols.steerInput = Mathf.Clamp(Input.acceleration.x * PlayerPrefs.GetFloat("tiltsens"), -1f, 1f);
        else if (Constants.steercontrol)
            vehiclecontrols.steerInput = -Mathf.DeltaAngle(0f, steerWheelUI.transform.eulerAngles.z) / 180f;
    }

    /// <summary>
    /// All input handlers write into vehiclecontrols, so this must run first; backlights and
    /// carsignals are looked up by name under the vehicle's transform.
    /// </summary>
    public void setDefaultControls(GameObject obj)
    {
        vehiclecontrols = obj.GetComponent<VehicleStandardInput>();
        backlights = obj.transform.FindChild("backlights").gameObject;
        carsignals = obj.transform.FindChild("carsignals").gameObject;
    }

    public void VehicleControlsActive(bool isActive)
    {
        vehicleUiControls.SetActive(isActive);
    }

   /// <summary>
   /// The gear buttons only swap which gear sprites are visible; RaceButtonPressed later reads
   /// gearDrive and gearReverse activeSelf to choose the direction.
   /// </summary>
   public  void DriveGearPress(GameObject obj)
    {
        gearDrive.SetActive(false);
        gearReverse.SetActive(true);
    }
    public void DriveGearActivePress(GameObject obj)
    {
        gearDrive.SetActive(true);
        gearDriveActive.SetActive(false);
        gearReverseActive.SetActive(true);
        gearReverse.SetActive(false);
    }
    public void ReverseGearPress(GameObject obj)
    {
        gearReverse.SetActive(false);
        gearDrive.SetActive(true);
    }
    public void ReverseActivePress(GameObject obj)
    {
        gearReverse.SetActive(true);
        gearReverseActive.SetActive(false);
        gearDriveActive.SetActive(true);
        gearDrive.SetActive(false);
    }

    public void  ButtonReleased(GameObject obj)
    {
        obj.transform.localScale = new Vector3(1, 1, 1);

    }

    public void RaceButtonPressed()
    {
        // In manual mode the accelerator follows the visible gear, forward for drive and reverse
        // for reverse, and does nothing if neither is shown; in automatic it always drives
        // forward.
        if (PlayerPrefs.GetInt("transmission") == 2)
        {
            if (gearDrive.activeSelf)
            {
                vehiclecontrols.forwardInput = 1;
            }
            else if (gearReverse.activeSelf)
            {
                vehiclecontrols.forwardInput = 0;
                vehiclecontrols.reverseInput = 1;
            }
        }
        else
        {
            vehiclecontrols.forwardInput = 1;
        }
    }

    public void RaceButtonReleased()
    {
        vehiclecontrols.forwardInput = 0;
        vehiclecontrols.reverseInput = 0;
    }

    public void ReverseButtonPressed()
    {
        // In manual mode direction comes from the gear, so this pedal brakes with the handbrake
        // and lights the backlights; in automatic it drives backward.
        if (PlayerPrefs.GetInt("transmission") == 2)
        {
            vehiclecontrols.handbrakeInput = 1;
            if (backlights != null)
                backlights.SetActive(true);
        }
        else
        {
            vehiclecontrols.forwardInput = 0;
            vehiclecontrols.reverseInput = 1;
        }
    }

    public void ReverseButtonReleased()
    {
        if (PlayerPrefs.GetInt("transmission") == 2)
        {
            vehiclecontrols.handbrakeInput = 0;
            if (backlights != null)
                backlights.SetActive(false);
        }
        else
        {
            vehiclecontrols.forwardInput = 0;
            vehiclecontrols.reverseInput = 0;
        }
    }

    public void BreakButtonPressed()
    {
        vehiclecontrols.handbrakeInput = 1;
        if (backlights != null)
            backlights.SetActive(true);
    }

    public void BreakButtonReleased()
    {
        vehiclecontrols.handbrakeInput = 0;
        if (backlights != null)
            backlights.SetActive(false);
    }

    public void NosButtonPressed()
    {

    }

    public void NosButtonReleased()
    {

    }

    public void LeftButtonPressed(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        vehiclecontrols.steerInput = -1;
    }

    public void LeftButtonReleased(GameObject obj)
    {
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        vehiclecontrols.steerInput = 0;
    }

    public void RightButtonPressed(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        vehiclecontrols.steerInput = 1;
    }

    public void RightButtonReleased(GameObject obj)
    {
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        vehiclecontrols.steerInput = 0;
    }

    public void ResetInputs()
    {
        // Clears all four axes the buttons write, so no pressed value stays applied.
        vehiclecontrols.steerInput = 0;
        vehiclecontrols.handbrakeInput = 0;
        vehiclecontrols.forwardInput = 0;
        vehiclecontrols.reverseInput = 0;
    }

    public void CameraSwitchPressed(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
    }

    public void CameraSwitchReleased(GameObject obj)
    {
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Mutes everything through AudioListener.volume. Resume, restart and main menu set it back to 1.
    /// </summary>
    public void PauseButtonClicked(GameObject obj)
    {
        isGamePause = true;
        sound.ButtonClickSound();
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        Time.timeScale = 0f;
        pauseDialoge.SetActive(true);
        AudioListener.volume = 0f;
        VehicleManager.vehicleManager.PauseVehicleSounds(false);
        AdsManager.instance.ShowAdcoloy_Interstitial();
    }

    public void ResumeButtonClicked(GameObject obj)
    {
        isGamePause = false;
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        sound.ButtonClickSound();
        Time.timeScale = 1f;
        pauseDialoge.SetActive(false);
        AudioListener.volume = 1f;
        VehicleManager.vehicleManager.PauseVehicleSounds(true);
    }

    public void RestartButtonClicked(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        sound.ButtonClickSound();
        // timeScale is reset before the reload because it keeps its value across scene loads and
        // would leave the new scene frozen.
        Time.timeScale = 1f;
        AudioListener.volume = 1f;
        Application.LoadLevel(Application.loadedLevel);
    }

    public void LevelCompleteRestart(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        sound.ButtonClickSound();
        Time.timeScale = 1f;
        // Undoes the levelno increment from LevelComplete so the reload replays the finished
        // level; 1 means level 10 was finished and wrapped.
        PlayerPrefs.SetInt("levelno", PlayerPrefs.GetInt("levelno") == 1 ? 10 : PlayerPrefs.GetInt("levelno") - 1);
        Application.LoadLevel(Application.loadedLevel);
    }

    public void MainMenuClicked(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        sound.ButtonClickSound();
        Time.timeScale = 1f;
        AudioListener.volume = 1f;
        Application.LoadLevel(0);
    }

    public void NextLevelButtonClicked(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        sound.ButtonClickSound();
        Time.timeScale = 1f;
        // Reloads the same scene; the next level comes from levelno, which LevelComplete already
        // advanced and LevelManager reads in Awake.
        Application.LoadLevel(Application.loadedLevel);
    }

    public void objectiveok()
    {
        sound.ButtonClickSound();
        ObjectiveDialoge.SetActive(false);
        // Leads to the control choice dialog; each of the three scheme methods below hides it and
        // starts the timer.
        controldialoge.SetActive(true);
    }

    public void TiltControl()
    {
        Constants.starttime = true;
        // Update reads these two flags to pick tilt steering; the fake brake button replaces the
        // original for this scheme.
        Constants.tiltcontrol = true;
        Constants.steercontrol = false;
        controldialoge.SetActive(false);
        steercontrols.SetActive(false);
        steerWheelUI.SetActive(false);
        fakeBreak.SetActive(true);
        originalBreak.SetActive(false);
        // Choosing a scheme from the pause screen leaves the running timer alone.
        if(!isGamePause)
        timersScript.settime();
    }

    public void SteeringControl()
    {
        Constants.starttime = true;
        Constants.tiltcontrol = false;
        Constants.steercontrol = true;
        controldialoge.SetActive(false);
        steercontrols.SetActive(false);
        steerWheelUI.SetActive(true);
        fakeBreak.SetActive(false);
        originalBreak.SetActive(true);
        if(!isGamePause)
        timersScript.settime();
    }

    public void ButtonControl()
    {
        Constants.starttime = true;
        Constants.tiltcontrol = false;
        Constants.steercontrol = false;
        controldialoge.SetActive(false);
        // With both flags false Update writes no steering, so only the arrow buttons set
        // steerInput.
        steercontrols.SetActive(true);
        steerWheelUI.SetActive(false);
        originalBreak.SetActive(true);
        fakeBreak.SetActive(false);
        if(!isGamePause)
        timersScript.settime();
    }

    public void HornBtnClick(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		sound.HornSound();
    }
	public void HornBtnOff(GameObject obj)
	{
		obj.transform.localScale = new Vector3(1f, 1f, 1f);
		sound.HornSoundoff();
	}

    public void radiobtn()
    {
        sound.ButtonClickSound();
        sound.RadioSounds();
    }

    public void leftSignal(GameObject btn)
    {
        // Because every press flips isactive, the first press starts blinking and the next press
        // of any signal button only stops it rather than switching sides. Child 1 is the lamp
        // blinked for left and child 0 for right.
        ResetSignalLights();
        if (isactive)
        {
            carsignals.SetActive(true);
            StartCoroutine(Signalactivated(carsignals.transform.GetChild(1).gameObject, leftSignalActiveBtn));
        }
        else
        {
            
        }
    }

    public void rightSignal(GameObject btn)
    {
        ResetSignalLights();
        if (isactive)
        {
            carsignals.SetActive(true);
            StartCoroutine(Signalactivated(carsignals.transform.GetChild(0).gameObject, rightSignalActiveBtn));
        }
        else
        {
            
        }
    }

    public void ParkingSignal(GameObject btn)
    {
        ResetSignalLights();
        if (isactive)
        {
            // Both lamps are switched on and the parent carsignals object is blinked instead, so
            // they flash together.
            carsignals.transform.GetChild(0).gameObject.SetActive(true);
            carsignals.transform.GetChild(1).gameObject.SetActive(true);
            carsignals.SetActive(false);
            StartCoroutine(Signalactivated(carsignals.gameObject, parkingSignalActiveBtn));
        }
        else
        {
            
        }
    }

    void ResetSignalLights()
    {
        // Ends any running blink loop, and also any other coroutine on this component, such as
        // CheckUnityAd.
        StopAllCoroutines();
        isactive = !isactive;
        carsignals.transform.GetChild(0).gameObject.SetActive(false);
        carsignals.transform.GetChild(1).gameObject.SetActive(false);
        leftSignalActiveBtn.SetActive(false);
        rightSignalActiveBtn.SetActive(false);
        parkingSignalActiveBtn.SetActive(false);
    }

    /// <summary>
    /// One blink is 0.3 s on and 0.5 s off, after which it starts a fresh copy of itself, so it
    /// repeats until StopAllCoroutines. The waits use scaled time, so blinking halts while the game
    /// is paused.
    /// </summary>
    IEnumerator Signalactivated(GameObject lights,GameObject signalbtn)
    {
        lights.SetActive(true);
        signalbtn.SetActive(true);
        sound.signalBlinkSounds();
        yield return new WaitForSeconds(0.3f);
        lights.SetActive(false);
        signalbtn.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(Signalactivated(lights,signalbtn));
    }

    /// <summary>
    /// door and BusDoorEvent are invoked without a null check, so a subscriber must exist. doorOpen
    /// alternates the open state on each press.
    /// </summary>
    public void BusDoor()
    {
        doorOpen = !doorOpen;
        door(doorOpen);
        BusDoorEvent(true);
        busdoorbtn.SetActive(false);
        SpeedUppassengers.SetActive(true);
    }

    public void feedBack(GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        sound.ButtonClickSound();
        AdsManager.instance.RateUs();
    }

    public void FuelDialogeNo()
    {
        sound.ButtonClickSound();
        Time.timeScale = 1;
        fuelDialogeWarningText.SetActive(false);
        fuelDialoge.SetActive(false);
        timersScript.StartTimeAgain();
    }

    public void FuelWatchVideo()
    {
        // With a rewarded video ready, the dialog closes, the fuel bar animator switches from
        // close to open and the timer is reset. Otherwise a warning shows and the timer simply
        // resumes.
        if(AdsManager.instance.CheckRewardedVideoIsAvailable())
        {
            AdsManager.instance.ShowRewardedVideo();
            fuelDialogeWarningText.SetActive(false);
            fuelDialoge.SetActive(false);
            Time.timeScale = 1;
            fuelbar.GetComponent<Animator>().SetBool("close", false);
            fuelbar.GetComponent<Animator>().SetBool("open", true);
            timersScript.ResetTime();
        }
        else
        {
            timersScript.StartTimeAgain();
            fuelDialogeWarningText.SetActive(true);
            Time.timeScale = 1;
        }

    }

    /// <summary>
    /// Checks every 0.5 s until Advertisement.isShowing is false, then refills the fuel bar and
    /// resets the timer in the same way as FuelWatchVideo.
    /// </summary>
    IEnumerator CheckUnityAd()
    {
        yield return new WaitForSeconds(0.5f);
        if (Advertisement.isShowing == false)
        {
            StopAllCoroutines();
            fuelbar.GetComponent<Animator>().SetBool("close", false);
            fuelbar.GetComponent<Animator>().SetBool("open", true);
            timersScript.ResetTime();
        }
        else
        {
            StartCoroutine(CheckUnityAd());
        }
    }

    /// <summary>
    /// speed is used as-is: 2 runs the game at double speed, and 0 freezes it like pause.
    /// </summary>
    public void FastForward(float speed)
    {
        Time.timeScale = speed;

    }

    public void RateUs_IlikeIt()
    {
        sound.ButtonClickSound();
        rateUsDialoge.SetActive(false);
        AdsManager.instance.RateUs();
        // -1 tells LevelComplete never to show the prompt again; Not Now leaves the counter as it
        // is, so the prompt returns two completions later.
        PlayerPrefs.SetInt("rateuscounter", -1);
    }

    public void RateUs_NotNow()
    {
        sound.ButtonClickSound();
        rateUsDialoge.SetActive(false);
    }

    public void OpenOtherUrl(string url)
    {
        sound.ButtonClickSound();
        Application.OpenURL(url);
    }
}
