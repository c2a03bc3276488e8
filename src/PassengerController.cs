using UnityEngine;

/// <summary>
/// A passenger at a stop or in the bus. When the door button is pressed, a chosen (ActiveNow)
/// passenger outside walks to the bus and one inside gets off. Once BusWorking has taken it in
/// (isInBus), it walks to a seat and counts itself once in BusWorking.passengerSittingCount.
/// </summary>
public class PassengerController : MonoBehaviour
{
	public bool ActiveNow;
	public bool isInBus;
	public float speed = 2f;
	public float seatWalkTime = 1f;
	private float walk;
	private bool seated;

	private void OnEnable()
	{
		GameControl.door += Door;
	}

	private void OnDisable()
	{
		GameControl.door -= Door;
	}

	private void Door(bool open)
	{
		if (!ActiveNow)
		{
			return;
		}
		walk = speed;
		if (isInBus)
		{
			// Gets off: leaves the bus and walks away from it.
			isInBus = false;
			ActiveNow = false;
			transform.parent = null;
			walk = -speed;
		}
	}

	private void Update()
	{
		if (isInBus && !seated)
		{
			seated = true;
			walk = 0f;
			Invoke("Sit", seatWalkTime);
		}
		Transform bus = VehicleManager.vehicleManager.vehicles[VehicleManager.vNo].transform;
		transform.position = Vector3.MoveTowards(transform.position, bus.position, walk * Time.deltaTime);
	}

	private void Sit()
	{
		BusWorking.passengerSittingCount++;
	}
}
