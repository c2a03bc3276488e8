/*
 * Runs the level selection screen. SetLock makes each level button interactable only when its
 * unlocklevelno pref for that number is 1. Start and LevelSelect show the marker of the level
 * stored in levelno, and Start(GameObject) loads the next scene in build order, where LevelManager
 * reads levelno. Locked levels can be unlocked with a rewarded video: VideoShown polls until the
 * ad closes, then writes the unlock, selects that level and refreshes the locks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectionScript : MonoBehaviour
{
    public GameObject levels;
    public GameObject levelsLock;
    public SoundManager sound;
    public GameObject lockDialog;
    public GameObject loading;
    public Image loadingbar;
    public GameObject videoWarningText;
    GameObject selectedLevel;

    // Use this for initialization
    void Start ()
    {
        SetLock();
        if (!PlayerPrefs.HasKey("levelno"))
        {
            PlayerPrefs.SetInt("levelno", 1);
        }
        // The marker sits three levels down the first-child chain of the level's button; levelno 3
        // uses child 2 of levels.
        selectedLevel = levels.transform.GetChild(PlayerPrefs.GetInt("levelno") - 1).transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).gameObject;
        selectedLevel.SetActive(true);
        AdsManager.instance.ShowChartBoost();
    }

    void SetLock()
    {
        if (!PlayerPrefs.HasKey("unlocklevelno"))
        {
            PlayerPrefs.SetInt("unlocklevelno1", 1);

        }
        // Buttons are numbered from 1 against child index i-1, so the third child checks
        // unlocklevelno3.
        for (int i = 1; i <= levels.transform.childCount; i++)
        {
            if (PlayerPrefs.GetInt("unlocklevelno" + i) != 1)
            {
                levels.transform.GetChild(i-1).GetComponent<Button>().interactable = false;

            }
            else
                levels.transform.GetChild(i-1).GetComponent<Button>().interactable = true;
        }
    }

    public void LevelSelect(int levelnum)
    {
        sound.ButtonClickSound();
        // The old marker is hidden only when the level changes, so reselecting the current level
        // leaves it shown.
        if (levelnum != PlayerPrefs.GetInt("levelno"))
        {
            selectedLevel.SetActive(false);
        }
        PlayerPrefs.SetInt("levelno", levelnum);
        selectedLevel = levels.transform.GetChild(PlayerPrefs.GetInt("levelno") - 1).transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).gameObject;
        selectedLevel.SetActive(true);
    }

    public void LockClicked()
    {
        sound.ButtonClickSound();
        lockDialog.SetActive(true);
    }

    public void LockDialogeOkBtn(GameObject obj)
    {
        sound.ButtonClickSound();
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        lockDialog.SetActive(false);
    }

    /// <summary>
    /// Unity calls only the parameterless Start on its own, so this overload runs only when a
    /// button invokes it.
    /// </summary>
    public void Start(GameObject obj)
    {
        sound.ButtonClickSound();
        loading.SetActive(true);
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
	
	/// <summary>
	/// Advances the bar by 0.01 every 0.02 s, restarting itself each step, then loads the next
	/// scene.
	/// </summary>
	IEnumerator loadlevel()
    {
        yield return new WaitForSeconds(0.02f);
        if (loadingbar.fillAmount != 1)
        {
            loadingbar.fillAmount += 0.01f;
            StartCoroutine(loadlevel());
        }
        else
        {
            StopAllCoroutines();
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }

    public void WatchVideoToUnlock(int levelnum)
    {
        if (Advertisement.IsReady())
        {
            // The polling coroutine starts before the ad so it is already running when the ad
            // shows; without a ready ad, the warning shows and Invoke hides it after 2 seconds.
            StartCoroutine(VideoShown(levelnum));
            AdsManager.instance.ShowRewardedVideo();
        }
        else
        {
            videoWarningText.SetActive(true);
            Invoke("DisableText", 2);
        }

    }

    void DisableText()
    {
        videoWarningText.SetActive(false);
    }

    /// <summary>
    /// Checks every 0.1 s and grants the unlock as soon as no ad is showing, then moves the
    /// selection marker to that level.
    /// </summary>
    IEnumerator VideoShown(int num)
    {
        yield return new WaitForSeconds(0.1f);
        if (Advertisement.isShowing)
        {
            StartCoroutine(VideoShown(num));
        }
        else
        {
            PlayerPrefs.SetInt("unlocklevelno" + num, 1);
            selectedLevel.SetActive(false);
            PlayerPrefs.SetInt("levelno", num);
            selectedLevel = levels.transform.GetChild(num - 1).transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).gameObject;
            selectedLevel.SetActive(true);
            SetLock();
            StopAllCoroutines();
        }
    }

    public void BackClicked(GameObject obj)
    {
        sound.ButtonClickSound();
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        // Goes back to the previous scene in build order.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
    }

    public void ButtonReleased(GameObject obj)
    {
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void OpenOtherUrl(string url)
    {
        sound.ButtonClickSound();
        Application.OpenURL(url);
    }
}
