/*
 * Owns the simulation grid: a 2D array of agent references plus per-cell properties read from
 * parallel sequences of movable, light and nutrient textures. Property values are blended from one
 * texture set to the next over a per-stage number of passes. A coroutine started from FixedUpdate
 * does each pass, spreading the work over frames and writing into one of two buffers while
 * GetProperty reads the other. Agents are placed, moved and removed through the Add/Move/Remove
 * methods, and behaviours query neighbourhoods for free cells or interaction partners.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Environment : MonoBehaviour {
	public int sizeX; //< Size of grid in x-Axis
	public int sizeY; //< Size of grid in z-Axis
	/// <summary>
	/// Number of interpolation passes for each transition between consecutive textures; stage k
	/// blends texture k into texture k + 1.
	/// </summary>
	public int[] timeSteps;
	public float gridScale; //< Scaling of grid for optimization only
	public Texture2D[] moveableSequence;
	public Texture2D[] lightSequence;
	public Texture2D[] nutrientSquence;

	/// <summary>
	/// Index of the texture pair being blended; once it reaches timeSteps.Length no more passes run
	/// and the last textures stay in effect.
	/// </summary>
	private int propertyState; //< Counter of property state
	private int fixedUpdates; //< Number of called fixed updates
	private int currentStep; //< Current time step of interpolation

	/// <summary>
	/// When true, UpdateGrid writes properties and GetProperty reads properties2, and the reverse
	/// when false, so GetProperty never returns the buffer the running pass is writing.
	/// </summary>
	private bool ping; //< Determines on which buffer to read from
	private bool updating; //< Whether an interpolation coroutine is still running

	private AgentInfo[][] grid; //< 2D array for agents

	private CellProperties[][] properties; //< 2D array for environment properties (active buffer)
	private CellProperties[][] properties2; //< 2D array for environment properties (passive buffer)
	private CellProperties[][] propertiesFrom; //< 2D array for the old environment properties
	private CellProperties[][] propertiesTo; //< 2D array for the new environment properties

	/**
	 * Intializes important environment data.
	 */
	private void Awake() {
		//Check whether input is valid
		if(moveableSequence.Length < 1) Debug.LogError("Environment: set at least one movement texture!");
		if(lightSequence.Length < 1) Debug.LogError("Environment: set at least one light texture!");
		if(nutrientSquence.Length < 1) Debug.LogError("Environment: set at least one nutrient texture!");
		if(moveableSequence.Length != lightSequence.Length || nutrientSquence.Length != moveableSequence.Length) Debug.LogError("Environment: the three texture array must have same length!");
		// Each timestep entry describes one transition, so n textures need n - 1 entries; these
		// checks only log, and Awake carries on.
		if(moveableSequence.Length - 1 != timeSteps.Length) Debug.LogError("Environment: Timesteps size must be texturearray lenght - 1!");

		InitGrid();
	}

	/**
	 * Periodically updates the environment property values.
	 */
	private void FixedUpdate() {
		// The coroutine runs synchronously up to its first yield and sets updating before
		// returning, so at most one pass is in flight.
		if(propertyState < timeSteps.Length && !updating) {
			StartCoroutine(UpdateGrid());
		}

		fixedUpdates++;
	}

	/**
	 * Initializes both 2D arrays for agents and environment properties.
	 * For the properties we also call LoadPropertiesFromTex() right away.
	 */
	private void InitGrid() {
		grid = new AgentInfo[sizeX][];

		for(int i = 0; i < sizeX; i++) {
			grid[i] = new AgentInfo[sizeY];

			for(int j = 0; j < sizeY; j++) {
				grid[i][j] = null;
			}
		}

		properties = new CellProperties[sizeX][];
		properties2 = new CellProperties[sizeX][];
		propertiesFrom = new CellProperties[sizeX][];
		propertiesTo = new CellProperties[sizeX][];

		for(int i = 0; i < sizeX; i++) {
			properties[i] = new CellProperties[sizeY];
			properties2[i] = new CellProperties[sizeY];
			propertiesFrom[i] = new CellProperties[sizeY];
			propertiesTo[i] = new CellProperties[sizeY];

			for(int j = 0; j < sizeY; j++) {
				properties[i][j] = null;
				// properties2 gets its own object built from a zero-filled array, because
				// LoadPropertiesFromTex refills only the other three arrays; it must exist before
				// the first pass writes into it.
				properties2[i][j] = new CellProperties(new float[3]);
				propertiesFrom[i][j] = null;
				propertiesTo[i][j] = null;
			}
		}

		LoadPropertiesFromTex();
	}

	/**
	 * Slice interpolation of environment properties.
	 */
	private IEnumerator UpdateGrid() {
		updating = true;
		// currentStep runs from 0 up to timeSteps[propertyState] inclusive. With a stage of 4, t
		// takes 0, 0.25, 0.5, 0.75 and 1 over five passes, and the sixth call advances the stage
		// instead.
		if(currentStep <= timeSteps[propertyState]) {
			float t = (float)currentStep / timeSteps[propertyState];
			
			// While ping is true GetProperty reads properties2, so this pass writes properties;
			// flipping ping afterwards hands the finished buffer to readers.
			if(ping) {
				for(int i = 0; i < sizeX; i++) {
					for(int j = 0; j < sizeY; j++) {
						properties[i][j].Interpolate(t, propertiesFrom[i][j], propertiesTo[i][j]);
					}

					// Yields after each column, so one pass over the grid takes sizeX frames.
					yield return null;
				}
				ping = false;
			} else {
				for(int i = 0; i < sizeX; i++) {
					for(int j = 0; j < sizeY; j++) {
						properties2[i][j].Interpolate(t, propertiesFrom[i][j], propertiesTo[i][j]);
					}

					yield return null;
				}
				ping = true;
			}
			
			currentStep++;
		} else {
			currentStep = 0;
			propertyState++;
			// Resets properties to the new start texture and loads the next target pair;
			// properties2 keeps its last interpolated values until a pass overwrites it.
			LoadPropertiesFromTex();
			
			SendMessage("UpdateEnvTextures"); //< This line only exists due to visualization reasons
		}
		updating = false;
	}

	/**
	 * Load properties from textures and stores both old and new environment properties.
	 */
	private void LoadPropertiesFromTex() {
		for (int i = 0; i < sizeX; i++) {
			for (int j = 0; j < sizeY; j++) {
				// Samples the red channel bilinearly at u = i / sizeX and v = j / sizeY; in a
				// 100-wide grid, column 50 samples u = 0.5.
				float m = MoveableFrom.GetPixelBilinear((float)i / sizeX, (float)j / sizeY).r;
				float l = LightFrom.GetPixelBilinear((float)i / sizeX, (float)j / sizeY).r;
				float n = NutrientFrom.GetPixelBilinear((float)i / sizeX, (float)j / sizeY).r;

				propertiesFrom[i][j] = new CellProperties(new float[3] { m, l, n });
				properties[i][j] = new CellProperties(new float[3] { m, l, n });

				m = MoveableTo.GetPixelBilinear((float)i / sizeX, (float)j / sizeY).r;
				l = LightTo.GetPixelBilinear((float)i / sizeX, (float)j / sizeY).r;
				n = NutrientTo.GetPixelBilinear((float)i / sizeX, (float)j / sizeY).r;

				propertiesTo[i][j] = new CellProperties(new float[3] { m, l, n });
			}
		}
	}

	public Texture2D MoveableFrom {
		get { return moveableSequence[propertyState]; }
	}
	public Texture2D MoveableTo {
		get {
			// Past the last stage the target clamps to the final texture; with three textures and
			// propertyState 2, both From and To return index 2.
			if(propertyState + 1 >= moveableSequence.Length) return moveableSequence[moveableSequence.Length - 1];
			return moveableSequence[propertyState + 1];
		}
	}
	
	public Texture2D LightFrom {
		get { return lightSequence[propertyState]; }
	}
	public Texture2D LightTo {
		get {
			if(propertyState + 1 >= lightSequence.Length) return lightSequence[lightSequence.Length - 1];
			return lightSequence[propertyState + 1];
		}
	}
	
	public Texture2D NutrientFrom {
		get { return nutrientSquence[propertyState]; }
	}
	public Texture2D NutrientTo {
		get {
			if(propertyState + 1 >= nutrientSquence.Length) return nutrientSquence[nutrientSquence.Length - 1];
			return nutrientSquence[propertyState + 1];
		}
	}

	/**
	 * Accessor for current time step. Allows read-only.
	 */
	public int CurrentTimeStep {
		// Gives the pass count of the running stage, the last stage's count once all stages are
		// done, and 1 when there are no stages.
		get {
			if(propertyState < timeSteps.Length) return timeSteps[propertyState];
			if(timeSteps.Length == 0) return 1;
			return timeSteps[timeSteps.Length - 1];
		}
	}
		
	/**
	 * Accessor for fixed update count. Allows read-only.
	 */
	public int FixedUpdateCount {
		get { return fixedUpdates; }
	}
		
	/**
	 * Accessor for current timesteps. Allows read-only.
	 */
	public int CurrentTimeSteps {
		get { return currentStep; }
	}

	/**
	 * Access for a specific agent through 2D array without bound checks
	 * @params pos gridposition
	 * @returns agent object (or NULL)
	 */
	public AgentInfo GetAgent(Point pos) {
		// Indexes the grid directly, so a position outside 0..sizeX-1 or 0..sizeY-1 throws.
		return grid[pos.x][pos.y];
	}

	/**
	 * Access for a specific agent through 2D array without bound checks
	 * @params pos gridposition
	 * @returns agent object (or NULL)
	 */
	public AgentInfo GetAgent(int x, int y) {
		return grid[x][y];
	}

	/**
	 * Retrieves environment properties of a grid position.
	 * @params pos gridposition
	 * @returns cell properties at given grid position
	 */
	public CellProperties GetProperty(Point pos) {
		if(ping) return properties2[pos.x][pos.y];
		return properties[pos.x][pos.y];
	}

	/**
	 * Access for a specific agent through 2D array with bound checks
	 * @params pos gridposition
	 * @returns agent object (or NULL)
	 */
	public AgentInfo TryGetAgent(Point pos) {
		if(pos.x < 0 || pos.x >= sizeX) return null;
		if(pos.y < 0 || pos.y >= sizeY) return null;
		return grid[pos.x][pos.y];
	}

	/**
	 * Access for a specific agent through 2D array with bound checks
	 * @params x x-coordinat of gridposition
	 * @params y y-coordinat of gridposition
	 * @returns agent object (or NULL)
	 */
	public AgentInfo TryGetAgent(int x, int y) {
		if(x < 0 || x >= sizeX) return null;
		if(y < 0 || y >= sizeY) return null;
		return grid[x][y];
	}

	/**
	 * Sets an agent at a grid position (direct access).
	 * @params agent agent to add
	 */
	public void AddAgent(AgentInfo agent) {
		grid[agent.position.x][agent.position.y] = agent;
	}

	/**
	 * Sets an agent at a grid position (direct access with bounds checking).
	 * @params agent agent to add
	 * @returns true on success or false on failure
	 */
	public bool TryAddAgent(AgentInfo agent) {
		if(agent.position.x < 0 || agent.position.x >= sizeX) return false;
		if(agent.position.y < 0 || agent.position.y >= sizeY) return false;
		if(grid[agent.position.x][agent.position.y] != null) return false;
		// Refuses a cell whose movable value is below the agent's threshold, for example movable
		// 0.4 against a threshold of 0.5; this reads properties directly instead of the buffer
		// chosen by ping.
		if(properties[agent.position.x][agent.position.y].movable < agent.moveThreshold) return false;
		grid[agent.position.x][agent.position.y] = agent;
		return true;
	}

	/**
	 * Removes an agent at a grid position (direct access).
	 * @params pos gridposition
	 */
	public void RemoveAgent(Point pos) {
		grid[pos.x][pos.y] = null;
	}

	/**
	 * Removes an agent at a grid position (direct access with bounds checking).
	 * @params pos gridposition
	 */
	public void TryRemoveAgent(Point pos) {
		if(pos.x < 0 || pos.x >= sizeX) return;
		if(pos.y < 0 || pos.y >= sizeY) return;
		grid[pos.x][pos.y] = null;
	}

	/**
	 * Moves agent from one position to another position of the grid (with bounds checking).
	 * @params from current agent position
	 * @params to new agent position
	 */
	public void TryMoveAgent(Point from, Point to) {
		TryMoveAgent(grid[from.x][from.y], to);
	}

	/**
	 * Moves agent from one position to another position of the grid (with bounds checking).
	 * Same function as above but given other parameters to avoid array access
	 * @params agent agent to move
	 * @params to new agent position
	 */
	public void TryMoveAgent(AgentInfo agent, Point to) {
		Point from = agent.position;
		// The agent leaves its old cell first so the occupancy check in TryAddAgent does not see
		// it; if the target is refused, the agent goes back to its old position.
		TryRemoveAgent(agent.position);
		agent.position = to;
		if(!TryAddAgent(agent)) {
			agent.position = from;
			AddAgent(agent);
		}
	}

	/**
	 * Moves agent from one position to another position of the grid (direct access).
	 * No bounds are checked.
	 * @params agent agent to move
	 * @params to new agent position
	 */
	public void MoveAgent(AgentInfo agent, Point to) {
		// No bounds, occupancy or movability checks are made: any agent reference at the target is
		// overwritten in the grid, and the old cell is cleared.
		RemoveAgent(agent.position);
		agent.position = to;
		AddAgent(agent);
	}

	/**
	 * Retrieves a list of all neighbors of a position.
	 * @params pos grid position to start from
	 * @params neighbors the list of return
	 */
	public void GetEmptyNeighbors(Point pos, List<Point> neighbors) {
		// Clears the caller's list so it can be reused across calls without allocating.
		neighbors.Clear();

		// x and y run 0..2 and are shifted by -1 to visit the eight surrounding cells, skipping
		// the centre and anything off the grid; a corner cell yields at most three points.
		for(int x = 0; x < 3; x++) {
			for(int y = 0; y < 3; y++) {
				if(x == 1 && y == 1) continue;
				if(pos.x + (x - 1) < 0 || pos.x + (x - 1) >= sizeX) continue;
				if(pos.y + (y - 1) < 0 || pos.y + (y - 1) >= sizeY) continue;
				if(grid[pos.x + (x - 1)][pos.y + (y - 1)] == null) neighbors.Add(new Point(pos.x + (x - 1), pos.y + (y - 1)));
			}
		}
	}

	/**
	 * Retrieves a list of all neighbors of a position.
	 * @params pos grid position to start from
	 * @params neighbors the list of return
	 */
	public void GetNeighbors(Point pos, List<AgentInfo> neighbors) {
		neighbors.Clear();

		for(int x = 0; x < 3; x++) {
			for(int y = 0; y < 3; y++) {
				if(x == 1 && y == 1) continue;
				if(pos.x + (x - 1) < 0 || pos.x + (x - 1) >= sizeX) continue;
				if(pos.y + (y - 1) < 0 || pos.y + (y - 1) >= sizeY) continue;
				// Returns only occupied cells whose agent has not yet interacted, so each agent
				// takes part in at most one exchange until its flag is cleared.
				if(grid[pos.x + (x - 1)][pos.y + (y - 1)] != null && !grid[pos.x + (x - 1)][pos.y + (y - 1)].interacted) neighbors.Add(grid[pos.x + (x - 1)][pos.y + (y - 1)]);
			}
		}
	}
}
