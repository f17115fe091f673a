/*
 * Looks up an efficiency coefficient for the current environment and a motorcycle index, and
 * treats any bike whose coefficient is below 1 as unavailable there.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class CustomEnvironment : MonoBehaviour {
	public const int TOTAL_TYPES = 5;
	public const int ENVIRONMENT_A = 0;
	public const int ENVIRONMENT_B = 1;
	public const int ENVIRONMENT_C = 2;
	public const int ENVIRONMENT_D = 3;
	public const int ENVIRONMENT_E = 4;
	public static int _type;
	/// <summary>
	/// Rows are environment types 0 to 4 and columns bike indices 0 to 8; environment A rules out
	/// bikes 5 to 8, environment B bikes 7 and 8.
	/// </summary>
	private static float[,] _motorcycleEfficiencyCoefficients = {{1f,1f,1f,1f,1f,0.8f,0.8f,0.6f,0.6f}
		,{1f,1f,1f,1f,1f,1f,1f,0.6f,0.6f}
		,{1f,1f,1f,1f,1f,0.8f,0.8f,1f,1f} 
		,{1f,1f,1f,1f,1f,0.8f,0.8f,1f,1f} 
		,{1f,1f,1f,1f,1f,0.8f,0.8f,1f,1f}};
	public static float getMotoCoefficient(int motoIndex) {
		return _motorcycleEfficiencyCoefficients[_type,motoIndex];
	}
	public static bool getMotoAvailableInEnvironment(int motoIndex) {
		if(getMotoCoefficient(motoIndex) < 1f)
		{
			return false;
		}
		return true;
	}
}
