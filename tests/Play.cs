/*
 * Helpers that drive a Scene through the Engine as the player would. Started plays one frame so
 * every Start runs, then unpauses the scene with a fixed step of 0.25 s. Steps then counts
 * progress in the Environment's FixedUpdateCount, not in frames. Errors swaps Console.Error to
 * capture what is written there, and puts the old writer back even when the action throws.
 */
using System;
using System.IO;
using UnityEngine;

// The scene is one for the whole process, as in Unity: tests take turns.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the start's scene as its program does.
/// </summary>
static class Play {
	/// <summary>
	/// Loads the scene, plays its first frame (SimulationSetup.Start pauses it) and presses Play, with fixed steps
	/// of 1/4 s.
	/// </summary>
	public static Scene Started(Scene scene) {
		scene.Activate();
		Engine.PlayFrame(1f / 32f);
		SimulationSetup setup = scene.environment.GetComponent<SimulationSetup>();
		setup.PlaySimulation();
		setup.SetFixedDeltaTime(0.25f);
		return scene;
	}

	/// <summary>
	/// Plays frames of 1/32 s until the given number of fixed steps more have run.
	/// </summary>
	public static void Steps(Scene scene, int steps) {
		Environment env = scene.environment.GetComponent<Environment>();
		// The target counts from now. At 1/32 s a frame and 0.25 s a step, one step takes eight
		// frames.
		int until = env.FixedUpdateCount + steps;
		while (env.FixedUpdateCount < until) Engine.PlayFrame(1f / 32f);
	}

	/// <summary>
	/// Makes every cell movable, and keeps the agents from reproducing or dying.
	/// </summary>
	public static Scene Calm(Scene scene) {
		Texture2D open = Scene.Gradient("open", 1f, 1f);
		// Three copies of one texture, so every phase of the sequence holds the same movability.
		scene.environment.GetComponent<Environment>().moveableSequence = new Texture2D[] { open, open, open };
		// Thresholds far out of reach: 1000 energy to reproduce, and -1000 below which an agent
		// dies.
		scene.hawk.GetComponent<Reproduce>().reproduceThreshold = 1000f;
		scene.hawk.GetComponent<Death>().fitnessThreshold = -1000f;
		return scene;
	}

	/// <summary>
	/// What the action logs as errors.
	/// </summary>
	public static string Errors(Action action) {
		TextWriter before = Console.Error;
		StringWriter errors = new StringWriter();
		Console.SetError(errors);
		try {
			action();
		} finally {
			Console.SetError(before);
		}
		return errors.ToString();
	}

	public static AgentInfo Agent(Scene scene, int index) {
		return scene.agentList.transform.GetChild(index).GetComponent<AgentInfo>();
	}
}
