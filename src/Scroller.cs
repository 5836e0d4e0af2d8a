/*
 * Scrolls the object upward at scrollSpeed units per second from its start position, jumping back
 * each time the offset reaches tileSizeZ.
 */
using UnityEngine;

public class Scroller : MonoBehaviour 
{	
	Vector3 startPosition;
	
	public float scrollSpeed;
	public float tileSizeZ = 1.0f;
	
	void Start() 
	{
		startPosition = transform.position;
	}

	void Update() 
	{
		float newPosition = Mathf.Repeat(Time.time * scrollSpeed, tileSizeZ);
		transform.position = startPosition + Vector3.up * newPosition;
	}

}
