/*
 * xUnit tests for the views and helpers around the simulation. They cover the agents map that
 * TextureVis paints, the quads GridMesh and Grid2D build, and the property textures SelectTexture
 * and TransparentSlider show. They also cover the camera's keys and zoom, the draggable handle,
 * the frame-rate counter and the Gaussian sampler. Most tests build a Scene and play it through
 * the Play helpers. Grid2D's test instead builds its objects by hand after Engine.NewScene, since
 * a script's Awake runs as soon as its object is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The maps, camera, handle, frame rate, random numbers and Grid2D, in the start's scene.
/// </summary>
public class ViewTests {
	[Fact]
	public void TextureVisColoursACellByItsAgentEveryFixedStep() {
		Scene scene = Play.Calm(new Scene(5, 4, 2, 2, 2, 6));
		Play.Steps(Play.Started(scene), 3);
		Environment env = scene.environment.GetComponent<Environment>();
		TextureVis vis = scene.agentsMap.transform.GetChild(0).GetComponent<TextureVis>();
		Color[] colours = { Color.red, Color.blue, Color.green };
		Color[] shown = new Color[5 * 4];
		for (int i = 0; i < shown.Length; i++) {
			// Cell i sits at column i % 5 and row i / 5; for example, i = 7 is (2, 1).
			AgentInfo agent = env.GetAgent(i % 5, i / 5);
			shown[i] = agent == null ? Color.black : colours[(int)agent.type];
		}
		// The map, older than the agents, is painted in a fixed step before they move
		Play.Steps(scene, 1);
		for (int i = 0; i < shown.Length; i++) Assert.Equal(shown[i], vis.Tex.GetPixel(i % 5, i / 5));
		// Point filtering keeps each cell one flat colour instead of blending it with its
		// neighbours.
		Assert.Equal(FilterMode.Point, vis.GetComponent<MeshRenderer>().material.mainTexture.filterMode);
	}

	[Fact]
	public void GridMeshMakesAQuadFromItsTemplate() {
		Scene scene = new Scene(5, 3, 0, 0, 0, 1);
		scene.Activate();
		GameObject quad = scene.propertyTo.transform.GetChild(0).gameObject;
		Assert.Equal(scene.propertyTo.GetComponent<GridMesh>().meshTemplate.name, quad.name);
		Assert.Equal("PropertyMeshTo", quad.tag);
		Mesh mesh = quad.GetComponent<MeshFilter>().mesh;
		// Corners at (0,0), (5,0), (5,3) and (0,3), one unit per cell; the triangles 0-3-1 and
		// 1-3-2 cover the quad.
		Assert.Equal(new Vector3[] { new Vector3(0f, 0f, 0f), new Vector3(5f, 0f, 0f), new Vector3(5f, 3f, 0f), new Vector3(0f, 3f, 0f) }, mesh.vertices);
		Assert.Equal(new int[] { 0, 3, 1, 1, 3, 2 }, mesh.triangles);
		// Half a cell back in x and y, and -0.1 in z.
		Assert.Equal(new Vector3(-0.5f, -0.5f, -0.1f), quad.transform.position);
	}

	[Fact]
	public void SelectTextureKeepsTheChosenPropertyAfterAPhaseChange() {
		Scene scene = new Scene(3, 3, 0, 0, 0, 1);
		Environment env = scene.environment.GetComponent<Environment>();
		// Phases of 2 steps, so the 4 steps below are enough to reach the second pair.
		env.timeSteps = new int[] { 2, 2 };
		Play.Started(scene);
		SelectTexture select = scene.environment.GetComponent<SelectTexture>();
		Material from = GameObject.FindWithTag("PropertyMeshFrom").GetComponent<MeshRenderer>().material;
		Material to = GameObject.FindWithTag("PropertyMeshTo").GetComponent<MeshRenderer>().material;
		Assert.Same(env.moveableSequence[0], from.mainTexture);

		// Choosing a property puts that sequence's current pair on both meshes: entry 0 on From,
		// entry 1 on To.
		select.SetLight();
		Assert.Same(env.lightSequence[0], from.mainTexture);
		Assert.Same(env.lightSequence[1], to.mainTexture);
		Play.Steps(scene, 4);
		Assert.Same(env.lightSequence[1], from.mainTexture);
		Assert.Same(env.lightSequence[2], to.mainTexture);
		// Switching property shows the current pair, entries 1 and 2, not the first one.
		select.SetNutrient();
		Assert.Same(env.nutrientSquence[2], to.mainTexture);
		select.SetMovable();
		Assert.Same(env.moveableSequence[1], from.mainTexture);
	}

	[Fact]
	public void TransparentSliderFadesTheNextTextureInByTheProgress() {
		Scene scene = new Scene(3, 3, 0, 0, 0, 1);
		scene.environment.GetComponent<Environment>().timeSteps = new int[] { 4, 4 };
		Play.Started(scene);
		scene.slider.GetComponent<TransparentSlider>().SetAlphaValue(0.8f);
		Material from = GameObject.FindWithTag("PropertyMeshFrom").GetComponent<MeshRenderer>().material;
		Material to = GameObject.FindWithTag("PropertyMeshTo").GetComponent<MeshRenderer>().material;
		Assert.Equal(0.8f, from.color.a);
		Assert.Equal(0f, to.color.a);

		// After 3 steps of a 4-step phase the progress is 2/4, since the first step shows the
		// start. To is at 0.8 * 2/4 = 0.4 and From stays at 0.8.
		Play.Steps(scene, 3);
		Assert.Equal(0.8f, from.color.a);
		Assert.Equal(0.8f * 2 / 4, to.color.a, 5);
	}

	[Fact]
	public void ControlCameraMovesByKeysAndZoomsWithinItsSizes() {
		Scene scene = Play.Started(new Scene(3, 3, 0, 0, 0, 1));
		Camera cam = scene.camera.GetComponent<Camera>();
		cam.orthographicSize = 2f;
		Input.keys.Add(KeyCode.D);
		Input.keys.Add(KeyCode.W);
		Engine.PlayFrame(0.1f);
		// D and W held for a 0.1 s frame move the camera 0.1 right and 0.1 up.
		Assert.Equal(new Vector3(0.1f, 0.1f, 0f), scene.camera.transform.position);

		Input.keys.Clear();
		Input.axes["Mouse ScrollWheel"] = 1f;
		Engine.PlayFrame(0.1f);
		// Scrolling in at size 2 leaves it at 2, the smallest size.
		Assert.Equal(2f, cam.orthographicSize);
		Input.axes["Mouse ScrollWheel"] = -1f;
		for (int i = 0; i < 100; i++) Engine.PlayFrame(0.1f);
		// A hundred frames of scrolling out stop at 20, the largest size.
		Assert.Equal(20f, cam.orthographicSize);
		Input.keys.Add(KeyCode.A);
		Input.axes.Clear();
		Engine.PlayFrame(0.1f);
		// x < 0 needs a move of more than 0.1, the distance the first frame covered at size 2.
		Assert.True(scene.camera.transform.position.x < 0f);
	}

	[Fact]
	public void DraggableHandleFollowsTheMouseWithinItsRange() {
		Scene scene = Play.Started(new Scene(3, 3, 0, 0, 0, 1));
		DraggableHandle handle = scene.handle.GetComponent<DraggableHandle>();
		Input.mousePosition = new Vector3(350f, 120f, 0f);
		// A horizontal drag takes only the mouse x and clamps it: 350 becomes 200, and y stays 0.
		handle.OnHorizontalDrag();
		Assert.Equal(new Vector3(200f, 0f, 0f), scene.handle.transform.position);
		handle.OnVerticalDrag();
		Assert.Equal(new Vector3(200f, 120f, 0f), scene.handle.transform.position);
		Input.mousePosition = new Vector3(-5f, -30f, 0f);
		// y = -30 is clamped to 0, and a vertical drag leaves x at 200.
		handle.OnVerticalDrag();
		Assert.Equal(new Vector3(200f, 0f, 0f), scene.handle.transform.position);
	}

	[Fact]
	public void FramesPerSecondFollowsTheFramesPlayed() {
		Scene scene = Play.Started(new Scene(3, 3, 0, 0, 0, 1));
		FramesPerSecond fps = scene.framesPerSecond.GetComponent<FramesPerSecond>();
		for (int i = 0; i < 40; i++) Engine.PlayFrame(1f / 32f);
		// 32 frames per second follows from the frame lengths passed to PlayFrame, not from the
		// real clock.
		Assert.Equal(32f, fps.Framerate, 3);
		for (int i = 0; i < 40; i++) Engine.PlayFrame(1f / 16f);
		// After forty 1/16 s frames the rate is 16, so older frames no longer count.
		Assert.Equal(16f, fps.Framerate, 3);
	}

	[Fact]
	public void NextFloatGausianSamplesTheAskedNormal() {
		new Scene(3, 3, 0, 0, 0, 1).Activate();
		List<float> samples = new List<float>();
		for (int i = 0; i < 4000; i++) samples.Add(RandomExtensions.Instance.NextFloatGausian(3f, 2f));
		double mean = 0, square = 0;
		foreach (float sample in samples) mean += sample / 4000.0;
		foreach (float sample in samples) square += (sample - mean) * (sample - mean) / 4000.0;
		// The standard error of the mean is 2 / sqrt(4000), about 0.03, so ±0.15 allows about five
		// of them.
		Assert.InRange(mean, 2.85, 3.15);
		Assert.InRange(Math.Sqrt(square), 1.85, 2.15);
		// A sigma of 0 is logged as an error; an exception would escape Play.Errors.
		Assert.Contains("sigma must be greater than zero", Play.Errors(() => RandomExtensions.Instance.NextFloatGausian(0f, 0f)));
	}

	[Fact]
	public void Grid2DPlacesMovesAndFindsObjects() {
		// Clears the objects left by earlier tests.
		Engine.NewScene();
		GameObject tile = new GameObject("tile");
		tile.SetActive(false);
		tile.AddComponent<MeshFilter>();
		GameObject board = new GameObject("board");
		board.SetActive(false);
		Grid2D grid = board.AddComponent<Grid2D>();
		// Kept inactive while its fields are set: adding a script to an active object wakes it at
		// once, so Grid2D's Awake would see none of them.
		grid.sizeX = 3;
		grid.sizeY = 2;
		grid.gridScale = 2f;
		grid.meshTemplate = tile;
		// Activating the board runs Grid2D's Awake, which builds the mesh under a child made from
		// the tile.
		board.SetActive(true);
		Mesh mesh = board.transform.GetChild(0).GetComponent<MeshFilter>().mesh;
		// The far corner (6, 4) is 3 by 2 cells at scale 2. The 3 * 2 * 6 triangle indices are two
		// triangles per cell.
		Assert.Equal(new Vector3(6f, 4f, 0f), mesh.vertices[11]);
		Assert.Equal(3 * 2 * 6, mesh.triangles.Length);

		GameObject a = new GameObject("a");
		Assert.True(grid.AddAgent(new Point(1, 1), a));
		// Cell (1, 1) at scale 2 sits at (2, 2).
		Assert.Equal(new Vector3(2f, 2f, 0f), a.transform.position);
		// An occupied cell and x = 3 on three columns are both refused.
		Assert.False(grid.AddAgent(new Point(1, 1), new GameObject("b")));
		Assert.False(grid.AddAgent(new Point(3, 0), new GameObject("c")));
		Assert.Equal(new List<GameObject> { a }, grid.GetNeighbors(new Point(1, 0)));
		// (0, 0) touches (1, 1) only diagonally.
		Assert.Equal(new List<GameObject> { a }, grid.GetNeighbors(new Point(0, 0)));
		grid.MoveAgent(new Point(1, 1), new Point(2, 1));
		Assert.Equal(new Vector3(4f, 2f, 0f), a.transform.position);
		// (3, 1) is off the grid, so a stays at (2, 1), which is still a diagonal neighbour of (1,
		// 0).
		grid.MoveAgent(new Point(2, 1), new Point(3, 1));
		Assert.Equal(new List<GameObject> { a }, grid.GetNeighbors(new Point(1, 0)));
		Assert.DoesNotContain(new Point(2, 1), grid.GetEmptyNeighbors(new Point(2, 0)));
		grid.RemoveAgent(new Point(2, 1));
		List<Point> empty = new List<Point>();
		grid.GetEmptyNeighbors(new Point(2, 0), empty);
		Assert.Contains(new Point(2, 1), empty);
		Assert.Empty(grid.GetNeighbors(new Point(2, 0)));
		// (1, 0) on the bottom row of 3 by 2 has five neighbours, all empty now.
		Assert.Equal(5, grid.GetEmptyNeighbors(new Point(1, 0)).Count);
		// The list still holds the earlier result, yet the count is 5, so the filling overload
		// empties it first rather than adding to it.
		grid.GetEmptyNeighbors(new Point(1, 0), empty);
		Assert.Equal(5, empty.Count);
	}
}
