using UnityEngine;

/// <summary>
/// Keeps the camera distance behind and height above its target.
/// </summary>
public class SmoothFollow1 : MonoBehaviour
{
	public Transform target;
	public float distance = 7f;
	public float height = 2f;

	private void LateUpdate()
	{
		transform.position = target.position - target.forward * distance + Vector3.up * height;
		transform.eulerAngles = new Vector3(0f, target.eulerAngles.y, 0f);
	}
}
