/*
 * xUnit tests that build small scenes, play them through the stub Engine and check the
 * simulation's rules. These cover seeded placement, pausing and the step rate, and the
 * interpolation of the property textures. They also cover grid neighbourhoods and moves, payoffs,
 * reproduction, death, the payoff inputs and the texts. Most tests pass a new Scene through
 * Play.Calm so agents neither breed nor die, then through Play.Started. Expected numbers follow
 * from the 0.25 s fixed step and the frame lengths used, so changing either in Play changes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the simulation does, played in the start's scene.
/// </summary>
public class SimulationTests {
	[Fact]
	public void SetupPlacesASeededPoolPausedAndPlaysAtTheSetRate() {
		// Two scenes built from the same arguments must place the same agents on the same cells,
		// whatever the earlier scene left.
		string first = Placement(new Scene(6, 5, 3, 4, 2, 11));
		Scene scene = new Scene(6, 5, 3, 4, 2, 11);
		Assert.Equal(first, Placement(scene));
		Environment env = scene.environment.GetComponent<Environment>();
		SimulationSetup setup = scene.environment.GetComponent<SimulationSetup>();

		// Still paused: timeScale 0 makes each frame's scaled time 0, and the fixed-step loop also
		// needs timeScale above 0, so eight 0.25 s frames run no step.
		for (int i = 0; i < 8; i++) Engine.PlayFrame(0.25f);
		Assert.Equal(0, env.FixedUpdateCount);
		setup.PlaySimulation();
		setup.SetFixedDeltaTime(0.25f);
		// Playing at timeScale 1, eight 0.125 s frames gather 1 s, which holds four 0.25 s steps.
		for (int i = 0; i < 8; i++) Engine.PlayFrame(0.125f);
		Assert.Equal(4, env.FixedUpdateCount);
		setup.PauseSimulation();
		for (int i = 0; i < 8; i++) Engine.PlayFrame(0.125f);
		Assert.Equal(4, env.FixedUpdateCount);
	}

	private static string Placement(Scene scene) {
		scene.Activate();
		// The Starts run at the top of PlayFrame, before deltaTime is computed. The pause they set
		// therefore already makes this frame's scaled time 0.
		Engine.PlayFrame(0.25f);
		Environment env = scene.environment.GetComponent<Environment>();
		Assert.Equal(0f, Time.timeScale);
		// The sum checks that no agent is lost between the grid's list and the pool.
		Assert.Equal(7 * 6, scene.agentList.transform.childCount + scene.inactiveAgents.transform.childCount);
		int[] counts = new int[3];
		string placement = "";
		for (int i = 0; i < scene.agentList.transform.childCount; i++) {
			AgentInfo info = Play.Agent(scene, i);
			counts[(int)info.type]++;
			// Each placed agent must be the one the environment holds at its cell, on a cell whose
			// movability meets its own threshold.
			Assert.Same(info, env.GetAgent(info.position));
			Assert.True(env.GetProperty(info.position).movable >= info.moveThreshold);
			// Type and cell are recorded in child order, so two runs match only if both choose the
			// same agents and cells in the same order.
			placement += info.type + " " + info.position.x + "," + info.position.y + "; ";
		}
		Assert.Equal(new int[] { 3, 4, 2 }, counts);
		return placement;
	}

	[Fact]
	public void EnvironmentInterpolatesThePropertiesAndLoadsTheNextPair() {
		Scene scene = Interpolating(4);
		Environment env = EnvironmentOf(scene);
		MeshRenderer from = GameObject.FindWithTag("PropertyMeshFrom").GetComponent<MeshRenderer>();

		// The step that starts an interpolation shows the one before it: t is 0, 0, 1/4, 2/4, 3/4 after steps 1 to 5
		for (int step = 1; step <= 5; step++) {
			Play.Steps(scene, 1);
			float t = Math.Max(0, step - 2) / 4f;
			// For example, step 4 gives t = 2/4, so cell (3, 2) reads 0.2 + 0.8 * 0.5 = 0.6.
			Assert.Equal(0.2f + 0.8f * t, env.GetProperty(new Point(3, 2)).movable, 5);
		}
		// After five steps of a 4-step phase, the From mesh still shows the first texture. The
		// sixth step loads the next pair, whose movability is 1 everywhere.
		Assert.Same(env.moveableSequence[0], from.material.mainTexture);
		Play.Steps(scene, 1);
		Assert.Same(env.moveableSequence[1], env.MoveableFrom);
		Assert.Same(env.moveableSequence[1], from.material.mainTexture);
		Assert.Equal(1f, env.GetProperty(new Point(0, 0)).movable, 5);
	}

	[Fact]
	public void EnvironmentFinishesAnInterpolationStepBeforeItStartsTheNext() {
		// 12 columns take 12 frames, more than the 8 frames of a fixed step
		Scene scene = Interpolating(12);
		Environment env = EnvironmentOf(scene);
		// Loops through the first phase. Column 11 is painted last, yet it must already hold the
		// value for CurrentTimeSteps - 1. With CurrentTimeSteps 3 that is 0.2 + 0.8 * 2/4 = 0.6.
		while (env.MoveableFrom == env.moveableSequence[0]) {
			float t = Math.Max(0, env.CurrentTimeSteps - 1) / 4f;
			Assert.Equal(0.2f + 0.8f * t, env.GetProperty(new Point(11, 2)).movable, 5);
			Play.Steps(scene, 1);
		}
	}

	/// <summary>
	/// A started scene without agents whose movability goes from 0.2 to 1 and then to 0.6, in 4 steps each.
	/// </summary>
	private static Scene Interpolating(int sizeX) {
		Scene scene = new Scene(sizeX, 3, 0, 0, 0, 1);
		Environment env = EnvironmentOf(scene);
		// One phase length per pair of neighbouring textures: two entries for three textures.
		env.timeSteps = new int[] { 4, 4 };
		env.moveableSequence = new Texture2D[] { Scene.Gradient("m0", 0.2f, 0.2f), Scene.Gradient("m1", 1f, 1f), Scene.Gradient("m2", 0.6f, 0.6f) };
		return Play.Started(scene);
	}

	[Fact]
	public void EnvironmentFindsAllEightNeighboursAndKeepsAnAgentWhoseMoveFails() {
		Scene scene = Play.Calm(new Scene(3, 3, 2, 0, 0, 2));
		Play.Started(scene);
		Environment env = EnvironmentOf(scene);
		AgentInfo a = Play.Agent(scene, 0);
		AgentInfo b = Play.Agent(scene, 1);
		// Both agents are lifted off the grid and put back on chosen cells. Each position is set
		// between RemoveAgent and AddAgent, so the grid and the agent agree.
		env.RemoveAgent(a.position);
		env.RemoveAgent(b.position);
		a.position = new Point(1, 1);
		env.AddAgent(a);
		b.position = new Point(2, 2);
		env.AddAgent(b);
		List<AgentInfo> near = new List<AgentInfo>();
		// (2, 2) is a diagonal of (1, 1), so finding b shows diagonals count; the other seven of
		// the eight cells are empty.
		env.GetNeighbors(a.position, near);
		Assert.Equal(new List<AgentInfo> { b }, near);
		List<Point> empty = new List<Point>();
		env.GetEmptyNeighbors(a.position, empty);
		Assert.Equal(7, empty.Count);

		// A move onto an occupied cell leaves a where it was and still on the grid.
		env.TryMoveAgent(a, b.position);
		Assert.Equal(new Point(1, 1), a.position);
		Assert.Same(a, env.GetAgent(a.position));
		// (3, 1) is off the 3 by 3 grid; this overload, given a position rather than the agent,
		// fails the same way.
		env.TryMoveAgent(a.position, new Point(3, 1));
		Assert.Equal(new Point(1, 1), a.position);
		Assert.Same(a, env.GetAgent(a.position));
		// A free cell in range: the agent and the grid's slot move together, and (1, 1) is
		// emptied.
		env.TryMoveAgent(a, new Point(0, 0));
		Assert.Same(a, env.GetAgent(0, 0));
		Assert.Null(env.GetAgent(1, 1));
	}

	[Fact]
	public void EnvironmentLogsAWrongTimeStepsLengthAndStillPlays() {
		Scene scene = new Scene(3, 3, 2, 0, 0, 1);
		scene.environment.GetComponent<Environment>().timeSteps = new int[0];
		// The message is captured during Activate, before any frame is played.
		Assert.Contains("Timesteps size must be texturearray lenght - 1", Play.Errors(scene.Activate));
		Play.Steps(Play.Started(scene), 3);
		// Three steps still play, and with no phase length the phase count stays 0.
		Assert.Equal(0, scene.environment.GetComponent<Environment>().CurrentTimeSteps);
	}

	[Theory]
	[InlineData(typeof(StupidMovement), 1)]
	[InlineData(typeof(RandomMovement), 3)]
	public void MovementGoesToAFreeMovableCellInRangeAndPays(Type movement, int range) {
		Scene scene = Play.Calm(new Scene(6, 6, 0, 12, 0, 3, movement));
		Environment env = scene.environment.GetComponent<Environment>();
		// A gradient from 0 to 1 replaces Calm's open texture, so some cells fall below some
		// agents' thresholds.
		Texture2D slope = Scene.Gradient("slope", 0f, 1f);
		env.moveableSequence = new Texture2D[] { slope, slope, slope };
		// Nine zero payoffs, so any change in energy comes from moving.
		scene.environment.GetComponent<PayoffRules>().internalPayoff = new float[9];
		// All 12 agents are doves here. Range 3 is checked for RandomMovement, while
		// StupidMovement keeps within 1.
		scene.dove.GetComponent<AgentInfo>().moveRange = 3;
		Play.Started(scene);

		int moves = 0;
		for (int step = 0; step < 20; step++) {
			Dictionary<AgentInfo, Point> was = new Dictionary<AgentInfo, Point>();
			Dictionary<AgentInfo, float> energy = new Dictionary<AgentInfo, float>();
			for (int i = 0; i < 12; i++) {
				AgentInfo agent = Play.Agent(scene, i);
				was[agent] = agent.position;
				energy[agent] = agent.currentEnergy;
			}
			Play.Steps(scene, 1);
			foreach (AgentInfo info in was.Keys) {
				Assert.Same(info, env.GetAgent(info.position));
				Assert.True(env.GetProperty(info.position).movable >= info.moveThreshold);
				Assert.InRange(info.position.x - was[info].x, -range, range);
				Assert.InRange(info.position.y - was[info].y, -range, range);
				bool moved = !info.position.Equals(was[info]);
				if (moved) moves++;
				// A move costs 1 minus the mover's threshold, and staying costs nothing. For
				// example, a mover with threshold 0.3 loses 0.7.
				Assert.Equal(energy[info] - (moved ? 1f - info.moveThreshold : 0f), info.currentEnergy, 4);
			}
		}
		// More than 20 moves over 240 agent-steps shows the checks above were not met by standing
		// still.
		Assert.True(moves > 20);
	}

	[Fact]
	public void StupidMovementWandersTheWholeGridWithoutDrift() {
		Scene scene = Play.Calm(new Scene(9, 9, 1, 0, 0, 5));
		Play.Started(scene);
		AgentInfo agent = Play.Agent(scene, 0);
		float sum = 0f;
		for (int step = 0; step < 1000; step++) {
			Play.Steps(scene, 1);
			sum += agent.position.x + agent.position.y;
		}
		// Spread evenly over the grid, x + y averages 8; a pull toward a corner brings it far from that
		Assert.InRange(sum / 1000f, 6f, 10f);
	}

	[Fact]
	public void InteractExchangesThePayoffOnceBetweenMoves() {
		// A hawk and a dove fill the 2 by 1 grid, so neither can move and they stay neighbours.
		Scene scene = Play.Calm(new Scene(2, 1, 1, 1, 0, 5));
		Play.Steps(Play.Started(scene), 3);
		AgentInfo hawk = Play.Agent(scene, 0);
		AgentInfo dove = Play.Agent(scene, 1);
		float[][] payoff = scene.environment.GetComponent<PayoffRules>().payoff;
		// Agent 0 is the hawk. Three steps from 10 energy add its payoff against a dove exactly
		// three times, once per step.
		Assert.Equal(10f + 3 * payoff[(int)AgentTypes.Hawk][(int)AgentTypes.Dove], hawk.currentEnergy, 4);
		Assert.Equal(10f + 3 * payoff[(int)AgentTypes.Dove][(int)AgentTypes.Hawk], dove.currentEnergy, 4);
	}

	[Theory]
	[InlineData(typeof(ReproduceDefault))]
	[InlineData(typeof(ReproduceSingleParent))]
	public void ReproductionPlacesACopyFromThePoolNextToTheParent(Type reproduce) {
		Scene scene = Play.Calm(new Scene(2, 1, 1, 0, 0, 9, typeof(StupidMovement), reproduce));
		// Threshold 20 in place of Calm's 1000, and zero payoffs, so only the energy set below
		// drives reproduction.
		scene.hawk.GetComponent<Reproduce>().reproduceThreshold = 20f;
		scene.environment.GetComponent<PayoffRules>().internalPayoff = new float[9];
		Play.Started(scene);
		AgentInfo parent = Play.Agent(scene, 0);
		parent.currentEnergy = 50f;
		Play.Steps(scene, 1);

		Assert.Equal(2, scene.agentList.transform.childCount);
		Assert.Equal(4, scene.inactiveAgents.transform.childCount);
		AgentInfo child = Play.Agent(scene, 1);
		Assert.Equal(10f, parent.currentEnergy);
		Assert.Same(child, EnvironmentOf(scene).GetAgent(child.position));
		Assert.Equal(AgentTypes.Hawk, child.type);
		// ReproduceDefault gives the child the parent's moveThreshold; ReproduceSingleParent gives
		// one that differs.
		Assert.Equal(reproduce == typeof(ReproduceDefault), child.moveThreshold == parent.moveThreshold);
		// The child's basic consumption is 1 minus its own threshold, the same cost the movement
		// test charges per move.
		Assert.Equal(1f - child.moveThreshold, child.GetComponent<Movement>().BasicConsumption, 5);
	}

	private static Environment EnvironmentOf(Scene scene) {
		return scene.environment.GetComponent<Environment>();
	}

	[Fact]
	public void DeathTakesTheAgentOffTheGridIntoThePool() {
		Scene scene = Play.Calm(new Scene(3, 3, 1, 0, 0, 4));
		// Threshold 0 in place of Calm's -1000; energy -1 lies below it, so the agent dies in the
		// next step.
		scene.hawk.GetComponent<Death>().fitnessThreshold = 0f;
		Play.Started(scene);
		AgentInfo agent = Play.Agent(scene, 0);
		agent.currentEnergy = -1f;
		Play.Steps(scene, 1);

		Assert.Null(EnvironmentOf(scene).GetAgent(agent.position));
		Assert.False(agent.gameObject.activeSelf);
		// A dead agent is deactivated and moved under the pool, not destroyed.
		Assert.Same(scene.inactiveAgents.transform, agent.transform.parent);
		Assert.Equal(0, scene.agentList.transform.childCount);
	}

	[Fact]
	public void PayoffInputShowsAndChangesItsEntry() {
		Scene scene = new Scene(3, 3, 0, 0, 0, 1);
		// Entries 0 to 8 show where each lands: payoff[i][j] holds internalPayoff[3 * j + i], so
		// payoff[1][2] is entry 7, shown by input 5.
		scene.environment.GetComponent<PayoffRules>().internalPayoff = new float[] { 0f, 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f };
		Play.Started(scene);
		float[][] payoff = scene.environment.GetComponent<PayoffRules>().payoff;
		Assert.Equal(new float[] { 0f, 3f, 6f }, payoff[0]);
		Assert.Equal(new float[] { 1f, 4f, 7f }, payoff[1]);
		PayoffInput input = scene.payoffInputs[5].GetComponent<PayoffInput>();
		InputField field = scene.payoffInputs[5].GetComponent<InputField>();
		Assert.Equal("7", field.text);

		input.ChangePayoff("2.5");
		Assert.Equal(2.5f, payoff[1][2]);
		Assert.Equal("2.5", field.text);
		// Text that does not parse leaves the payoff at 2.5, and the field still shows 2.5.
		input.ChangePayoff("many");
		Assert.Equal(2.5f, payoff[1][2]);
		Assert.Equal("2.5", field.text);
	}

	[Fact]
	public void TextsFollowTheSimulation() {
		Scene scene = Play.Calm(new Scene(4, 4, 2, 1, 1, 8));
		Play.Steps(Play.Started(scene), 3);
		Assert.Equal("Agents: 4", scene.numAgents.GetComponent<Text>().text);
		Assert.Equal("FixedUpdates: 3", scene.updateCount.GetComponent<Text>().text);
		Assert.Equal("EnvUpdate: " + EnvironmentOf(scene).CurrentTimeSteps, scene.envUpdateCount.GetComponent<Text>().text);

		// -2000 is below even Calm's death threshold of -1000, so this agent dies in the next
		// step.
		Play.Agent(scene, 0).currentEnergy = -2000f;
		Play.Steps(scene, 1);
		Assert.Equal("Agents: 3", scene.numAgents.GetComponent<Text>().text);
		Assert.Equal("FixedUpdates: 4", scene.updateCount.GetComponent<Text>().text);

		MeanMoveThreshold mean = scene.meanMoveThreshold.GetComponent<MeanMoveThreshold>();
		mean.CalculateMeanValues();
		// The expected texts come from float.ToString, so they follow the culture the tests run
		// under.
		Assert.Equal(0.5f.ToString(), mean.hawk.text);
		Assert.Equal(0.3f.ToString(), mean.dove.text);
		Assert.Equal(0.6f.ToString(), mean.worm.text);
	}
}
