using UnityEngine;

public class ReproduceSingleParent : Reproduce {

	public float deviation; //< Controls how much an offspring deviates from its parents gene.
	
	/**
	 * Slightly changes the move threshold of a child agent
	 * based on the parents move threshold value.
	 */
	protected override void Mutate(AgentInfo offspring) {
		offspring.moveThreshold += RandomExtensions.Instance.NextFloatGausian(0f, deviation);
	}
}
