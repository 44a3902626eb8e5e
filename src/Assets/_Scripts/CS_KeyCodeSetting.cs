/*
 * Collects input names in one place. The constants are key names for Input.GetKey, and the static
 * methods return axis names that must match axes configured in the project's input settings. A
 * binding can be changed here for every caller that reads it through these members, as
 * CS_MachineControl01 does.
 */
using UnityEngine;

public class CS_KeyCodeSetting : MonoBehaviour {
	public const string FORWARD = "w";
	public const string BACKWARD = "s";
	public const string TURN_LEFT = "a";
	public const string TURN_RIGHT = "d";
	public const string LEFT = "left";
	public const string RIGHT = "right";
	public const string UP = "up";
	public const string DOWN = "down";
	public const string CAMERA_ROTATE_LEFT = "q";
	public const string CAMERA_ROTATE_RIGHT = "e";
	public const string CAMERA_ZOOM_IN = "-";
	public const string CAMERA_ZOOM_OUT = "=";
	public const string SWITCH_LAMP = "z";
	public const string SWITCH_FLASH_LIGHT = "x";
	public const string SWITCH_LEFT_INDICATOR = "c";
	public const string SWITCH_RIGHT_INDICATOR = "v";
	public const string SWITCH_WIPER = "b";
	public const string CAR_HORN = "n";
	public const string ESCAPE = "escape";
	public const string SPACE = "space";
	public const string SHOOT_1 = "left ctrl";
	public const string SHOOT_2 = "right ctrl";
	
	/// <summary>
	/// Input.GetAxis throws an ArgumentException if no axis with this name is configured.
	/// </summary>
	public static string GetVertical(){
		return "Vertical";
	}
	
	public static string GetHorizontal(){
		return "Horizontal";
	}
	
	public static string GetArrowVertical(){
		return "Vertical_UD";
	}

	public static string GetArrowHorizontal(){
		return "Horizontal_LR";
	}
}
