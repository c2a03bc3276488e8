using UnityEngine;

/// <summary>
/// Plays the game's clips. Effects, horn and radio follow the sounds pref and music the music pref
/// (1 means on).
/// </summary>
public class SoundManager : MonoBehaviour
{
	public AudioSource effects, music, horn, radio;
	public AudioClip buttonClick, signalBlink, busHit, busDoor;
	public AudioClip[] radioStations;
	private int station;

	private void Start()
	{
		PauseSound(PlayerPrefs.GetInt("sounds") != 1);
		PauseMusic(PlayerPrefs.GetInt("music") != 1);
		music.Play();
	}

	public void PauseSound(bool mute)
	{
		effects.mute = mute;
		horn.mute = mute;
		radio.mute = mute;
	}

	public void PauseMusic(bool mute)
	{
		music.mute = mute;
	}

	/// <summary>
	/// false pauses the music, horn and radio that are playing; true plays them again.
	/// </summary>
	public void pauseSounds(bool play)
	{
		foreach (AudioSource source in new[] { music, horn, radio })
		{
			if (play)
			{
				source.UnPause();
			}
			else
			{
				source.Pause();
			}
		}
	}

	private void PlayEffect(AudioClip clip)
	{
		effects.clip = clip;
		effects.Play();
	}

	public void ButtonClickSound()
	{
		PlayEffect(buttonClick);
	}

	public void signalBlinkSounds()
	{
		PlayEffect(signalBlink);
	}

	public void BusHitSound()
	{
		PlayEffect(busHit);
	}

	public void BusDoorOpenSound(bool open)
	{
		PlayEffect(busDoor);
	}

	public void HornSound()
	{
		horn.loop = true;
		horn.Play();
	}

	public void HornSoundoff()
	{
		horn.Stop();
	}

	/// <summary>
	/// Each press plays the next station; the press after the last one turns the radio off.
	/// </summary>
	public void RadioSounds()
	{
		if (station < radioStations.Length)
		{
			radio.clip = radioStations[station];
			radio.Play();
			station++;
		}
		else
		{
			radio.Stop();
			station = 0;
		}
	}
}
