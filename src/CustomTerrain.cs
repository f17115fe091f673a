/*
 * Scrolls the road planes toward the camera at the bike's speed and recycles them, and converts
 * between the three lane numbers and their x positions. customUpdate takes frame time and speed
 * from its caller; the lane helpers are static and use only Random.
 */
using UnityEngine;
 
public class CustomTerrain : MonoBehaviour {
	public const int LANE_01 = 1;
	public const int LANE_02 = 2;
	public const int LANE_03 = 3;
	public const float OFFROAD_BEGIN_X = 5f;
	public GameObject[] _topPlanes;
	public GameObject[] _bottomPlanes;
	public Texture[] _terrainTextures;
	private GameObject firstBottomPlane;
	public Material _simpleRoadMaterial;
	public bool _isMainMenu;
	/// <summary>
	/// Bottom planes stay still in the main menu. Once the second top plane reaches the bike's
	/// start z, the front plane moves to the array's end and is pushed forward 30 units per plane
	/// (120 with four), so planes spaced 30 apart keep forming a strip; outside the menu both
	/// arrays shift together and need equal length.
	/// </summary>
	public void customUpdate (float deltaTime, float motorcycleSpeed) {
		foreach(GameObject plane in _topPlanes)
		{
			plane.transform.Translate(0f,0f,-motorcycleSpeed*deltaTime);
		}
		if(!_isMainMenu)
		{
			foreach(GameObject plane in _bottomPlanes)
			{
				plane.transform.Translate(0f,0f,-motorcycleSpeed*deltaTime);
			}
		}
		if(_topPlanes[1].transform.position.z <= Motorcycle.INITIAL_POSITION.z)
		{
			GameObject newFirstTopPlane = _topPlanes[0];
			if(!_isMainMenu)
			{
				firstBottomPlane = _bottomPlanes[0];
			}
			for(int x=0;x<_topPlanes.Length-1;x++)
			{
				_topPlanes[x] = _topPlanes[x+1];
				if(!_isMainMenu)
				{
					_bottomPlanes[x] = _bottomPlanes[x+1];
				}
			}
			_topPlanes[_topPlanes.Length-1] = newFirstTopPlane;
			if(!_isMainMenu)
			{
				_bottomPlanes[_bottomPlanes.Length-1] = firstBottomPlane;
			}
			newFirstTopPlane.transform.Translate(0f,0f, 30*_topPlanes.Length);
			if(!_isMainMenu)
			{
				firstBottomPlane.transform.Translate(0f,0f, 30*_bottomPlanes.Length);
			}
		}
	}
	public void setEnvironment () {
	}
	/// <summary>
	/// Picks one of the two other lanes with even odds; an unknown lane gives lane 1.
	/// </summary>
	public static int getOtherLane(int lane)
	{
		switch(lane)
		{
			case LANE_01:
					if(Random.value>=0.5f)
					{
						return LANE_02;
					}
					else
					{
						return LANE_03;
					}
			case LANE_02: 
					if(Random.value>=0.5f)
					{
						return LANE_01;
					}
					else
					{
						return LANE_03;
					}
			case LANE_03: 
					if(Random.value>=0.5f)
					{
						return LANE_01;
					}
					else
					{
						return LANE_02;
					}
		}
		return LANE_01;
	}
	/// <summary>
	/// Edge lanes always give the middle lane; the middle lane picks either edge.
	/// </summary>
	public static int getOtherNearestLane(int lane)
	{
		switch(lane)
		{
			case LANE_01:
					return LANE_02;
			case LANE_02: 
					if(Random.value>=0.5f)
					{
						return LANE_01;
					}
					else
					{
						return LANE_03;
					}
			case LANE_03: 
					return LANE_02;
		}
		return LANE_01;
	}
	public static float getXPositionByLane(int lane)
	{
		switch(lane)
		{
			case LANE_01:
					return -3;
			case LANE_02: 
					return 0;
			case LANE_03: 
					return 3;
		}
		return 1;
	}
	/// <summary>
	/// Random.value*10 mod 3, floored, is 0, 1 or 2, giving lanes 1 to 3.
	/// </summary>
	public static int getRandomLane()
	{
		return Mathf.FloorToInt(((Random.value*10f)%3f))+1;
	}
	public static int getRandomLaneInMenu()
	{
		return Mathf.CeilToInt(((Random.value*10f)%2f))+1;
	}
	/// <summary>
	/// Rounds first, so 2.6 maps to lane 3, while values that do not round to -3, 0 or 3 fall back
	/// to lane 1.
	/// </summary>
	public static int getLaneByXPosition(float xPosition)
	{
		switch(Mathf.RoundToInt(xPosition))
		{
			case -3:
			return LANE_01;
			case 0: 
			return LANE_02;
			case 3: 
			return LANE_03;
		}
		return LANE_01;
	}
}
