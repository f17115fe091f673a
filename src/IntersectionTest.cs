/*
 * True as soon as any collider's world bounds in the first array overlap any in the second; false
 * if either is empty.
 */
using UnityEngine;

public class IntersectionTest : MonoBehaviour
{
	//Test two object for overlapping collider's bounds
	public static bool testTwoObjects(Collider[] collidersA, Collider[] collidersB)
	{
		for(int a=0;a<collidersA.Length;a++)
		{
			for(int b=0;b<collidersB.Length;b++)
			{
				if(collidersA[a].bounds.Intersects(collidersB[b].bounds))
				{
					return true;
				}
			}
		}
		return false;
	}
}
