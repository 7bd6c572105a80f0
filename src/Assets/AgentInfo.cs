/*
 * Holds one agent's shared state (grid position, energy, type, ranges, interaction flag), which
 * its behaviour components read and change through their info link. On wake it copies initial
 * energy into current energy and derives the movement cost from the move threshold.
 */
using UnityEngine;

public class AgentInfo : MonoBehaviour {

	public Environment env; //< Link to common environment
	public Point position; //< Agents's position
	public float initialEnergy; //< Initial energy at birth
	public float currentEnergy; //< Actual energy level
	[Tooltip("The threshold, which fields cannot be moved at, where 1 is easy to move and 0 unmovable")]
	public float moveThreshold; //< Calculated move threshold, unique for each agent
	public AgentTypes type; //< Agents's type: hawk, dove or worm
	public int moveRange;
	public int interactRange;
	public bool interacted;
	/**
	 * Retrieves all the references.
	 */
	private void Awake() {
		env = GameObject.FindWithTag("Environment").GetComponent<Environment>();
		currentEnergy = initialEnergy;
		interacted = false;
		AdjustMovementConsumption();
	}
	
	/**
	 * Adjusts the movementconsumption of the movement
	 * behaviour depending on the calculated move threshold
	 * of this agent.
	 */
	public void AdjustMovementConsumption() {
		// Higher thresholds make moves cheaper: a threshold of 0.3 gives a basic consumption of
		// 0.7.
		gameObject.GetComponent<Movement>().BasicConsumption = 1f - moveThreshold;
	}
}
