/*
 * Turns an object sideways when it starts and then, once it is less than 30 units ahead of the
 * player in z, moves it along its own forward axis at 10 units per second. setPlayerObject must be
 * called before the first Update, which reads the player's position.
 */
using UnityEngine;

public class MovingObstacle : MonoBehaviour 
{
	GameObject player;
	
	int dir = -1;
	
	public void setPlayerObject(GameObject obj) {
		player = obj;
	}
	
	void Start() {
		float newAngle = 90;
		// An object at exactly -LINE_SIZE-2.5 in x is turned +90 degrees; every other x position
		// is turned -90.
		if(transform.position.x != -Static.LINE_SIZE-2.5f) {
			dir = 0;
			newAngle = -90;
		} else {
			dir = 0;
		}
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y+newAngle, transform.eulerAngles.z);
	
	}
	
	// Update is called once per frame
	void Update() 
	{
		if(transform.position.z - player.transform.position.z < 30) {
	        if(dir == 0) {//to left
				transform.Translate(Vector3.forward * Time.deltaTime*10);
			} else if(dir == 1) {//to right
				transform.Translate(Vector3.back * Time.deltaTime*10);
			}
		}
	}
}
