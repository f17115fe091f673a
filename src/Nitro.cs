/*
 * Each frame spins the object 60 degrees about z and jitters each scale axis within 0.07–0.13.
 */
using UnityEngine;

public class Nitro : MonoBehaviour
{
	
	void Start ()
	{
	}
	
	void Update ()
	{
		transform.Rotate(0, 0, 60);
		transform.localScale = new Vector3(0.1f + Random.value * 0.06f - 0.03f, 0.1f + Random.value * 0.06f - 0.03f, 0.1f + Random.value * 0.06f - 0.03f);
	}
}
