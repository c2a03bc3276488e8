/*
 * Prepares a level scene. Awake reads the chosen level number before any Start runs, and Start
 * resets the static parking and passenger counters, shows the saved cash and opens the objective
 * dialog. In normal mode it enables this object's child for that level; in free mode no level
 * child is enabled and the objective text is replaced.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class LevelManager : MonoBehaviour
{
    public static int LevelNumber = 0;
    public static int LevelTotalCoin;
    public GameObject objectivedialoge;
    public GameObject Civilians;
    int rand;
    public GameObject parkingpos;
    public static int passenger = 0;
    public Text cashtext;
    public Sprite redpoint;
    public static GameObject lastparking;
    public static int TotalsParking = 0;
    public PathFinding pathTarget;

    IEnumerator objectivedisappear()
    {
        yield return new WaitForSeconds(2);
        
    }

    void Awake()
    {
        LevelNumber = PlayerPrefs.GetInt("levelno");
    }
	// Use this for initialization
	void Start ()
    {
        // Statics keep their values across scene loads, so they are cleared at each level start.
        lastparking = null;
        passenger = 0;
        cashtext.text = PlayerPrefs.GetInt("cash").ToString();
        if (ModeSelection.FreeMoode == false)
        {
            objectivedialoge.SetActive(true);
            StartCoroutine(objectivedisappear());
            // Children are ordered by level: levelno 1 enables child 0, so levelno must be at
            // least 1.
            transform.GetChild(LevelNumber - 1).gameObject.SetActive(true);
            TotalsParking = 2;
        }
        else
        {
            objectivedialoge.SetActive(true);
            objectivedialoge.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = "Enjoy the free ride and improve your driving skills.";
            StartCoroutine(objectivedisappear());
        }
    }
}
