/*
 * Pans the orthographic camera with WASD and zooms it with the scroll wheel, scaling both steps by
 * how far the camera is zoomed out. Steps are applied once per rendered frame without
 * Time.deltaTime, so the camera still responds while the simulation is paused by a zero time
 * scale.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public sealed class ControlCamera : MonoBehaviour {
	public float maxSpeed; //< When zoomed out, fast movement
	public float minSpeed; //< When zoomed in, slow movement
	public float maxSize; //< Max size of orthographic camera view
	public float minSize; //< Min size of orthographic camera view

	private Camera cam; //< Link to camera component

	/**
	 * Initialize variables to be used.
	 */
	private void Start() {
		cam = gameObject.GetComponent<Camera>();
	}

	/**
	 * Process all keyboard and mouse inputs and interpolate its movement
	 * accordingly.
	 */
	private void Update() {
		// Maps the current size to 0..1 and blends the two speeds; with min 2, max 10 and size 6,
		// t is 0.5 and the speed is the mean of both. Requires maxSize > minSize.
		float t = (cam.orthographicSize - minSize) / (maxSize - minSize);
		float speed = ((t) * maxSpeed) + ((1f - t) * minSpeed);

		if(Input.GetKey(KeyCode.W)) gameObject.transform.position += new Vector3(0f, 1f * speed, 0f);
		if(Input.GetKey(KeyCode.A)) gameObject.transform.position += new Vector3(-1f * speed, 0f, 0f);
		if(Input.GetKey(KeyCode.S)) gameObject.transform.position += new Vector3(0f, -1f * speed, 0f);
		if(Input.GetKey(KeyCode.D)) gameObject.transform.position += new Vector3(1f * speed, 0f, 0f);

		if(Input.GetAxis("Mouse ScrollWheel") > 0) {
			cam.orthographicSize -= 1 * speed;
			if(cam.orthographicSize < minSize) cam.orthographicSize = minSize;
		}
		if(Input.GetAxis("Mouse ScrollWheel") < 0) {
			cam.orthographicSize += 1 * speed;
			if(cam.orthographicSize > maxSize) cam.orthographicSize = maxSize;
		}
	}
}
