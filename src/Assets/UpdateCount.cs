using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used to display the numbr of FixedUpdates of the environment
/// </summary>
public sealed class UpdateCount : MonoBehaviour
{
    Environment env;
    Text text;

    void Start() {
        env = GameObject.FindWithTag("Environment").GetComponent<Environment>();
        text = gameObject.GetComponent<Text>();
    }

    void Update() {
        text.text = "FixedUpdates: " + env.FixedUpdateCount;
    }
}
