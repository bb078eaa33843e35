using UnityEngine;
using System.Collections;

/// <summary>
/// Sets up the road network and keeps the traffic going: spawns copies of carPrefabs at the
/// RoadNodes marked spawnPoint, up to maxCars at a time.
/// </summary>
public class CarSpawnManager : MonoBehaviour
{
	public GameObject[] carPrefabs;
	public int maxCars = 10;
	/// <summary>
	/// Seconds a spawn node waits after its last spawn before it spawns again.
	/// </summary>
	public float spawnInterval = 5f;
	
	int nrOfCars = 0;
	ArrayList spawnNodes = new ArrayList();
	
	void Start()
	{
		Object[] found = FindObjectsOfType(typeof(RoadNode));
		Component[] roadNodes = new Component[found.Length];
		for (int i = 0; i < found.Length; i++) {
			roadNodes[i] = (Component) found[i];
		}
		
		// The deactivators mark the nodes first, then the nodes pack their links (see RoadNode._Awake).
		foreach (RoadNodeDeactivator deactivator in FindObjectsOfType(typeof(RoadNodeDeactivator))) {
			deactivator._Awake(roadNodes);
		}
		foreach (RoadNode node in roadNodes) {
			node._Awake();
		}
		
		foreach (RoadNode node in roadNodes) {
			if (node.spawnPoint) {
				spawnNodes.Add(node);
			}
		}
	}
	
	void Update()
	{
		if (carPrefabs.Length == 0) {
			return;
		}
		foreach (RoadNode node in spawnNodes) {
			if (nrOfCars >= maxCars) {
				return;
			}
			if (Time.time - node.lastSpawn >= spawnInterval) {
				SpawnCar(node);
			}
		}
	}
	
	void SpawnCar(RoadNode node)
	{
		node.lastSpawn = Time.time;
		RoadNode target = node.GetRandomEdge();
		if (target == null) {
			return;
		}
		
		GameObject prefab = carPrefabs[Random.Range(0, carPrefabs.Length)];
		GameObject car = (GameObject) Instantiate(prefab, node.cachedTransform.position, Quaternion.identity);
		CarDriving carDriving = (CarDriving) car.GetComponent(typeof(CarDriving));
		carDriving.owner = this;
		carDriving.SetTargetNode(target);
		nrOfCars++;
	}
	
	/// <summary>
	/// Called by a car as it removes itself, which makes room for the next one.
	/// </summary>
	public void CarDestroyed()
	{
		nrOfCars--;
	}
}
