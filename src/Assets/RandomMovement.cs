using UnityEngine;

public sealed class RandomMovement : Movement {

	private AgentInfo self; //< Link to self (component)

	private void Start() {
	}

	private void FixedUpdate() {
		Move();
	}

	/**
	 * Picks a random cell within the move range and moves there when it is
	 * on the grid, free and movable enough for this agent.
	 */
	protected override void Move() {
		info.interacted = false;

		Point target = new Point(info.position.x + (int)(Random.value * (2 * info.moveRange + 1)) - info.moveRange, info.position.y + (int)(Random.value * (2 * info.moveRange + 1)) - info.moveRange);

		if(target.x < 0 || target.x >= info.env.sizeX || target.y < 0 || target.y >= info.env.sizeY) return;
		if(info.env.TryGetAgent(target) != null || info.env.GetProperty(target).movable < info.moveThreshold) return;

		info.env.MoveAgent(info, target);
		info.currentEnergy -= basicConsumption;
	}
}
