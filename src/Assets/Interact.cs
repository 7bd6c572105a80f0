/*
 * Once per fixed step, an agent that has not yet interacted picks one random neighbour that has
 * not either. Each gains energy from the payoff table row for its own type against the other's
 * type. Both are then flagged, so neither interacts again until its flag is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class Interact : AgentBehaviour {

	private PayoffRules payoff; //< Payoffrules retrieved from environment object
	private List<AgentInfo> neighbors; //< All agents which are a neighbor

	private void Start() {
		payoff = info.env.GetComponent<PayoffRules>();
		neighbors = new List<AgentInfo>();
	}

	private void FixedUpdate() {
		if(info.interacted) return;

		info.env.GetNeighbors(info.position, neighbors);
		if(neighbors.Count == 0) return;
		int rndNdx = (int)(Random.value * neighbors.Count);
		AgentInfo neighbor = neighbors[rndNdx];

		info.currentEnergy += payoff.payoff[(int)info.type][(int)neighbor.type];
		neighbor.currentEnergy += payoff.payoff[(int)neighbor.type][(int)info.type];
		info.interacted = true;
		neighbor.interacted = true;
	}
}
