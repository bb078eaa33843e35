// Traffic: CarSpawnManager setting up the RoadNodes and spawning CarDriving cars that brake on their
// CollisionSensors.
using System.Linq;
using UnityEngine;
using Xunit;

public class TrafficTests : SoundSceneWorld
{
	// In a scene build: a car prefab, body 2x1x4, a front sensor (named as CarDriving looks for it) and a back one.
	static GameObject CarPrefab()
	{
		// The sensors sit 3 ahead and 3 behind, each 2 deep, so the front one covers 2 to 4 past
		// the car's centre along z.
		GameObject car = Make("Car", typeof(BoxCollider), typeof(CarDriving));
		Get<BoxCollider>(car).size = new Vector3(2, 1, 4);
		foreach (string s in new[] { "CarCollisionSensor", "BackSensor" })
		{
			GameObject sensor = Make(s, typeof(BoxCollider), typeof(CollisionSensor));
			sensor.transform.parent = car.transform;
			sensor.transform.localPosition = new Vector3(0, 0, s == "BackSensor" ? -3 : 3);
			Get<BoxCollider>(sensor).size = new Vector3(2, 1, 2);
		}
		// As a prefab it is what the spawner clones, and the clones are named "Car(Clone)", which
		// Cars filters for.
		Host.MakePrefab(car);
		return car;
	}

	static RoadNode Node(float x, float z, bool spawn, params RoadNode[] links)
	{
		RoadNode n = Get<RoadNode>(Make("Node", typeof(RoadNode)));
		n.transform.position = new Vector3(x, 0, z);
		n.spawnPoint = spawn;
		// The first link goes to nodeI and the second to nodeII; any link not given stays null.
		n.nodeI = links.ElementAtOrDefault(0);
		n.nodeII = links.ElementAtOrDefault(1);
		return n;
	}

	static CarSpawnManager Traffic(int maxCars)
	{
		CarSpawnManager m = Get<CarSpawnManager>(Make("Traffic", typeof(CarSpawnManager)));
		m.carPrefabs = new[] { CarPrefab() };
		m.maxCars = maxCars;
		m.spawnInterval = 1;
		return m;
	}

	static CarDriving[] Cars()
	{
		// Only clones are counted, so the prefab and a parked CarDriving are left out.
		return Object.FindObjectsOfType(typeof(CarDriving)).Cast<CarDriving>().Where(c => c.name == "Car(Clone)").ToArray();
	}

	// The road: A (spawn point, z 0) to B (z 20) to the dead end C (z 40), and something standing at z 10.
	static CarSpawnManager Road(bool obstacleIsCar, out GameObject obstacle)
	{
		GameObject o = null;
		CarSpawnManager m = null;
		Scene(() =>
		{
			// The nodes are built innermost first: C at 40, then B linking to C, then the spawn
			// point A linking to B.
			Node(0, 0, true, Node(0, 20, false, Node(0, 40, false)));
			m = Traffic(1);
			if (obstacleIsCar)
			{
				o = Make("Parked", typeof(BoxCollider), typeof(CarDriving));
				Get<CarDriving>(o).enabled = false;
				o.transform.position = new Vector3(0, 0, 10);
			}
			else
				o = Player(0, 10);
		});
		obstacle = o;
		return m;
	}

	[Fact]
	public void Cars_DriveNodeToNodeBrakeAndMakeRoomAtADeadEnd()
	{
		GameObject player;
		CarSpawnManager traffic = Road(false, out player);
		// The first car appears between 45 and 60 steps, after the 1 s spawn interval.
		Step(45);
		Assert.Empty(Cars());
		Step(15);
		CarDriving first = Cars().Single();
		Assert.Same(traffic, first.owner);
		Step(250);
		float stop = first.transform.position.z;
		// The car brakes for the player at z 10, somewhere between 4 and 7.5, and then stays put.
		Assert.InRange(stop, 4f, 7.5f);
		Step(50);
		Assert.Equal(stop, first.transform.position.z, 4);
		// Moving the player off the road lets the car drive on to the dead end.
		player.transform.position = new Vector3(50, 0, 0);
		// A sensor at the dead end, as a following car's would be there.
		GameObject follower = Make("Follower", typeof(BoxCollider));
		follower.transform.position = new Vector3(10, 0, 40);
		CollisionSensor sensor = Get<CollisionSensor>(Make("Sensor", typeof(BoxCollider), typeof(CollisionSensor)));
		sensor.transform.parent = follower.transform;
		sensor.transform.position = new Vector3(0, 0, 40);
		float last = 0;
		// The loop runs until the car is destroyed, at most 1000 steps, and maxCars 1 keeps one
		// car at most.
		for (int i = 0; i < 1000 && first; i++)
		{
			last = first.transform.position.z;
			Step();
			Assert.True(Cars().Length <= 1);
		}
		Assert.False(first);
		// The car is removed at C, at z 40 or just before it, and the sensor placed there is no
		// longer active.
		Assert.InRange(last, 37.9f, 40f);
		Assert.False(sensor.isActive);
		Step();
		// The next car spawns at A, the origin.
		Assert.Equal(Vector3.zero, Cars().Single().transform.position);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Cars_BackAwayOnlyFromACar(bool obstacleIsCar)
	{
		GameObject obstacle;
		Road(obstacleIsCar, out obstacle);
		Step(310);
		CarDriving car = Cars().Single();
		float stop = car.transform.position.z, least = stop;
		for (int i = 0; i < 200; i++)
		{
			Step();
			least = Mathf.Min(least, car.transform.position.z);
		}
		// Only a car obstacle makes the waiting car back away; in both cases the car stays below z
		// 7.5.
		Assert.Equal(obstacleIsCar, least < stop - 0.01f);
		Assert.True(car.transform.position.z < 7.5f);
	}

	[Fact]
	public void Traffic_SkipsDeactivatedNodesAndCapsCars()
	{
		RoadNode a = null, x = null, c = null;
		Scene(() =>
		{
			c = Node(0, 300, false);
			x = Node(0, -10, true, c);
			a = Node(0, 0, true, x, c);
			Node(-20, 0, true, c);
			Node(20, 0, true, c);
			Make("Closed", typeof(BoxCollider), typeof(RoadNodeDeactivator)).transform.position = new Vector3(0, 0, -10);
			Traffic(2);
		});
		Step();
		// The deactivator at x's position marks x unavailable, takes away its spawn point and
		// drops its links; a drops its link to x, and c moves up into nodeI.
		Assert.True(x.unavailable);
		Assert.False(x.spawnPoint);
		Assert.Equal(0, x.GetNrOfEdges());
		Assert.Same(c, a.nodeI);
		Assert.Null(a.nodeII);
		Assert.Equal(1, a.GetNrOfEdges());
		Step(59);
		// Three spawn points remain, but maxCars 2 caps the cars, and none starts at x's z of -10.
		Assert.Equal(2, Cars().Length);
		Step(100);
		Assert.Equal(2, Cars().Length);
		Assert.DoesNotContain(Cars(), car => car.transform.position.z < -1);
	}
}
