/*
 * Sinks an object from the point given to setStartPos straight down to y = -14 at a constant 22
 * units per second, keeping its x and z. Nothing moves until setStartPos has been called with a
 * non-zero start point.
 */
using UnityEngine;

public class MineRoll : MonoBehaviour 
{
	Vector3 startPos, endPos;
	float startTime;
	
	float journeyLength;
	float targetY = -14;
	float speed = 22f;
	
	void Start()
	{
		
	}
	
	public void setStartPos(Vector3 val) {
		startPos = val;
		endPos = new Vector3(transform.position.x, targetY, transform.position.z);
		startTime = Time.time;
		// For a mine dropped at y 5.5, the journey is 19.5 units, which takes about 0.89 s at
		// speed 22.
		journeyLength = Vector3.Distance(startPos, endPos);
	}
	
	// Update is called once per frame
	void Update() 
	{
		if(startPos != Vector3.zero) {
			float distCovered = (Time.time - startTime) * speed;
			float fracJourney = distCovered / journeyLength;
			// Lerp clamps the fraction at 1, so once it arrives the object stays at endPos.
			transform.position = Vector3.Lerp(startPos, endPos, fracJourney);
		}
	}
}
