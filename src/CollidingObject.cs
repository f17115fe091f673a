/*
 * Exposes speed, mass, owning GameObject and colliders of a colliding object.
 */
using UnityEngine;

public interface CollidingObject {
	float speed {get;}
	float mass {get;}
	
	GameObject container {get;}
	
	Collider[] colliders {get;}
}
