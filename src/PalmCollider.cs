/*
 * Links this collider back to its palm for MotorcycleCollider's lookup.
 */
using UnityEngine;

public class PalmCollider : MonoBehaviour {
	public Palm _palm;
}
