using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does Unity's part. It builds the simulation's scene, presses Play as a user would, plays it frame
/// by frame and prints what the UI texts show; at the end it presses the mean button.
/// </summary>
public static class Program {
	private const int SizeX = 12;
	private const int SizeY = 12;
	private const int Hawks = 10;
	private const int Doves = 10;
	private const int Worms = 10;
	private const int Seed = 7;
	private const float FrameLength = 0.05f; //< Seconds a frame: 4 frames a fixed step of 0.2 s
	private const int Frames = 600;
	private const int PrintEvery = 100;

	public static void Main() {
		Scene scene = new Scene(SizeX, SizeY, Hawks, Doves, Worms, Seed);
		scene.Activate();
		Engine.PlayFrame(FrameLength);
		scene.environment.GetComponent<SimulationSetup>().PlaySimulation();

		for (int frame = 1; frame <= Frames; frame++) {
			Engine.PlayFrame(FrameLength);
			if (frame % PrintEvery == 0) Debug.Log(Shown(scene.numAgents) + "  " + Shown(scene.updateCount) + "  " + Shown(scene.envUpdateCount));
		}

		MeanMoveThreshold mean = scene.meanMoveThreshold.GetComponent<MeanMoveThreshold>();
		mean.CalculateMeanValues();
		Debug.Log("Mean move threshold: hawks " + mean.hawk.text + ", doves " + mean.dove.text + ", worms " + mean.worm.text);
	}

	private static string Shown(GameObject ui) {
		return ui.GetComponent<Text>().text;
	}
}
