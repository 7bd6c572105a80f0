/*
 * Base behaviour for reproduction: when an agent's energy exceeds the threshold, it tries to
 * activate a pooled inactive agent in a random free neighbouring cell, copying its own traits, and
 * then lets the subclass mutate the offspring. Whether or not a birth happens, the parent's energy
 * is reset to its initial value.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Reproduce : AgentBehaviour {

	[Tooltip("Based on the payoff, the agents will gain energy. If energy levels are above this threshold, they will reproduce.")]
	public float reproduceThreshold; //< Threshold for reproduction
	protected List<Point> neighbors; //< List of neighbors

	/**
	 * Mutates an offspring and its attributes. Should be overridden
	 * in derived classes unless wanting the reproduction just as
	 * carbon copy.
	 */
	protected abstract void Mutate(AgentInfo offspring);

	/**
	 * Initializes the container required.
	 */
	private void Start() {
		neighbors = new List<Point>();
	}

	/**
	 * Checks periodically if this agent can reproduce and if so,
	 * proceeds to do so.
	 */
	private void FixedUpdate() {
		if(info.currentEnergy > reproduceThreshold) {
			AgentInfo birth = Repro();
			if(birth == null) return;
			Mutate(birth);
			// Recomputes the movement cost after Mutate, since a mutated move threshold changes
			// it.
			birth.AdjustMovementConsumption();
		}
	}

	/**
	 * Retrieves an agent from the unused agent pool and if possible, spawns it
	 * near its parent agent.
	 */
	private AgentInfo Repro() {
		info.env.GetEmptyNeighbors(info.position, neighbors);
		if(neighbors.Count == 0) {
			info.currentEnergy = info.initialEnergy;
			return null;
		}
		int rndNdx = (int)(Random.value * neighbors.Count);

		Transform inactiveAgents = GameObject.FindWithTag("InactiveAgents").transform;
		if(inactiveAgents.childCount == 0) {
			info.currentEnergy = info.initialEnergy;
			return null;
		}
		// Only the one randomly chosen cell is tested; if it is too rough, the attempt fails
		// without trying the other neighbours.
		if (info.env.GetProperty(neighbors[rndNdx]).movable < info.moveThreshold) {
			info.currentEnergy = info.initialEnergy;
			return null;
		}

		GameObject birth = inactiveAgents.GetChild(0).gameObject;
		AgentInfo birthInfo = birth.GetComponent<AgentInfo>();

		birth.SetActive(true);
		Point rndNeighbor = neighbors[rndNdx];

		// Moving the agent out of the InactiveAgents object removes it from the pool, so the next
		// birth takes a different child.
		birth.transform.parent = GameObject.FindWithTag("AgentList").transform;
		birthInfo.position = rndNeighbor;
		birthInfo.moveThreshold = info.moveThreshold;
		birthInfo.interactRange = info.interactRange;
		birthInfo.moveRange = info.moveRange;
		birthInfo.type = info.type;
		info.env.AddAgent(birthInfo);

		info.currentEnergy = info.initialEnergy;
		
		return birthInfo;
	}
}
