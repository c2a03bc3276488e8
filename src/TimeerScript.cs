using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fuel timer: a full tank lasts fullTank seconds of driving. At lowFuel seconds, once a tank,
/// it stops the game and shows the fuel dialog; an empty tank ends the level as time up.
/// </summary>
public class TimeerScript : MonoBehaviour
{
	public GameCompleteScript gameComplete;
	public float fullTank = 300f;
	public float lowFuel = 60f;
	private float fuel;
	private bool counting;
	private bool lowShown;

	private void Awake()
	{
		// A new level starts with the timer off until a control is chosen.
		Constants.starttime = false;
		Constants.LevelOver = false;
	}

	private void Update()
	{
		if (!counting || !Constants.starttime || Constants.LevelOver)
		{
			return;
		}
		fuel -= Time.deltaTime;
		GameControl.gameController.fuelbar.GetComponent<Image>().fillAmount = fuel / fullTank;
		if (fuel <= 0f)
		{
			counting = false;
			gameComplete.TimeUp();
		}
		else if (fuel <= lowFuel && !lowShown)
		{
			lowShown = true;
			counting = false;
			Time.timeScale = 0f;
			GameControl.gameController.fuelDialoge.SetActive(true);
			GameControl.gameController.fuelbar.GetComponent<Animator>().SetBool("open", false);
			GameControl.gameController.fuelbar.GetComponent<Animator>().SetBool("close", true);
		}
	}

	public void settime()
	{
		ResetTime();
	}

	public void StartTimeAgain()
	{
		counting = true;
	}

	/// <summary>
	/// Fills the tank and goes on counting.
	/// </summary>
	public void ResetTime()
	{
		fuel = fullTank;
		lowShown = false;
		counting = true;
		GameControl.gameController.fuelbar.GetComponent<Image>().fillAmount = 1f;
	}
}
