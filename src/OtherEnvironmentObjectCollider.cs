/*
 * Links this collider back to its roadside object for MotorcycleCollider.
 */
using UnityEngine;

public class OtherEnvironmentObjectCollider : MonoBehaviour {
	public OtherEnvironmentObject _otherEnvironmentObject;
}
