/*
 * Builds in code the whole object tree the simulation runs on: an environment with grid settings,
 * payoff table and setup, agent and mesh templates, UI texts and controls, and a camera. Every
 * object starts inactive. Those made through Root are listed, and only Activate switches them on,
 * so all fields must be set before Activate runs. Objects from Template and the mesh templates in
 * PropertyMesh never enter that list and stay inactive. They serve as sources handed to
 * SimulationSetup and to the grids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene that Unity would load, built in code: its objects are made inactive, their scripts added and set,
/// and Activate wakes them all at once. The hawk template carries the given Movement and Reproduce
/// (StupidMovement and ReproduceSingleParent by default); SimulationSetup makes every agent from it.
/// </summary>
public sealed class Scene {
	public readonly GameObject environment;
	public readonly GameObject agentList;
	public readonly GameObject inactiveAgents;
	public readonly GameObject hawk;
	public readonly GameObject dove;
	public readonly GameObject worm;
	public readonly GameObject propertyFrom; //< GridMesh of the property's current texture
	public readonly GameObject propertyTo; //< GridMesh of the property's next texture
	public readonly GameObject agentsMap; //< GridMesh whose mesh shows the agents through TextureVis
	public readonly GameObject numAgents;
	public readonly GameObject updateCount;
	public readonly GameObject envUpdateCount;
	public readonly GameObject meanMoveThreshold;
	public readonly GameObject[] payoffInputs = new GameObject[9];
	public readonly GameObject slider;
	public readonly GameObject handle;
	public readonly GameObject framesPerSecond;
	public readonly GameObject camera;

	/// <summary>
	/// Objects that Activate switches on, in the order they were made, so the environment comes
	/// first and the camera last.
	/// </summary>
	private readonly List<GameObject> roots = new List<GameObject>();

	public Scene(int sizeX, int sizeY, int numHawks, int numDoves, int numWorm, int seed, Type movement = null, Type reproduce = null) {
		Engine.NewScene();

		environment = Root("Environment", "Environment");
		Environment env = environment.AddComponent<Environment>();
		env.sizeX = sizeX;
		env.sizeY = sizeY;
		env.gridScale = 1f;
		env.timeSteps = new int[] { 10, 10 };
		// Each property gets three 8 by 8 grey gradients: the first two mirror each other and the
		// third is flat.
		env.moveableSequence = new Texture2D[] { Gradient("movable 0", 0.2f, 1f), Gradient("movable 1", 1f, 0.2f), Gradient("movable 2", 0.6f, 0.6f) };
		env.lightSequence = new Texture2D[] { Gradient("light 0", 0f, 1f), Gradient("light 1", 0.5f, 0.5f), Gradient("light 2", 1f, 0f) };
		env.nutrientSquence = new Texture2D[] { Gradient("nutrient 0", 1f, 0f), Gradient("nutrient 1", 0f, 1f), Gradient("nutrient 2", 0.3f, 0.3f) };
		// payoff[own type][other type] is internalPayoff[own + 3 * other]; types: hawk 0, dove 1, worm 2
		environment.AddComponent<PayoffRules>().internalPayoff = new float[] { -1f, 0f, -1f, 4f, 2f, 0f, 1f, 1f, 2f };
		// Only the hawk template takes the movement and reproduce overrides, with null picking the
		// defaults through ??. Doves and worms always get StupidMovement and
		// ReproduceSingleParent.
		hawk = Template("hawk", AgentTypes.Hawk, 0.5f, movement ?? typeof(StupidMovement), reproduce ?? typeof(ReproduceSingleParent));
		dove = Template("dove", AgentTypes.Dove, 0.3f, typeof(StupidMovement), typeof(ReproduceSingleParent));
		worm = Template("worm", AgentTypes.Worm, 0.6f, typeof(StupidMovement), typeof(ReproduceSingleParent));
		SimulationSetup setup = environment.AddComponent<SimulationSetup>();
		setup.numHawks = numHawks;
		setup.numDoves = numDoves;
		setup.numWorm = numWorm;
		setup.hawk = hawk;
		setup.dove = dove;
		setup.worm = worm;
		setup.useCustomSeed = true;
		setup.seed = seed;
		environment.AddComponent<SelectTexture>();
		environment.AddComponent<RandomExtensions>();
		agentList = Root("AgentList", "AgentList");
		inactiveAgents = Root("InactiveAgents", "InactiveAgents");

		// The three grids differ only in tag and posZ (0, -0.1, -0.2). Each copies size and scale
		// from env, so they cover the same cells. The agents map passes "Untagged", which also
		// names its objects "Untagged mesh" and "Untagged grid".
		propertyFrom = PropertyMesh("PropertyMeshFrom", 0f, env);
		propertyTo = PropertyMesh("PropertyMeshTo", -0.1f, env);
		agentsMap = PropertyMesh("Untagged", -0.2f, env);
		// TextureVis goes on the inactive mesh template, not on the grid object.
		agentsMap.GetComponent<GridMesh>().meshTemplate.AddComponent<TextureVis>();

		numAgents = UIText("Agents");
		numAgents.AddComponent<ShowNumAgents>();
		updateCount = UIText("FixedUpdates");
		updateCount.AddComponent<UpdateCount>();
		envUpdateCount = UIText("EnvUpdate");
		envUpdateCount.AddComponent<EnvUpdateCount>();
		// This root has no Text of its own; its three texts are separate roots.
		meanMoveThreshold = Root("MeanMoveThreshold");
		MeanMoveThreshold mean = meanMoveThreshold.AddComponent<MeanMoveThreshold>();
		mean.hawk = UIText("Hawk mean").GetComponent<Text>();
		mean.dove = UIText("Dove mean").GetComponent<Text>();
		mean.worm = UIText("Worm mean").GetComponent<Text>();
		// The nine inputs map row by row. For example, i = 5 gives rowIdx 5 / 3 = 1 and colIdx 5 %
		// 3 = 2. Each input gets its InputField before its PayoffInput.
		for (int i = 0; i < payoffInputs.Length; i++) {
			payoffInputs[i] = Root("Payoff " + i);
			payoffInputs[i].AddComponent<InputField>();
			PayoffInput input = payoffInputs[i].AddComponent<PayoffInput>();
			input.rowIdx = i / 3;
			input.colIdx = i % 3;
		}
		slider = Root("TransparentSlider");
		slider.AddComponent<TransparentSlider>();
		handle = Root("Handle");
		DraggableHandle drag = handle.AddComponent<DraggableHandle>();
		drag.minPos = 0;
		drag.maxPos = 200;
		framesPerSecond = Root("FramesPerSecond");
		framesPerSecond.AddComponent<FramesPerSecond>();
		camera = Root("Main Camera");
		// Starts at 10, inside the minSize 2 to maxSize 20 range set below.
		camera.AddComponent<Camera>().orthographicSize = 10f;
		ControlCamera control = camera.AddComponent<ControlCamera>();
		control.minSize = 2f;
		control.maxSize = 20f;
		control.minSpeed = 0.1f;
		control.maxSpeed = 1f;
	}

	/// <summary>
	/// Loads the scene: every object but the templates becomes active and its scripts have their Awake.
	/// </summary>
	public void Activate() {
		// Roots already active are unaffected, so calling this again wakes nothing new.
		foreach (GameObject root in roots) root.SetActive(true);
	}

	/// <summary>
	/// A texture whose grey runs from one value at its left to another at its right.
	/// </summary>
	public static Texture2D Gradient(string name, float left, float right) {
		// Clamp makes samples past an edge repeat the edge column instead of wrapping to the other
		// side.
		Texture2D tex = new Texture2D(8, 8);
		tex.name = name;
		tex.wrapMode = TextureWrapMode.Clamp;
		for (int x = 0; x < 8; x++) {
			// Column x gets its value by dividing by 7, so column 0 holds left and column 7 holds
			// right. For Gradient(0.2, 1), column 3 gets 0.2 + 0.8 * 3 / 7 ≈ 0.543. Every row
			// repeats the same value.
			float value = left + (right - left) * x / 7f;
			for (int y = 0; y < 8; y++) tex.SetPixel(x, y, new Color(value, value, value, 1f));
		}
		tex.Apply();
		return tex;
	}

	/// <summary>
	/// The object is deactivated before its tag and components are set, so no script on it wakes
	/// while it is half built.
	/// </summary>
	private static GameObject Inactive(string name, string tag) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.tag = tag;
		return go;
	}

	private GameObject Root(string name, string tag = "Untagged") {
		GameObject go = Inactive(name, tag);
		roots.Add(go);
		return go;
	}

	/// <summary>
	/// Types differ only in type and moveThreshold. All get 10 energy, move range 2, interact range
	/// 1, reproduce threshold 20 and fitness threshold 0. The template is not a root, so it stays
	/// inactive.
	/// </summary>
	private static GameObject Template(string name, AgentTypes type, float moveThreshold, Type movement, Type reproduce) {
		GameObject template = Inactive(name, "Untagged");
		AgentInfo info = template.AddComponent<AgentInfo>();
		info.type = type;
		info.initialEnergy = 10f;
		info.moveThreshold = moveThreshold;
		info.moveRange = 2;
		info.interactRange = 1;
		template.AddComponent(movement);
		template.AddComponent<Interact>();
		// A reproduce type that is not a Reproduce makes this cast throw. The deviation is set
		// only for ReproduceSingleParent or a type derived from it.
		Reproduce repro = (Reproduce)template.AddComponent(reproduce);
		repro.reproduceThreshold = 20f;
		if (repro is ReproduceSingleParent single) single.deviation = 0.05f;
		template.AddComponent<Death>().fitnessThreshold = 0f;
		return template;
	}

	/// <summary>
	/// The mesh template carries meshTag and stays inactive outside roots. Only the grid object is
	/// a root.
	/// </summary>
	private GameObject PropertyMesh(string meshTag, float posZ, Environment env) {
		GameObject template = Inactive(meshTag + " mesh", meshTag);
		template.AddComponent<MeshFilter>();
		template.AddComponent<MeshRenderer>();
		GameObject go = Root(meshTag + " grid");
		GridMesh grid = go.AddComponent<GridMesh>();
		grid.sizeX = env.sizeX;
		grid.sizeY = env.sizeY;
		grid.gridScale = env.gridScale;
		grid.posZ = posZ;
		grid.meshTemplate = template;
		return go;
	}

	private GameObject UIText(string name) {
		GameObject go = Root(name);
		go.AddComponent<Text>();
		return go;
	}
}
