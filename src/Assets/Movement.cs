using UnityEngine;

public abstract class Movement : AgentBehaviour {
	protected float basicConsumption = 0f; // < Value on how to much energy this agents consumes with a move operation

	protected Point[] neighbors; //< Precalculated neighbor points

	/**
	 * Will be overwritten by the actual movement script
	 */
	protected abstract void Move();

	/**
	 * Accessor for basic consumption. Allows to set basic consumption.
	 */
	public float BasicConsumption {
		get { return basicConsumption; }
		set { basicConsumption = value; }
	}
}
