/*
 * Turns this object each frame to face the main camera about the vertical axis only, by using its
 * own height.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
    GameObject mainCam;
	void Start()
	{
		mainCam = GameObject.FindGameObjectWithTag("MainCamera");
	}

	void Update()
	{
		Vector3 cam = new Vector3(mainCam.transform.position.x, transform.position.y, mainCam.transform.position.z);
		transform.LookAt(cam);
	}
}
