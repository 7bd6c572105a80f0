using UnityEngine;

public class Death : AgentBehaviour {

	[Tooltip("If the fitness of this agent falls below this value, it gets erased.")]
	public float fitnessThreshold = 0f; //< Threshold for death
	/**
	 * Periodically checks the fitness value of this agent
	 * and when falls below the death threshold, the agent
	 * gets deactivated and reset into a the unused agent pool.
	 */
	private void FixedUpdate() {
		if(info.currentEnergy < fitnessThreshold) {
			info.env.RemoveAgent(info.position); //< This agent is not part of the common agent list anymore
			gameObject.SetActive(false); //< So the agent is not displayed anymore
			gameObject.transform.parent = GameObject.FindWithTag("InactiveAgents").transform; //< Place this agent in the unused agent pool
		}
	}
}
