// The example start, doing the engine's part: the mission prefabs, named by mission id, and their cars.
using System.Collections.Generic;
using UnityEngine;

public static partial class MissionLevel
{
	static GameObject[] missions;
	static Dictionary<string, GameObject> cars = new Dictionary<string, GameObject>();

	// "Embedded" (Leah and Muhammed, who waits for s_I_Leah) and "Checkpoint" (Shopkeeper and Teacher), made once.
	public static GameObject[] MissionPrefabs()
	{
		if (missions != null && missions[0] != null && missions[1] != null)
			return missions;

		GameObject one = Mission("Embedded", Car("Taxi", Color.yellow));
		Agent(one, "Leah", SpriteName.leah, Alignment.ISRAELI, new Vector3(8, 0, 6), 180);
		Agent(one, "Muhammed", SpriteName.muhammed, Alignment.PALESTINIAN, new Vector3(-10, 0, 8), 90).isAvailableForConversation = false;
		Score(one, "s_I_Leah", 1);
		Score(one, "e_article", 2);
		Trigger(one, "MarketTrigger", new Vector3(-15, 0, -15)).signal = "flashmap";
		Prop(one, "Noticeboard", new Vector3(4, 0, -6), "flashnotebook", "read_noticeboard");
		// A loop round the square, with a spur at the second corner that the deactivator closes.
		RoadNode[] loop = Roads(one, new Vector3(-28, 0, -28), new Vector3(28, 0, -28), new Vector3(28, 0, 28), new Vector3(-28, 0, 28), new Vector3(38, 0, -28));
		Link(loop[0], loop[1], false);
		Link(loop[1], loop[4], false);
		Link(loop[1], loop[2], false);
		Link(loop[2], loop[3], false);
		Link(loop[3], loop[0], false);
		loop[0].spawnPoint = true;
		Add<BoxCollider>(Make("Roadworks", one.transform, new Vector3(38, 0, -28))).size = new Vector3(6, 6, 6);
		Add<RoadNodeDeactivator>(one.transform.Find("Roadworks").gameObject);

		GameObject two = Mission("Checkpoint", Car("Van", Color.green));
		ConversationAgent shopkeeper = Agent(two, "Shopkeeper", SpriteName.oldMan, Alignment.PALESTINIAN, new Vector3(12, 0, -6), 270);
		Agent(two, "Teacher", SpriteName.womanBlue, Alignment.ISRAELI, new Vector3(-8, 0, 12), 180);
		Score(two, "e_article", 2);
		Trigger(two, "ShopTrigger", new Vector3(14, 0, -14)).npc = shopkeeper;
		Prop(two, "Radio", new Vector3(-4, 0, -8), "flashquote", "heard_radio");
		// A street with a dead end: the cars leave the level at its end.
		RoadNode[] street = Roads(two, new Vector3(-28, 0, -28), new Vector3(28, 0, -28), new Vector3(28, 0, 28));
		Link(street[0], street[1], false);
		Link(street[1], street[2], true);
		street[0].spawnPoint = true;

		missions = new GameObject[] { one, two };
		return missions;
	}

	// The car prefab of the mission MissionLoader loads; all of them when none is chosen.
	static GameObject[] Cars()
	{
		GameObject car;
		if (MissionLoader.get != null && MissionLoader.get.missionPrefab != null && cars.TryGetValue(MissionLoader.get.missionPrefab.name, out car))
			return new GameObject[] { car };
		return new List<GameObject>(cars.Values).ToArray();
	}

	static GameObject Mission(string id, GameObject car)
	{
		GameObject mission = Prefab(id);
		mission.tag = "MissionPrefab";
		Add<MissionSpawner>(mission);
		cars[id] = car;
		return mission;
	}

	// A talking NPC facing the given heading (degrees), its script read from English/Dialogue/<name>.
	static ConversationAgent Agent(GameObject mission, string name, SpriteName sprite, Alignment alignment, Vector3 position, float heading)
	{
		GameObject go = Make(name, mission.transform, position);
		go.transform.eulerAngles = new Vector3(0, heading, 0);
		ConversationAgent agent = Add<ConversationAgent>(go);
		agent.spriteName = sprite;
		agent.alignment = alignment;
		agent.npcName = "NPC_" + name;
		agent.conversationPartI.conversationScript = (TextAsset)Resources.Load("English/Dialogue/" + name, typeof(TextAsset));
		return agent;
	}

	static void Score(GameObject mission, string eventName, int score)
	{
		MissionEventScore s = Add<MissionEventScore>(Make("Score " + eventName, mission.transform, Vector3.zero));
		s.eventName = eventName;
		s.score = score;
	}

	// A 6 x 3 x 6 area that fires when the player walks in.
	static AreaTrigger Trigger(GameObject mission, string name, Vector3 position)
	{
		GameObject go = Make(name, mission.transform, position);
		AreaTrigger trigger = Add<AreaTrigger>(go);
		BoxCollider box = (BoxCollider)go.GetComponent(typeof(BoxCollider));
		box.center = new Vector3(0, 1.5f, 0);
		box.size = new Vector3(6, 3, 6);
		return trigger;
	}

	// A clickable box on layer 9; its help text key is PROP_<name>.
	static void Prop(GameObject mission, string name, Vector3 position, string signal, string setVariable)
	{
		GameObject go = Box(name, mission.transform, position + new Vector3(0, 0.75f, 0), new Vector3(1, 1.5f, 0.3f), new Color(0.5f, 0.4f, 0.3f, 1), true);
		go.layer = 9;
		InteractiveProp prop = Add<InteractiveProp>(go);
		prop.helpText = "PROP_" + name;
		prop.signal = signal;
		prop.setVariable = setVariable;
	}

	static RoadNode[] Roads(GameObject mission, params Vector3[] positions)
	{
		RoadNode[] nodes = new RoadNode[positions.Length];
		for (int i = 0; i < positions.Length; i++)
			nodes[i] = Add<RoadNode>(Make("RoadNode " + i, mission.transform, positions[i]));
		return nodes;
	}

	// The next free link slot of from.
	static void Link(RoadNode from, RoadNode to, bool softTurn)
	{
		if (from.nodeI == null)
		{
			from.nodeI = to;
			from.softTurnI = softTurn;
		}
		else if (from.nodeII == null)
		{
			from.nodeII = to;
			from.softTurnII = softTurn;
		}
		else
		{
			from.nodeIII = to;
			from.softTurnIII = softTurn;
		}
	}

	// A car: the body collider on the root, the box on a child, a front and a back sensor; the front one honks
	// at a player in the way.
	static GameObject Car(string name, Color colour)
	{
		GameObject car = Prefab(name);
		Add<CarDriving>(car);
		BoxCollider body = Add<BoxCollider>(car);
		body.center = new Vector3(0, 0.75f, 0);
		body.size = new Vector3(2, 1.5f, 4);
		Box("Body", car.transform, new Vector3(0, 0.75f, 0), new Vector3(2, 1.5f, 4), colour, false);
		GameObject front = Sensor(car, "CarCollisionSensor", 3.2f);
		Add<PlayerBlocksCar>(front).carName = name;
		Sensor(car, "CarBackSensor", -3.2f);
		return car;
	}

	static GameObject Sensor(GameObject car, string name, float z)
	{
		GameObject go = Make(name, car.transform, new Vector3(0, 0.75f, z));
		BoxCollider box = Add<BoxCollider>(go);
		box.size = new Vector3(1.8f, 1.4f, 2);
		Add<CollisionSensor>(go);
		return go;
	}
}
