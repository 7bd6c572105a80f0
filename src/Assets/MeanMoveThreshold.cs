/*
 * Averages the move threshold of hawk, dove and worm agents under the AgentList object and writes
 * each mean to its own Text label.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class MeanMoveThreshold : MonoBehaviour {

	public Text hawk;
	public Text dove;
	public Text worm;

	private Transform agents;
	
	private void Start() {
		agents = GameObject.FindWithTag("AgentList").transform;
	}

	public void CalculateMeanValues() {
		int hCount = 0;
		int dCount = 0;
		int wCount = 0;
		float hMt = 0f;
		float dMt = 0f;
		float wMt = 0f;

		// Only direct children of the agent list are counted.
		for(int i = 0; i < agents.childCount; i++) {
			AgentInfo info = agents.GetChild(i).GetComponent<AgentInfo>();

			if(info.type == AgentTypes.Hawk) {
				hMt += info.moveThreshold;
				hCount++;
			}
			if(info.type == AgentTypes.Dove) {
				dMt += info.moveThreshold;
				dCount++;
			}
			if(info.type == AgentTypes.Worm) {
				wMt += info.moveThreshold;
				wCount++;
			}
		}

		// A type with no agents divides zero by zero, giving NaN in its label.
		hMt /= hCount;
		dMt /= dCount;
		wMt /= wCount;

		hawk.text = hMt.ToString();
		dove.text = dMt.ToString();
		worm.text = wMt.ToString();
	}
}
