using UnityEngine;
using System;

/// <summary>
/// Sits on the main camera and keeps the floor endless: a tile that falls wholly behind the camera
/// moves ahead of the farthest one with its pickups shown again, and gets one obstacle.
/// </summary>
public class InfiniteTerrain : MonoBehaviour {
	
	public GameObject player;
	public GameObject[] terrains;
	public GameObject[] obstacles;
	public float tileLength = 50f;
	
	Vector3[] startPositions;
	System.Random rnd = new System.Random( (int)DateTime.Now.Ticks & 0x0000FFFF);
	
	public void init() {
		startPositions = new Vector3[terrains.Length];
		for(int i=0; i<terrains.Length; i++) {
			startPositions[i] = terrains[i].transform.position;
		}
	}
	
	public void setAllPos() {
		for(int i=0; i<terrains.Length; i++) {
			terrains[i].transform.position = startPositions[i];
			showPickups(terrains[i]);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Static.gameState == Static.STATE_RUN) {
			UpdateTerrainPositionsAndNeighbors();
		}
	}
	
	public void UpdateTerrainPositionsAndNeighbors() {
		float farthestZ = terrains[0].transform.position.z;
		foreach(GameObject tile in terrains) {
			farthestZ = Mathf.Max(farthestZ, tile.transform.position.z);
		}
		foreach(GameObject tile in terrains) {
			Vector3 pos = tile.transform.position;
			// Tiles start at their position and run tileLength along z.
			if(pos.z + tileLength < transform.position.z) {
				farthestZ += tileLength;
				pos.z = farthestZ;
				tile.transform.position = pos;
				showPickups(tile);
				placeObstacle(pos.z);
			}
		}
	}
	
	void showPickups(GameObject tile) {
		for(int i=0; i<tile.transform.childCount; i++) {
			GameObject item = tile.transform.GetChild(i).gameObject;
			if(item.name.StartsWith("floor_")) {
				item.SetActive(true);
			}
		}
	}
	
	void placeObstacle(float tileZ) {
		GameObject prefab = obstacles[rnd.Next(0, obstacles.Length)];
		GameObject go = Instantiate(prefab);
		// The tmp_ prefix lets main.removeGenerated clear it at a new run.
		go.name = "tmp_" + prefab.name;
		Vector3 pos = prefab.transform.position;
		pos.z = tileZ + rnd.Next(0, (int)tileLength);
		MovingObstacle moving = go.GetComponent<MovingObstacle>();
		if(moving != null) {
			// Beside the outer lanes on either side; its Start turns it to cross the lanes.
			pos.x = (Static.LINE_SIZE + 2.5f) * (rnd.Next(0, 2) == 0 ? -1 : 1);
			moving.setPlayerObject(player);
		} else {
			pos.x = Static.LINE_SIZE * rnd.Next(-1, 2);
		}
		go.transform.position = pos;
		go.GetComponent<SeaObject>().setPlayer(player);
	}
}
