using System;
using UnityEngine;

/// <summary>
/// This class controls the transparency of the textures and manages the interpolation between the textures on both ends of the editor
/// </summary>
public class TransparentSlider : MonoBehaviour {
    Environment env;
    MeshRenderer renFrom;
    MeshRenderer renTo;
    float val;

    void Start() {
        env = GameObject.FindWithTag("Environment").GetComponent<Environment>();
        renFrom = GameObject.FindWithTag("PropertyMeshFrom").GetComponent<MeshRenderer>();
        renFrom.material.color = new Color(1, 1, 1, 0);
        renTo = GameObject.FindWithTag("PropertyMeshTo").GetComponent<MeshRenderer>();
        renTo.material.color = new Color(1, 1, 1, 0);
    }

    private void FixedUpdate() {
        float percent = env.CurrentTimeSteps / (float)env.CurrentTimeStep;
        renFrom.material.color = new Color(1, 1, 1, val);
        renTo.material.color = new Color(1, 1, 1, percent * val);
    }

    public void SetAlphaValue(float value) {
        val = value;
        float percent = env.CurrentTimeSteps / (float) env.CurrentTimeStep;
        renFrom.material.color = new Color(1, 1, 1, val);
        renTo.material.color = new Color(1, 1, 1, percent * val);
    }
}
