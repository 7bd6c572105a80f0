using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Used to display the number of "alive" agents since the last round
/// </summary>
[RequireComponent(typeof(Text))]
public sealed class ShowNumAgents : MonoBehaviour
{
    void Update () {
        gameObject.GetComponent<Text>().text = "Agents: " + GameObject.FindWithTag("AgentList").transform.childCount.ToString();
    }
}
