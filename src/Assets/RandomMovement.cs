using UnityEngine;

public sealed class RandomMovement : Movement {

	private AgentInfo self; //< Link to self (component)

	private void Start() {
	}

	private void FixedUpdate() {
		Move();
	}

	protected override void Move() {
	}
}
