/*
 * Makes a handle follow the mouse along one axis while dragged, then clamps that coordinate into
 * the minPos to maxPos range.
 */
using UnityEngine;

public sealed class DraggableHandle : MonoBehaviour {

	public int minPos;
	public int maxPos;
	
	private void Update() {
		
	}

	public void OnHorizontalDrag() {
		transform.position = new Vector3(Input.mousePosition.x, transform.position.y, transform.position.z);

		// With minPos 10 and maxPos 200, a mouse x of 250 ends at 200, and one of 4 ends at 10.
		if(transform.position.x > maxPos) transform.position = new Vector3(maxPos, transform.position.y, transform.position.z);
		if(transform.position.x < minPos) transform.position = new Vector3(minPos, transform.position.y, transform.position.z);
	}

	public void OnVerticalDrag() {
		transform.position = new Vector3(transform.position.x, Input.mousePosition.y, transform.position.z);
		
		if(transform.position.y > maxPos) transform.position = new Vector3(transform.position.x, maxPos, transform.position.z);
		if(transform.position.y < minPos) transform.position = new Vector3(transform.position.x, minPos, transform.position.z);
	}
}
