/*
 * Shows the environment's current time step count in this object's Text label, refreshed every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class EnvUpdateCount : MonoBehaviour {

	private Environment env;
	private Text text;
	
	private void Start () {
		env = GameObject.FindWithTag("Environment").GetComponent<Environment>();
		text = gameObject.GetComponent<Text>();
	}
	
	private void Update () {
		text.text = "EnvUpdate: " + env.CurrentTimeSteps;
	}
}
