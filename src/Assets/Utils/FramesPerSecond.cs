/*
 * Shows a smoothed frame rate in a label near the top right of the screen. Update accumulates
 * per-frame rates until updateFrequency seconds of unscaled time have passed. It then stores their
 * mean in framerate along with a one-decimal string, which OnGUI draws on each GUI pass.
 */
using UnityEngine;


[AddComponentMenu("Utilities/Frames Per Second")]
public sealed class FramesPerSecond : MonoBehaviour {
    /// <summary>
    /// Determines whether to show the FPS on UI or not
    /// </summary>
    [Tooltip("If 'true', the framerate will be shown in the top right of the screen.")]
    public bool showFramesPerSecond = true;
    /// <summary>
    /// How often should the value be updated
    /// </summary>
    [Tooltip("Determines how often the FPS gets updated.")]
    public float updateFrequency = 0.4f;
    /// <summary>
    /// Color of the text on the UI used
    /// </summary>
    [Tooltip("Sets the font color.")]
    public Color fontColor = Color.white;
    
    private string framerateStr;
    private float framerate;
    private float accumulated;
    private float timeLeft;
    private int frames;

    // https://docs.unity3d.com/Manual/StyledText.html
    private Rect position = new Rect(0, 0, 110, 30);

    /// <summary>
    /// Get the current FPS value
    /// </summary>
    public float Framerate {
        get { return framerate; }
    }


    void Start() {
        DontDestroyOnLoad(this);
        position.x = Screen.width - position.width - 18f;
        position.y = 10f;
        accumulated = 0f;
        timeLeft = updateFrequency;
        frames = 0;
    }

    void Update() {
        timeLeft -= Time.unscaledDeltaTime;
        // The reading is the mean of per-frame rates, not frames divided by elapsed time. Frames
        // of 0.01 and 0.03 seconds give (100 + 33.3) / 2 = 66.7, where 2 / 0.04 would give 50.
        accumulated += 1f / Time.unscaledDeltaTime;
        frames++;

        // Update on certain interval
        if (timeLeft <= 0) {
            framerate = accumulated / frames;
            framerateStr = string.Format("{0:f1}", framerate);

            accumulated = 0f;
            // Any overshoot below zero is discarded, so each window lasts a full interval from the
            // frame that closed the last one.
            timeLeft = updateFrequency;
            frames = 0;
        }
    }

    void OnGUI() {
        if (!showFramesPerSecond) {
            return;
        }

        GUI.contentColor = fontColor;
        GUI.Label(position, string.Format("<b><size=24>FPS: {0}</size></b>", framerateStr));
    }
}
