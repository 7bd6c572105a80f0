/*
 * Reproduction whose offspring keep the parent's copied traits unchanged.
 */
using UnityEngine;

public class ReproduceDefault : Reproduce {

	/**
	 * Carbon copy.
	 */
	protected override void Mutate(AgentInfo offspring) {
	}
}
