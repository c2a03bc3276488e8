using UnityEngine;

/// <summary>
/// Switches on the chosen vehicle and hands it to the controls and the camera. It is reached
/// through the static vehicleManager.
/// </summary>
public class VehicleManager : MonoBehaviour
{
	public static VehicleManager vehicleManager;
	public static int vNo = 0;
	public GameObject[] vehicles;
	public CameraController cameraController;

	private void Awake()
	{
		vehicleManager = this;
	}

	private void Start()
	{
		vehicles[vNo].SetActive(value: true);
		GameControl.gameController.setDefaultControls(vehicles[vNo]);
		cameraController.SetDefaultCam(vehicles[vNo]);
	}

	/// <summary>
	/// false pauses the vehicle's sounds, true plays them again.
	/// </summary>
	public void PauseVehicleSounds(bool play)
	{
		if (play)
		{
			vehicles[vNo].GetComponent<AudioSource>().UnPause();
		}
		else
		{
			vehicles[vNo].GetComponent<AudioSource>().Pause();
		}
	}

	public void StopVehicle(bool stop)
	{
		if (stop)
		{
			vehicles[vNo].GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
	}
}
