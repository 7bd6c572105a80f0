using UnityEngine;

public class AgentBehaviour : MonoBehaviour {

	protected AgentInfo info; //< Cached agent information

	/**
	 * Saves the components object required.
	 */
	private void Awake() {
		info = gameObject.GetComponent<AgentInfo>();
	}
}
