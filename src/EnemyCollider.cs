/*
 * Links this collider back to its Enemy for MotorcycleCollider's lookup.
 */
using UnityEngine;

public class EnemyCollider : MonoBehaviour {
	public Enemy _enemy;
}
