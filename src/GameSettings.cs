/*
 * Keeps the settings screen in step with PlayerPrefs. Start first fills in any missing key, then
 * sets each toggle's pair of icons, the SoundManager state and the quality level from the stored
 * values. Each toggle method flips one value and updates its icons and effect together. Sounds and
 * music store 1 for on and 0 for off, transmission stores 1 for automatic and 2 for manual, and
 * shadows switch between quality levels 4 and 3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameSettings : MonoBehaviour
{
    public SoundManager sound;
    public GameObject soundActive, soundInActive, musicActive, musicInActive;
    public Slider tiltslider;
    public GameObject Manual, Automatic;
    public GameObject ShadowOn, ShadowOff;
    // Use this for initialization
    void Start()
    {
        // Runs first so a fresh install reads the defaults below and starts with sound and music
        // paused.
        SetDefaultPrefs();
        if (PlayerPrefs.GetInt("sounds") == 1)
        {//then sounds are on      
            soundActive.SetActive(false);
            soundInActive.SetActive(true);
            sound.PauseSound(false);
        }
        else
        {//then sounds are off
            soundActive.SetActive(true);
            soundInActive.SetActive(false);
            sound.PauseSound(true);
        }
        if (PlayerPrefs.GetInt("music") == 1)
        {
            musicActive.SetActive(false);
            musicInActive.SetActive(true);
            sound.PauseMusic(false);
        }
        else
        {
            musicActive.SetActive(true);
            musicInActive.SetActive(false);
            sound.PauseMusic(true);
        }

        // The level number indexes the project's quality list; shadows on uses 4, off uses 3.
        if (PlayerPrefs.GetInt("shadows") == 1)
        {
            ShadowOn.SetActive(true);
            ShadowOff.SetActive(false);
            QualitySettings.SetQualityLevel(4);
        }
        else
        {
            ShadowOn.SetActive(false);
            ShadowOff.SetActive(true);
            QualitySettings.SetQualityLevel(3);
        }

        // GameControl multiplies device tilt by this value each frame while tilt steering is on.
        tiltslider.value = PlayerPrefs.GetFloat("tiltsens");

        if (PlayerPrefs.GetInt("transmission") == 1)
        {
            Automatic.SetActive(true);
            Manual.SetActive(false);
        }
        else
        {
            Automatic.SetActive(false);
            Manual.SetActive(true);
        }

    }

    /// <summary>
    /// Writes only keys that do not exist yet, so the user's choices survive. The defaults are
    /// sounds and music off, tilt 1, automatic transmission and shadows off.
    /// </summary>
    void SetDefaultPrefs()
    {
        if (!PlayerPrefs.HasKey("sounds"))
        {
            PlayerPrefs.SetInt("sounds", 0);
        }
        if (!PlayerPrefs.HasKey("music"))
        {
            PlayerPrefs.SetInt("music", 0);
        }
        if (!PlayerPrefs.HasKey("tiltsens"))
        {
            PlayerPrefs.SetFloat("tiltsens", 1);
        }
        if (!PlayerPrefs.HasKey("transmission"))
        {
            PlayerPrefs.SetInt("transmission", 1);
        }
        if (!PlayerPrefs.HasKey("shadows"))
        {
            PlayerPrefs.SetInt("shadows", 0);
            QualitySettings.SetQualityLevel(3);
        }
    }

    public void soundNext()
    {
        Debug.Log("sound pref in fun: " + PlayerPrefs.GetInt("sounds"));
        // Toggles between 1 and 0, and the icons and SoundManager follow the new value.
        if (PlayerPrefs.GetInt("sounds") == 1)
        {//then sounds are on
            
  
            soundActive.SetActive(true);
            soundInActive.SetActive(false);
            PlayerPrefs.SetInt("sounds", 0);
            sound.PauseSound(true);
            
        }
        else
        {//then sounds are off
            
            soundActive.SetActive(false);
            soundInActive.SetActive(true);
            PlayerPrefs.SetInt("sounds", 1);
            sound.PauseSound(false);
        }

    }

    public void MusicNext()
    {
        Debug.Log("music pref in fun: " + PlayerPrefs.GetInt("music"));
        if (PlayerPrefs.GetInt("music") == 1)
        {//then music are on
            
   
            musicActive.SetActive(true);
            musicInActive.SetActive(false);
            PlayerPrefs.SetInt("music", 0);
            sound.PauseMusic(true);
            
        }
        else
        {

            musicActive.SetActive(false);
            musicInActive.SetActive(true);
            PlayerPrefs.SetInt("music", 1);
            sound.PauseMusic(false);
        }
    }

    /// <summary>
    /// Saves the slider value at once, so the next level uses it without any other step.
    /// </summary>
    public void TiltSensitivity()
    {
        PlayerPrefs.SetFloat("tiltsens", tiltslider.value);
    }

    public void TransmissionControl()
    {
        Debug.Log("trans pref in fun: " + PlayerPrefs.GetInt("transmission"));
        // The branch follows which icon is visible rather than the stored value, so Start must set
        // the icons from the pref for the two to agree.
        if (Manual.activeSelf)
        {
            Automatic.SetActive(true);
            Manual.SetActive(false);
            PlayerPrefs.SetInt("transmission", 1);
        }
        else
        {
            Automatic.SetActive(false);
            Manual.SetActive(true);
            PlayerPrefs.SetInt("transmission", 2);
        }
    }

    public void ShadowNext()
    {
        Debug.Log("shadows pref in fun: " + PlayerPrefs.GetInt("shadows"));
        // Quality level and pref change together, so the next Start restores the same level.
        if (PlayerPrefs.GetInt("shadows") == 1)
        {//then shadows are on
        
            ShadowOn.SetActive(false);
            ShadowOff.SetActive(true);
            QualitySettings.SetQualityLevel(3);
            PlayerPrefs.SetInt("shadows", 0);

        }
        else
        {
           
            ShadowOn.SetActive(true);
            ShadowOff.SetActive(false);
            QualitySettings.SetQualityLevel(4);
            PlayerPrefs.SetInt("shadows", 1);
        }
    }
}
