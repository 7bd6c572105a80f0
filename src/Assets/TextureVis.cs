/*
 * Paints the environment grid into a texture and shows it on this object's renderer. Each cell is
 * one pixel: black when empty, and red, blue or green for Hawk, Dove or Worm. Start finds the
 * object tagged Environment, copies its size, and builds and assigns the texture. FixedUpdate then
 * repaints every pixel on each physics step, using the env and tex that Start set up.
 */
using System;
using UnityEngine;

/// <summary>
/// The different types that an agent can have
/// </summary>
public enum AgentTypes {
    Hawk, Dove, Worm
}

/// <summary>
/// This modul is responsible to display the content of the map with different colors
/// the mesh element needs to have at least width and height 1
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class TextureVis : MonoBehaviour {
    /// <summary>
    /// Set it to true if you want to use billinear filter (interpolation)
    /// prefereable for the heat map property
    /// </summary>
    public bool billinearFilter;
    Texture2D tex;
    Environment env;
    int sizeX;
    int sizeY;

    public Texture2D Tex {
        get {
            return tex;
        }
    }

    void Start() {
        env = GameObject.FindWithTag("Environment").GetComponent<Environment>();
        sizeX = env.sizeX;
        sizeY = env.sizeY;
        // No mipmap chain is created, so each texel keeps an exact cell colour. Pixel (0,0) is the
        // bottom-left corner, matching UV (0,0) on the quad.
        tex = new Texture2D(env.sizeX, env.sizeY, TextureFormat.ARGB32, false);
        for (int x = 0; x < sizeX; x++) {
            for (int y = 0; y < sizeY; y++) {
                // Black is written first, so an empty cell, or one whose agent type no case
                // matches, stays black.
                tex.SetPixel(x, y, Color.black);
                if (env.GetAgent(new Point(x, y)) != null) {
                    switch (env.GetAgent(new Point(x, y)).type) {
                        case AgentTypes.Hawk:
                            tex.SetPixel(x, y, Color.red);
                            break;
                        case AgentTypes.Dove:
                            tex.SetPixel(x, y, Color.blue);
                            break;
                        case AgentTypes.Worm:
                            tex.SetPixel(x, y, Color.green);
                            break;
                    }
                }
            }
        }

        // SetPixel changes only the CPU copy, and Apply uploads it to the GPU. FixedUpdate repeats
        // this on every step.
        tex.Apply();
        MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
        mr.material.mainTexture = tex;

        if (billinearFilter) {
            mr.material.mainTexture.filterMode = FilterMode.Bilinear;
        } else {
            // Point filtering keeps each cell a sharp square instead of blending it with its
            // neighbours.
            mr.material.mainTexture.filterMode = FilterMode.Point;
        }
        // Clamp stops bilinear sampling at one edge from pulling in colours from the opposite
        // edge.
        mr.material.mainTexture.wrapMode = TextureWrapMode.Clamp;
    }


    private void FixedUpdate() {
        for (int x = 0; x < sizeX; x++) {
            for (int y = 0; y < sizeY; y++) {
                tex.SetPixel(x, y, Color.black);
                if (env.GetAgent(x, y) != null) {
                    switch (env.GetAgent(x, y).type) {
                        case AgentTypes.Hawk:
                            tex.SetPixel(x, y, Color.red);
                            break;
                        case AgentTypes.Dove:
                            tex.SetPixel(x, y, Color.blue);
                            break;
                        case AgentTypes.Worm:
                            tex.SetPixel(x, y, Color.green);
                            break;
                    }
                }
            }
        }

        tex.Apply();
    }
}
