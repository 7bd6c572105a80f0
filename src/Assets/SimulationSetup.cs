/*
 * Starts the simulation paused. It seeds Unity's random generator, fills a pool of inactive agent
 * objects, places the requested numbers of hawks, doves and worms on random cells, sets the fixed
 * step and then disables itself. Births in Reproduce take objects from the same InactiveAgents
 * pool, and PlaySimulation sets the time scale to 1 so the FixedUpdate-driven behaviours run.
 */
using UnityEngine;

[RequireComponent(typeof(Environment))]
public sealed class SimulationSetup : MonoBehaviour {
	
	public int numHawks = 0; //< How many hawks should be spawned initially
	public int numDoves = 0; //< How many doves should be spawned initially
	public int numWorm = 0; //< How many worms should be spawned initially
	public GameObject hawk; //< Hawk template
	public GameObject dove; //< Dove template
	public GameObject worm; //< Worm template

	public bool useCustomSeed; //< Determine whether we'd like to use custom seed or not
	public int seed; //< Custom seed

	/**
	 * Initializes the simulation by instantiating required agents,
	 * setting a seed of this simulation instance and paused it.
	 */
	private void Start() {
		Time.timeScale = 0f; //< Pause game right away.
		if(useCustomSeed) Random.seed = seed;//< Set custom seed
		else Random.seed = (int)(Time.realtimeSinceStartup * 1000f);//< Set generated seed

		InitAgents(); //< Call agent instantiation

		// 0.2 seconds gives five fixed updates, and so five agent steps, per second of scaled
		// time.
		SetFixedDeltaTime(0.2f); //< Set default FixedUpdate() timestep

		enabled = false; //< Disable update() as it is not needed anymore
	}

	/**
	 * Wrapper to call initiation of different agente for this simulation.
	 */
	private void InitAgents() {
		Environment env = gameObject.GetComponent<Environment>();
		Transform inactiveAgents = GameObject.FindWithTag("InactiveAgents").transform;

		// Creates (sizeX + 1) * (sizeY + 1) inactive clones, more than the cell count; all are
		// hawk clones because type and traits are overwritten when an agent is taken from the
		// pool.
		for(int x = 0; x < env.sizeX + 1; x++) {
			for(int y = 0; y < env.sizeY + 1; y++) {
				GameObject agent = Instantiate(hawk);
				agent.SetActive(false);
				agent.transform.parent = inactiveAgents;
			}
		}

		for(int j = 0; j < numHawks; j++) InitAgentsOfType(hawk.GetComponent<AgentInfo>());
		for(int j = 0; j < numDoves; j++) InitAgentsOfType(dove.GetComponent<AgentInfo>());
		for(int j = 0; j < numWorm; j++) InitAgentsOfType(worm.GetComponent<AgentInfo>());
	}

	/**
	 * Pause current simulation.
	 */
	public void PauseSimulation() {
		Time.timeScale = 0f;
	}

	/**
	 * (Start) Play current simulation.
	 */
	public void PlaySimulation() {
		Time.timeScale = 1f;
	}

	/**
	 * Sets FixedUpdate() timestep for this simulation.
	 * Affects agent behaviour depending on their IntervalStep interval.
	 * @params fixedTime new FixedUpdate() timestep
	 */
	public void SetFixedDeltaTime(float fixedTime) {
		Time.fixedDeltaTime = fixedTime;
	}
	
	/**
	 * Initiates an agent according to given attributes.
	 * @params infoValues agent info to set up
	 */
	private void InitAgentsOfType(AgentInfo infoValues) {
		Environment env = gameObject.GetComponent<Environment>();
		Transform inactiveAgents = GameObject.FindWithTag("InactiveAgents").transform;
		Point rndPoint = new Point((int)(Random.value * env.sizeX), (int)(Random.value * env.sizeY));

		// With an empty pool, the agent is skipped without any message.
		if (inactiveAgents.childCount == 0) return;
		GameObject go = inactiveAgents.GetChild(0).gameObject;
		AgentInfo info = go.GetComponent<AgentInfo>();
		
		info.moveThreshold = infoValues.moveThreshold;
		info.interactRange = infoValues.interactRange;
		info.type = infoValues.type;
		info.moveRange = infoValues.moveRange;
		info.AdjustMovementConsumption();

		go.transform.parent = GameObject.FindWithTag("AgentList").transform;
		go.SetActive(true);
		info.position = rndPoint;
		int count = 0;
		// After 102 failed placements the object goes back to the pool and that agent is not
		// created.
		while(!env.TryAddAgent(info)) {
			rndPoint = new Point((int)(Random.value * env.sizeX), (int)(Random.value * env.sizeY));
			info.position = rndPoint;
			if(count > 100) {
				go.SetActive(false);
				go.transform.parent = inactiveAgents;
				break;
			}
			count++;
		}
	}
}
