using UnityEngine;

public class PayoffRules : MonoBehaviour {
	public float[][] payoff; //< Actual payoff map

	public float[] internalPayoff; //< Used to display payoff map in Unity GUI, as nested arrays are not possible to display

	/**
	 * Transforms 1D Array to 2D nested arrays.
	 */
	private void Awake() {
		InitializePayOff();
	}

	/**
	 * Transforms 1D Array to 2D nested arrays.
	 */
	public void InitializePayOff() {
		payoff = new float[3][];

		for (int x = 0; x < 3; x++) {
			payoff[x] = new float[3];

			for (int y = 0; y < 3; y++) {
				payoff[x][y] = internalPayoff[x + y * 3];
			}
		}
	}
}
