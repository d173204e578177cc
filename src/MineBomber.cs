/*
 * Drops mines ahead of the player in repeating waves while a run is in progress. A counter
 * advances each frame and wraps after 20 seconds; only while it is between 10 and 20 does a second
 * timer spawn a random mine prefab every MINEDROP_TIME seconds. Each mine is placed, handed its
 * start point for MineRoll, optionally given a splash effect, announced with a sound and linked to
 * the player through SeaObject. Both counters are cleared while the player has no lives.
 */
using UnityEngine;
using System;

public class MineBomber : MonoBehaviour {
	
	public GameObject player;
	public GameObject[] mines;
	public GameObject[] obstacles;
	public AudioClip sound;
	public GameObject splashparticles;
	
	float bombStartCounter = 0;
	float timer;
	int simpleCounter;
	Matrix4x4 matrixGui;
	Player playerScr;
	/// <summary>
	/// The seed keeps only the low 16 bits of the tick count, so it is always a non-negative int.
	/// </summary>
	System.Random rnd = new System.Random( (int)DateTime.Now.Ticks & 0x0000FFFF);
	
	void Start () {
		playerScr = player.GetComponent<Player>();
	}
	
	
	// Update is called once per frame
	void Update () {
		if(playerScr.getLives()==0) {
			timer = 0;
			bombStartCounter = 0;
			return;
		}
		if(Static.gameState != Static.STATE_RUN)
			return;
		
		bombStartCounter+=Time.deltaTime;
		
		
		if(isBombTime()) {
			timer += Time.deltaTime;
			if(timer > Static.MINEDROP_TIME) {
				// Names begin with "tmp_gen_" so that removeGenerated in main, which destroys
				// every object whose name starts with "tmp_", clears these mines on reset.
				GameObject go = Instantiate(mines[rnd.Next(0, mines.Length)]);
				go.name = "tmp_gen_minebomber"+(simpleCounter ++);
				Vector3 fv = player.transform.position;
				fv += player.transform.forward * Static.MINEDROP_DISTANCE;
				fv.y = 5.5f;
				// Random.Next's upper bound is exclusive, so Next(-1, 2) yields -1, 0 or 1, one of
				// three lanes; the z jitter below likewise spans -5 to 4.
				fv.x = Static.LINE_SIZE * rnd.Next(-1, 2);
				fv.z += rnd.Next(-5, 5);
				go.transform.position = fv;
				
				timer = 0;
				
				//FLING OUT THE MINE
				MineRoll roll = go.GetComponent<MineRoll>();
				// The transform is positioned first because MineRoll.setStartPos reads
				// transform.position to build its end point.
				roll.setStartPos(fv);
				
				if(splashparticles!=null) {
					GameObject splash = Instantiate(splashparticles);
					splash.transform.parent = go.transform;
					splash.transform.position = Vector3.zero;
					splash.transform.localPosition = Vector3.zero;
				}
				
				AudioSource.PlayClipAtPoint(sound, player.transform.position);
				
				go.GetComponent<SeaObject>().setPlayer(player);
			}
		}
		// Wrapping at 20 gives a 10-second quiet spell followed by a 10-second drop window.
		if(bombStartCounter > 20)  {
			bombStartCounter = 0;
		}
	}
	
	bool isBombTime() {
		return bombStartCounter>10 && bombStartCounter<20;
	}
}
