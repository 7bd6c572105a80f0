/*
 * Moves its agent each fixed step one cell in a random direction among the eight neighbours, only
 * onto free, in-bounds cells whose movable value meets the agent's threshold. Each completed move
 * costs the basic consumption in energy.
 */
using UnityEngine;

public sealed class StupidMovement : Movement {

	/**
	 * Initializes the neighbors point array once on the start.
	 */
	private void Start() {
		neighbors = new Point[8];
		neighbors[0] = new Point(-1, -1);
		neighbors[1] = new Point(1, 1);
		neighbors[2] = new Point(1, -1);
		neighbors[3] = new Point(-1, 1);
		neighbors[4] = new Point(0, 1);
		neighbors[5] = new Point(0, -1);
		neighbors[6] = new Point(1, 0);
		neighbors[7] = new Point(-1, 0);
	}

	private void FixedUpdate() {
		Move();
	}

	/**
	 * Picks a random neighbor from the neighbors point array and checks
	 * if it is possible to move to it (close to the wall). If possible,
	 * update the entry within the Environment 2D array with the new position
	 * of this agent.
	 */
	protected override void Move() {
		// Clearing the flag each step lets the agent interact again.
		info.interacted = false;

		// The modulo maps a random value of exactly 1.0 (index 8) back to 0.
		int rndNdx = (int)(Random.value * 8f) % 8;
		Point target = new Point(info.position.x + neighbors[rndNdx].x, info.position.y + neighbors[rndNdx].y);

		if(target.x < 0 || target.x >= info.env.sizeX) return;
		if(target.y < 0 || target.y >= info.env.sizeY) return;
		if(info.env.TryGetAgent(target) != null) return;
		if(info.env.GetProperty(target).movable < info.moveThreshold) return;

		info.env.MoveAgent(info, target);
		info.currentEnergy -= basicConsumption;
	}
}
