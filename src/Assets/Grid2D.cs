/*
 * Draws the grid as a single mesh of sizeX by sizeY quads and keeps its own 2D array of agent
 * GameObjects, placing each one at its cell's world position when it is added. This array is
 * separate from the one in Environment, so changes made there do not show here unless these
 * methods are also called. Neighbour queries scan the eight surrounding cells, either into a new
 * list or into one the caller supplies.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class Grid2D : MonoBehaviour {
	public int sizeX; //< Size of grid in x-Axis
	public int sizeY; //< Size of grid in z-Axis
	public float gridScale; //< Scaling of grid for optimization only
	public GameObject meshTemplate; //< Grid template with surface for optimization only

	private GameObject[][] grid; //< 2D array for optimization only

	/**
	 * Use only for CUSTOM optimized for visual representation of this grid!
	 */
	private void Awake() {
		grid = new GameObject[sizeX][];
		
		for(int x = 0; x < sizeX; x++) {
			grid[x] = new GameObject[sizeY];
			
			for(int y = 0; y < sizeY; y++) {
				grid[x][y] = null;
			}
		}

		// Create mesh for grid surface
		int vertX = sizeX + 1;
		// A grid of sizeX by sizeY cells needs one more vertex in each direction; vertex (x, y)
		// sits at index x + y * vertX.
		int vertY = sizeY + 1;

		Vector3[] vertices = new Vector3[vertX * vertY];
		Vector2[] uv = new Vector2[vertX * vertY];
		int[] triangles = new int[(sizeX) * (sizeY) * 6];

		for(int x = 0; x < vertX; x++) {
			for(int y = 0; y < vertY; y++) {
				vertices[x + y * vertX] = new Vector3(x * gridScale, y * gridScale, 0);
				uv[x + y * vertX] = new Vector2((float)x / vertX, (float)y / vertY);
			}
		}

		for(int z = 0; z < sizeY; z++) {
			for(int x = 0; x < sizeX; x++) {
				// pos numbers the cells row by row; adding z turns it into the cell's lower-left
				// vertex, since each vertex row has one extra entry. For sizeX 2, cell (1, 1) has
				// pos 3 and vertex 4 = 1 + 1 * 3.
				int pos = (z * sizeX) + x;

				// Two triangles per cell: lower-left, upper-left, lower-right, then lower-right,
				// upper-left, upper-right.
				triangles[pos * 6 + 0] = pos + z;
				triangles[pos * 6 + 1] = pos + z + vertX;
				triangles[pos * 6 + 2] = pos + z + 1;
				triangles[pos * 6 + 3] = pos + z + 1;
				triangles[pos * 6 + 4] = pos + z + vertX;
				triangles[pos * 6 + 5] = pos + z + vertX + 1;

			}
		}

		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uv;
		mesh.Optimize();

		GameObject field = Instantiate(meshTemplate, new Vector3(0f, 0f, 0f), Quaternion.identity);
		field.name = meshTemplate.name;
		field.GetComponent<MeshFilter>().mesh = mesh;
		field.transform.parent = gameObject.transform;
		// Shifting by half a cell puts the vertices on cell corners, so each cell's centre lands
		// at (x * gridScale, y * gridScale), where AddAgent places agents.
		field.transform.position = new Vector3(-gridScale / 2f, -gridScale / 2f, 0f);
	}

	/**
	 * Check if it is possible to add an agent on given position and adds it (CUSTOM).
	 * @params pos grid position to add agent
	 * @params agent agent which gets added
	 * @returns true on success, else false
	 */
	public bool AddAgent(Point pos, GameObject agent) {
		if(pos.x < 0 || pos.x >= sizeX) return false;
		if(pos.y < 0 || pos.y >= sizeY) return false;
		// Fails on out-of-range or occupied cells and leaves the grid unchanged.
		if(grid[pos.x][pos.y] != null) return false;

		grid[pos.x][pos.y] = agent;
		agent.transform.position = new Vector3(pos.x * gridScale, pos.y * gridScale, 0f);
		return true;
	}

	/**
	 * Removes a connection between a position and an agent on grid (CUSTOM).
	 * @params pos grid position which gets erased
	 */
	public void RemoveAgent(Point pos) {
		if(pos.x < 0 || pos.x >= sizeX) return;
		if(pos.y < 0 || pos.y >= sizeY) return;
		grid[pos.x][pos.y] = null;
	}

	/**
	 * Moves an agent from its position to another position on the grid (CUSTOM).
	 * @params from grid position where the agent is currently placed
	 * @params to grid position where the agent should be placed
	 */
	public void MoveAgent(Point from, Point to) {
		GameObject agent = grid[from.x][from.y];
		RemoveAgent(from);
		// The agent is removed before the add so its own cell counts as empty; if the target is
		// refused, it is re-added at from.
		if(!AddAgent(to, agent)) AddAgent(from, agent);
	}

	/**
	 * Retrieves a list of all empty neighbors from a grid position.
	 * @params pos grid position to start from
	 * @returns list of neighbors
	 */
	public List<Point> GetEmptyNeighbors(Point pos) {
		// Allocates a fresh list on each call; the overload below refills a list the caller owns
		// instead.
		List<Point> neighbors = new List<Point>();

		for(int x = 0; x < 3; x++) {
			for(int y = 0; y < 3; y++) {
				if(x == 1 && y == 1) continue;
				if(pos.x + (x - 1) < 0 || pos.x + (x - 1) >= sizeX) continue;
				if(pos.y + (y - 1) < 0 || pos.y + (y - 1) >= sizeY) continue;
				if(grid[pos.x + (x - 1)][pos.y + (y - 1)] == null) neighbors.Add(new Point(pos.x + (x - 1), pos.y + (y - 1)));
			}
		}
		return neighbors;
	}
	
	/**
	 * Retrieves a list of all empty neighbors from a grid position.
	 * @params pos grid position to start from
	 * @params neighbors the list of return
	 */
	public void GetEmptyNeighbors(Point pos, List<Point> neighbors) {
		neighbors.Clear();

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
	 * Retrieves a list of all neighbors from a grid position.
	 * @params pos grid position to start from
	 * @returns list of neighbors
	 */
	public List<GameObject> GetNeighbors(Point pos) {
		List<GameObject> neighbors = new List<GameObject>();

		for(int x = 0; x < 3; x++) {
			for(int y = 0; y < 3; y++) {
				if(x == 1 && y == 1) continue;
				if(pos.x + (x - 1) < 0 || pos.x + (x - 1) >= sizeX) continue;
				if(pos.y + (y - 1) < 0 || pos.y + (y - 1) >= sizeY) continue;
				// Returns every occupied neighbour, without the interaction filter that
				// Environment.GetNeighbors applies.
				if(grid[pos.x + (x - 1)][pos.y + (y - 1)] != null) neighbors.Add(grid[pos.x + (x - 1)][pos.y + (y - 1)]);
			}
		}
		return neighbors;
	}
}
