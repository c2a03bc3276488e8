/*
 * Points a shared smooth-follow camera at anchor children of an object's "campos" child, or swaps
 * it for child 1 when that view is chosen. SetDefaultCam must run first, since the other view
 * methods read campositions. A button cycles the views, and BusWorking uses the door view at stops
 * and restores the chosen view afterwards.
 */
using System.Collections;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public SmoothFollow1 smooth;
	private int camnum;
	private GameObject campositions;
	private bool rotatecam;
	
	private void Start()
	{
	}
	
	public void SetDefaultCam(GameObject obj)
	{
		campositions = obj.transform.FindChild("campos").gameObject;
		smooth.target = campositions.transform.GetChild(0).transform;
		smooth.distance = 7f;
		smooth.height = 2f;
	}
	
	private IEnumerator RotateCamAround()
	{
		while (true)
		{
			// Rotating child 4 about its own position spins it in place at 35 degrees per second,
			// every frame, with no exit from the loop.
			campositions.transform.GetChild(4).transform.RotateAround(campositions.transform.GetChild(4).transform.position, Vector3.up, 35f * Time.deltaTime);
			yield return null;
		}
	}
	
	public void CamPosForPassengers(GameObject obj)
	{
		smooth.target = obj.transform;
	}
	
	public void RotateCam(GameObject obj)
	{
		smooth.gameObject.SetActive(value: true);
		campositions.transform.GetChild(1).gameObject.SetActive(value: false);
		campositions = obj.transform.FindChild("campos").gameObject;
		smooth.target = campositions.transform.GetChild(4).transform;
		smooth.distance = 7f;
		smooth.height = 3f;
		rotatecam = true;
		StartCoroutine(RotateCamAround());
	}
	
	public void ResetCamPosition()
	{
		// Reapplies the current view without advancing it. View 1 disables the follow camera and
		// enables child 1 instead.
		if (camnum == 1)
		{
			smooth.gameObject.SetActive(value: false);
			campositions.transform.GetChild(camnum).gameObject.SetActive(value: true);
		}
		else
		{
			smooth.distance = 7f;
			smooth.height = 3f;
			smooth.gameObject.SetActive(value: true);
			campositions.transform.GetChild(1).gameObject.SetActive(value: false);
			smooth.target = campositions.transform.GetChild(camnum).transform;
		}
	}
	
	public void SetDoorCam()
	{
		smooth.gameObject.SetActive(value: true);
		campositions.transform.GetChild(1).gameObject.SetActive(value: false);
		smooth.target = campositions.transform.GetChild(5).transform;
		smooth.distance = 10f;
		smooth.height = 3f;
	}
	
	public void cambtnpressed(GameObject obj)
	{
		// Shrinks the pressed button to 80 percent, and cambtnUnpressed restores full scale.
		obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
	}
	
	public void cambtnUnpressed(GameObject obj)
	{
		obj.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	
	public void CamBtnClick()
	{
		// Cycles from 0 to childCount - 1 and wraps, so with 6 children view 5 returns to 0.
		if (camnum < campositions.transform.childCount - 1)
		{
			camnum++;
		}
		else
		{
			camnum = 0;
		}
		if (camnum == 1)
		{
			smooth.gameObject.SetActive(value: false);
			campositions.transform.GetChild(camnum).gameObject.SetActive(value: true);
		}
		else
		{
			smooth.distance = 7f;
			smooth.height = 3f;
			smooth.gameObject.SetActive(value: true);
			campositions.transform.GetChild(1).gameObject.SetActive(value: false);
			smooth.target = campositions.transform.GetChild(camnum).transform;
		}
	}
}
