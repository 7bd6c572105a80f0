/*
 * Swaps the textures on the two property meshes between three pairs held by the Environment:
 * movable, light and nutrient. Start finds the Environment and both renderers by tag and shows the
 * movable pair. Each Set method assigns one pair and records its index. UpdateEnvTextures
 * reassigns the pair for that index, so the meshes show whatever textures the Environment holds
 * now. Start must run first, since the other methods use its cached references.
 */
using UnityEngine;

/// <summary>
/// This class is responsible for switching between the different textures for an UI editor with multiple slides
/// </summary>
public class SelectTexture : MonoBehaviour {
    Environment env;
    MeshRenderer renFrom;
    MeshRenderer renTo;
    TextureVis vis;
    /// <summary>
    /// Index of the pair on display: 0 movable, 1 light, 2 nutrient. UpdateEnvTextures reads it to
    /// know which pair to reload.
    /// </summary>
    int selectedTexture;

    void Start() {
        env = GameObject.FindWithTag("Environment").GetComponent<Environment>();
        renFrom = GameObject.FindWithTag("PropertyMeshFrom").GetComponent<MeshRenderer>();
        renFrom.material.mainTexture = env.MoveableFrom;
        renTo = GameObject.FindWithTag("PropertyMeshTo").GetComponent<MeshRenderer>();
        renTo.material.mainTexture = env.MoveableTo;
        selectedTexture = 0;
    }

    public void SetMovable() {
        Debug.Log(renFrom.material.mainTexture.name);
        renFrom.material.mainTexture = env.MoveableFrom;
        renTo.material.mainTexture = env.MoveableTo;
        Debug.Log(renFrom.material.mainTexture.name);
        selectedTexture = 0;
    }

    public void SetLight() {
        Debug.Log(renFrom.material.mainTexture.name);
        renFrom.material.mainTexture = env.LightFrom;
        renTo.material.mainTexture = env.LightTo;
        Debug.Log(renFrom.material.mainTexture.name);
        selectedTexture = 1;
    }

    public void SetNutrient() {
        Debug.Log(renFrom.material.mainTexture.name);
        renFrom.material.mainTexture = env.NutrientFrom;
        renTo.material.mainTexture = env.NutrientTo;
        Debug.Log(renFrom.material.mainTexture.name);
        selectedTexture = 2;
    }

    /// <summary>
    /// Method called after the interpolation in the environment finished
    /// </summary>
    public void UpdateEnvTextures() {
        Debug.Log("updated textures after finished interpolation");
        // Reading the textures again from env lets the meshes show any texture objects the
        // Environment has replaced. Any index other than 0 to 2 leaves both textures unchanged.
        switch (selectedTexture) {
            case 0:
                renFrom.material.mainTexture = env.MoveableFrom;
                renTo.material.mainTexture = env.MoveableTo;
                break;
            case 1:
                renFrom.material.mainTexture = env.LightFrom;
                renTo.material.mainTexture = env.LightTo;
                break;
            case 2:
                renFrom.material.mainTexture = env.NutrientFrom;
                renTo.material.mainTexture = env.NutrientTo;
                break;
            default:
                break;
        }
    }
}
