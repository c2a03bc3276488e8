// Stand-ins for the outside assets the scripts use: the vehicle physics input (EVP), the waypoint
// mover (SWS), the mini map's item and the tweening namespace (DG.Tweening, of which nothing is used).
using UnityEngine;
using UnityEngine.AI;

namespace EVP
{
	public class VehicleStandardInput : MonoBehaviour
	{
		public float forwardInput, reverseInput, steerInput, handbrakeInput;
	}
}

namespace SWS
{
	public class navMove : MonoBehaviour
	{
		public void ChangeSpeed(float value) => GetComponent<NavMeshAgent>().speed = value;
	}
}

namespace DG.Tweening { }

/// <summary>The object's icon on the mini map.</summary>
public class bl_MiniMapItem : MonoBehaviour
{
	public bool shown = true, removed;
	public void ShowItem() => shown = true;
	public void HideItem() => shown = false;
	public void DestroyItem(bool inmediate) { shown = false; removed = true; }
}
