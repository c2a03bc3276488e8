/*
 * Ends a level in one of three ways. LevelComplete, LevelFail and TimeUp each show a result
 * dialog, freeze the game with Time.timeScale = 0, silence vehicle sounds and request an ad. The
 * shared done flag lets only the first of them take effect per scene load. LevelComplete also adds
 * the cash reward, advances the stored level number and unlock flag, and counts wins toward the
 * rate-us prompt.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameCompleteScript : MonoBehaviour
{
    public GameObject LevelCompDialog,LevelFailDialog,TimeUpDialog, RateUsDialoge;
    /// <summary>
    /// Set by whichever end-of-level method runs first and never cleared here, so any later call in
    /// the same scene does nothing.
    /// </summary>
    bool done;
    public SoundManager sound;
    
    public Text TotalCash;
    float starscale = 70f;
    // Use this for initialization
    void Start()
    {
        done = false;
        // Seeds the counter so the first completion increments from 0.
        if (!PlayerPrefs.HasKey("rateuscounter"))
        {
            PlayerPrefs.SetInt("rateuscounter", 0);
        }
    }

    /// <summary>
    /// Must be started with StartCoroutine; the 1.2 second wait uses scaled time, so it does not
    /// finish while timeScale is 0.
    /// </summary>
    public IEnumerator gameFail()
    {
        yield return new WaitForSeconds(1.2f);
        LevelFail();
    }

    public void LevelComplete()
    {
        if (done == false)
        {
            done = true;
            Constants.LevelOver = true;
            PlayerPrefs.SetInt("cash", PlayerPrefs.GetInt("cash") + 11000);
            TotalCash.text = PlayerPrefs.GetInt("cash").ToString();
            LevelCompDialog.SetActive(true);
            // Levels run 1 to 10. Finishing level 3 stores levelno 4 and writes unlocklevelno4 =
            // 1, while finishing level 10 wraps levelno to 1 without unlocking anything.
            if(PlayerPrefs.GetInt("levelno") != 10)
            {
                PlayerPrefs.SetInt("levelno", PlayerPrefs.GetInt("levelno") + 1);
                PlayerPrefs.SetInt("unlocklevelno" + PlayerPrefs.GetInt("levelno"), 1);
            }
            else
            {
                PlayerPrefs.SetInt("levelno", 1);
            }
            
            sound.pauseSounds(false);
            VehicleManager.vehicleManager.PauseVehicleSounds(false);
            Time.timeScale = 0;
            //Rate Us
            if (PlayerPrefs.GetInt("rateuscounter") != -1)
            {
                PlayerPrefs.SetInt("rateuscounter", PlayerPrefs.GetInt("rateuscounter") + 1);
                if (PlayerPrefs.GetInt("rateuscounter") == 2)
                {
                    PlayerPrefs.SetInt("rateuscounter", 0);
                    RateUsDialoge.SetActive(true);
                }
            }
            AdsManager.instance.ShowUnityAd();
        }
    }

    public void LevelFail()
    {
        if (!done)
        {
            Debug.Log("level Fail");
            LevelFailDialog.SetActive(true);
            Time.timeScale = 0;
            done = true;
            sound.pauseSounds(false);
            VehicleManager.vehicleManager.PauseVehicleSounds(false);
            AdsManager.instance.ShowUnityAd();
        }
    }

    public void TimeUp()
    {
        if (!done)
        {
            Debug.Log("Time up");
            LevelFailDialog.SetActive(true);
            Time.timeScale = 0;
            done = true;
            sound.pauseSounds(false);
            VehicleManager.vehicleManager.PauseVehicleSounds(false);
            AdsManager.instance.ShowUnityAd();
        }
    }

}
