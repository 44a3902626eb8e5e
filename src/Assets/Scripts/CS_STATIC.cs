/*
 * Stateless helpers shared by other scripts. They convert angles, map numeric type codes to car,
 * airplane and cargo names, format times and grades, set up collision layers and hide meshes.
 */
using UnityEngine;
using System.Xml.Serialization;

public class CS_STATIC : MonoBehaviour
{
    /// <summary>
    /// Turns a yaw in degrees into a flat unit direction: 0° gives +z and 90° gives +x.
    /// </summary>
    public static Vector3 GetLook(float yAngle)
    {
		float rad = yAngle * Mathf.Deg2Rad;
        return new Vector3(Mathf.Sin(rad), 0, Mathf.Cos(rad));
    }

	public static float ConvertDegTo180(float deg)
	{
		if(Mathf.Abs(deg - 180) < 0.1f) // for strech issue
			return deg;
		// Maps (180, 360] to (-180, 0], so 270 gives -90.
		if(deg > 180)
			deg -= 360;
		return deg;
	}

	public static float ConvertDegTo360(float deg)
	{
		// Wraps by one turn only: -90 gives 270, 370 gives 10, and -400 gives -40.
		if(deg < 0)
			deg += 360;
		if(deg > 360)
			deg -= 360;
		return deg;
	}

	/// <summary>
	/// Applies the float version to each axis.
	/// </summary>
	public static Vector3 ConvertDegTo180(Vector3 deg)
	{
		Vector3 result = Vector3.zero;
		result.x = ConvertDegTo180(deg.x);
		result.y = ConvertDegTo180(deg.y);
		result.z = ConvertDegTo180(deg.z);
		return result;
	}

	public static Vector3 ConvertDegTo360(Vector3 deg)
	{
		Vector3 result = Vector3.zero;
		result.x = ConvertDegTo360(deg.x);
		result.y = ConvertDegTo360(deg.y);
		result.z = ConvertDegTo360(deg.z);
		return result;
	}

	public static string GetCarName(int type)
	{
		switch(type)
		{ // this is Car Package.
			case 1:
				return "01PT";
			case 2:
				return "02JB";
			case 3:
				return "03CL";
			case 4:
				return "04CPT";
			case 5:
				return "05OIL";
			case 6:
				return "06FD";
			case 7:
				return "07DI";
			default:
				return "ErrCarType(" + type + ")";
		}
	}

	public static string GetTypeName(int type)
	{ // use for I/O file
		// Codes from 1 to MAX_CARTYPE are cars, 11 to 13 airplanes, and 21 to 23 cargo and dolly.
		if(type > 0 && type <= CS_GameData.MAX_CARTYPE)
		{
			return GetCarName(type);
		}
		else if(type > 10 && type <= 13)
		{
			return GetAirplaneName(type);
		}
		switch(type)
		{ // this is Car Package.
			case 21:
				return "CargoS";
			case 22:
				return "CargoL";
			case 23:
				return "Dolly";
		}
		return "Error Type (" + type + ")";
	}

	/// <summary>
	/// Reverse of GetCarName by exact string match. It returns 0 when no car name matches.
	/// </summary>
	public static int GetCarType(string name)
	{
		for(int i=1;i <= CS_GameData.MAX_CARTYPE; i++)
		{
			if(GetCarName(i) == name)
				return i;
		}
		return 0;
	}

	public static string GetAirplaneName(int type)
	{
		switch(type)
		{
			case 11:
				return "PJ";
			case 12:
				return "B747";
			case 13:
				return "A380";
		}
		return "ErrAirplaneType(" + type + ")";
	}

	/// <summary>
	/// 21 gives 1, 22 gives 2, and anything else gives 0.
	/// </summary>
	public static int GetCargoSize(int type)
	{
		if(type == 21)
			return 1;
		if(type == 22)
			return 2;
		return 0;
	}

	/// <summary>
	/// 125 gives "02:05". Minutes are not folded into hours, so 3600 gives "60:00".
	/// </summary>
	public static string GetTimeString(int s)
	{
		int min = s / 60;
		int sec = s % 60;
		string m = min < 10 ? "0" + min : min.ToString();
		string sc = sec < 10 ? "0" + sec : sec.ToString();
		string timeStr = m + ":" + sc;
		return timeStr;
	}

	/// <summary>
	/// Grades by how far the score exceeds the target, relative to the target. Score 150 against
	/// 100 gives gt 0.5, which is not above 0.5, so "B". A score of 0 or below the target gives
	/// "-", and a score equal to the target gives "E".
	/// </summary>
	public static string GetGrade(int score, int target)
	{
		if(score == 0)
			return "-";
		if(score - target == 0)
			return "E";
		float point = (float)score - (float)target;
		float gt = 0;
		if(point > 0)
			gt = point / target;

		if(gt > 0.5f)
			return "A";
		else if(gt > 0.4f)
			return "B";
		else if(gt > 0.3f)
			return "B";
		else if(gt > 0.2f)
			return "C";
		else if(gt > 0.1f)
			return "D";
		else if(gt > 0.0f)
			return "E";
		return "-";
	}

	/// <summary>
	/// Checks all 32 layers and turns off collision between mainLayer and each one not listed. It
	/// only ignores pairs and never re-enables listed ones.
	/// </summary>
	public static void IgnoreAllCollisionWithoutLayers(int mainLayer, int[] collideWithLayer)
	{
		for(int i=0;i<32;i++)
		{
			if(i == mainLayer)
				continue;
			bool collide = false;
			for(int j=0;j<collideWithLayer.Length;j++)
			{
				if(i == collideWithLayer[j])
				{
					collide = true;
					break;
				}
			}
			if(!collide)
				Physics.IgnoreLayerCollision(mainLayer, i);
		}
	}

	/// <summary>
	/// Single-layer form of the method above.
	/// </summary>
	public static void IgnoreAllCollisionWithoutLayer(int mainLayer, int collideWithLayer)
	{
		for(int i=0;i<32;i++)
		{
			if(i == mainLayer)
				continue;
			if(i == collideWithLayer)
				continue;
			Physics.IgnoreLayerCollision(mainLayer, i);
		}
	}

	public static void HiddenObject(Transform trm, bool flag)
	{
		// Includes trm's own renderer. flag true hides the meshes and false shows them.
		MeshRenderer[] mrs = trm.GetComponentsInChildren<MeshRenderer>();
		for(int i=0;i < mrs.Length; i++)
		{
			mrs[i].enabled = !flag;
		}
	}
}
