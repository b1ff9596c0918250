/*
 * Shifts this object by a share of the main camera's horizontal movement each frame, so it lags
 * behind like a distant layer.
 */
using UnityEngine;


public class ParallaxScrolling : MonoBehaviour {

	private Camera camera;
	public float ParallaxFactor;
	private Vector3 previousCameraTransform;

	private void Start()
	{
		camera = Camera.main;
		previousCameraTransform = camera.transform.position;
	}

	private void Update()
	{
		var movement = camera.transform.position - previousCameraTransform;

		movement.y = 0f;
		movement.z = 0f;

		// With ParallaxFactor 2, a camera step of 1 unit moves this object 0.5.
		transform.position += movement / ParallaxFactor;

		previousCameraTransform = camera.transform.position;
	}
}
