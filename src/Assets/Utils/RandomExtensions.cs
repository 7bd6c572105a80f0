using UnityEngine;

public class RandomExtensions : MonoBehaviour
{
    public bool useSeed;  // So we can use a fixed seed via Unity's inspector
    public int seed;
    private bool hasDeviate = false;  // Keeps state for Gaussian generation
    private float storedDeviate;
    public static RandomExtensions Instance { get; private set; }

    void Awake()
    {
        Instance = this;
        if (useSeed)
        {
            Random.seed = seed;
        }
    }

    /// <summary>
    /// Produce a normally distributed random sample
    /// Box-Muller approach
    /// </summary>
    public float NextFloatGausian(float mu, float sigma)
    {
        if (sigma <= 0) Debug.LogError("RandomExtensions: sigma must be greater than zero");

        if (hasDeviate)
        {
            hasDeviate = false;
            return storedDeviate * sigma + mu;
        }

        float u, v, s;
        do
        {
            // picks a point at random inside the unit circle
            u = 2.0f * Random.value - 1.0f;
            v = 2.0f * Random.value - 1.0f;
            s = u * u + v * v;
        } while ((s >= 1.0f) || (s == 0.0f));

        // 2 values are generated but only 1 returned. Our generator is stateful
        // so the second value is kept until next call.
        float mul = Mathf.Sqrt(-2.0f * Mathf.Log(s) / s);
        storedDeviate = v * mul;
        hasDeviate = true;
        return u * mul * sigma + mu;
    }
}
