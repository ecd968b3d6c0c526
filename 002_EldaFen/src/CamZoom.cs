/*
 * Keeps a player in view of a camera aimed at the origin. When the player drifts triggerAtAngle
 * degrees or more off the line to the centre, the camera backs away in small steps. It then holds
 * for 2 s and eases back toward its starting distance while the player stays near the original
 * view direction. Init must run first to find the player and record the start position and
 * approach direction.
 */
using UnityEngine;
using System;

public class CamZoom : MonoBehaviour
{

	int zoomIn;
	float zoomSpeed;
	int slowZoom;
	float zoomStartTime;
	Vector3 direction;
	Vector3 nearestCamPosition;
	float nearestCamDistance;
	Vector3 centerPosition;
	public float farestCamDistance = 20;
	public float triggerAtAngle = 50;
	GameObject playerObj; 
	
	public void Init(string stringToPlayer)
	{
		playerObj = GameObject.Find(stringToPlayer);
		centerPosition = new Vector3 (0f,0f,0f);
		nearestCamPosition = transform.localPosition;
		// direction is flattened only after the distance is taken, so nearestCamDistance is the
		// full 3D distance while movement stays horizontal.
		direction = centerPosition - nearestCamPosition;
		nearestCamDistance = (Vector3.Magnitude(direction));
		direction.y = 0;
		direction.Normalize();
	}
	
	float Alpha()
	{
		Vector3  playerDir = (playerObj.transform.localPosition - transform.localPosition);
		Vector3 centerDir = (centerPosition - transform.localPosition);
		playerDir.y = 0;
		centerDir.y = 0;
		return Mathf.Abs(Vector3.Angle(playerDir,centerDir));
	}
	
	void Update ()
	{
		//camera
		Vector3 playerDir = (playerObj.transform.localPosition - nearestCamPosition);
		playerDir.y = 0;		
		float angleBetween = Vector3.Angle(playerDir,direction);
		float zoomTimes = Time.deltaTime;
		// Speed rises by deltaTime each frame and is capped at deltaTime * 200. At 60 fps that is
		// about 0.0167 per frame, up to a cap of about 3.33, reached after 200 frames.
		float zoomMaxSpeed = Time.deltaTime* 200;
		
		// zoomStartTime starts at 0, so this also switches zooming in on once Time.time reaches 2
		// s.
		if ((zoomStartTime != -1) && (zoomStartTime + 2 <= Time.time) )
		{
			zoomIn = 1;
			slowZoom = 0;
			zoomStartTime = -1;
		}
		
		
		int outBorder = 0;
		float distancia = Vector3.SqrMagnitude(transform.localPosition - centerPosition);
		
		// Compares squared distances, avoiding a square root. With zoomSpeed 2 the braking zone
		// reaches 2 units beyond nearestCamDistance, and inside it the speed only decays.
		if ((zoomIn == 1) && (distancia <= (nearestCamDistance + zoomSpeed*zoomSpeed/2)* (nearestCamDistance + zoomSpeed*zoomSpeed/2) ))
		{
			outBorder = 1;
		}
		
		if ((Mathf.Abs (angleBetween) < triggerAtAngle) && (outBorder == 0) )
		{
			zoomIn = 1;
			zoomStartTime = -1;
			zoomSpeed  += zoomTimes;
			
			if (zoomSpeed >zoomMaxSpeed)
			{
				zoomSpeed = zoomMaxSpeed;
			}
		}
		else 
		{
			if ((zoomIn == 1) && (zoomSpeed > 0))
			{
				zoomSpeed  -= zoomTimes;
				
				if (zoomSpeed < 0)
				{
					zoomSpeed = 0;
				}
			}
			
			if (slowZoom == 1)
			{
				zoomSpeed = zoomTimes*10;
			}
		}
		
		// Moves only while farther than the start distance, so the camera stops closing in at the
		// point where it began.
		if ((zoomIn == 1) && (Vector3.SqrMagnitude(transform.localPosition - centerPosition) > (nearestCamDistance*nearestCamDistance) ) )
		{
			transform.localPosition += direction * Time.deltaTime * zoomSpeed;
		}
		
		// Each pass moves the camera 0.001 units away, up to farestCamDistance, and restarts the 2 s hold.
		while (Alpha() >= triggerAtAngle)
		{
			zoomIn = 0;
			zoomSpeed = 0;
			slowZoom = 0;
			zoomStartTime = Time.time;
			distancia = Vector3.SqrMagnitude(transform.localPosition - centerPosition);
			
			// Compared squared, so a farestCamDistance of 20 stops the retreat at a squared
			// distance of 400.
			if (distancia >= (farestCamDistance*farestCamDistance))
			{
				break;
			}
			
			transform.localPosition -= direction * 0.001f;
		}
		
		transform.LookAt(centerPosition);
	}
}
