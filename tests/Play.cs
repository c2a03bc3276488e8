// Starts where a player starts, through the example's scene building.
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	public static EVP.VehicleStandardInput Vehicle => Scenes.bus.GetComponent<EVP.VehicleStandardInput>();
	public static float Fuel => Scenes.control.fuelbar.GetComponent<UnityEngine.UI.Image>().fillAmount;

	/// <summary>Fresh start through the settings screen, then the level; buttons chosen unless choose is false.</summary>
	public static void Level(int levelno = 1, int transmission = 1, bool choose = true)
	{
		Scenes.FreshStart(0);
		PlayerPrefs.SetInt("levelno", levelno);
		PlayerPrefs.SetInt("transmission", transmission);
		Scenes.Load(2);
		if (!choose) return;
		Scenes.control.objectiveok();
		Scenes.control.ButtonControl();
	}

	public static void FirstStop()
	{
		GameObject bay = Scenes.NextBay();
		Scenes.Park(bay);
		Scenes.Board(bay, 10f);
	}

	public static GameObject Button() => Scenes.Obj("button");
}
