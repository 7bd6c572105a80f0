using UnityEngine;
using UnityEngine.UI;

public class PayoffInput : MonoBehaviour {

	public int rowIdx; //< Which value (row)
	public int colIdx; //< Which value (column)

	private PayoffRules payoff; //< Link to payoff rules object

	/**
	 * Initialize required stuff.
	 */
	private void Start() {
		payoff = GameObject.FindWithTag("Environment").GetComponent<PayoffRules>();
		gameObject.GetComponent<InputField>().text = payoff.payoff[rowIdx][colIdx].ToString();
	}

	/**
	 * Parses a inputfield value to a change of a payoff map field.
	 */
	public void ChangePayoff(string input) {
		float value = 0f;
		if(float.TryParse(input, out value)) {
			payoff.payoff[rowIdx][colIdx] = value;
			gameObject.GetComponent<InputField>().text = payoff.payoff[rowIdx][colIdx].ToString();
		}
	}
}
