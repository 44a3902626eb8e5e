/*
 * Keeps the game framed at a 1024x768 design size. Awake stores the design size in statics and
 * classifies the monitor by its last listed resolution. It then picks a fullscreen width and
 * creates a black backdrop camera. FixedUpdate polls the screen: a width change reframes the main
 * camera, and a fullscreen toggle reapplies the resolution.
 */
using UnityEngine;

public enum RatioType
{
	RATIO_4to3, RATIO_16to9
}

public class CS_ResolutionHandle : MonoBehaviour
{
	private float _fixedwidth = 1024f;
	private float _fixedHeight = 768f;
	private float _maxwidth = 1366f;
	
	private int _currwidth;
	private bool _fullscreen;

	private static Camera mainCam;
	private static Camera blackCam;
	private static float fixedwidth;
	private static float fixedheight;
	private static float fixedratio;
	private static float	fullscreenWidth;
	public static RatioType ratioType;
	
	void Awake()
	{
		fixedwidth = _fixedwidth;
		fixedheight = _fixedHeight;
		// 1024/768 ≈ 1.333; monitors wider than this count as 16:9.
		fixedratio = _fixedwidth / _fixedHeight;
		ratioType = GetRatioType(monitorratio);
		if(ratioType == RatioType.RATIO_16to9)
			fullscreenWidth = Mathf.Min(_maxwidth, MaxResolution.width);
		else
			fullscreenWidth = fixedwidth;
		CreateBlackCamera();
		
		_currwidth = Screen.width;
		_fullscreen = Screen.fullScreen;
	}

	static void CreateBlackCamera()
	{
		if(blackCam == null)
		{
			blackCam = new GameObject("BlackCam", new System.Type[]{typeof(Camera)}).camera;
			// Lowest depth makes it render before every other camera, and culling mask 0 draws no
			// objects. It only clears to black, so areas outside the main camera's rect stay
			// black.
			blackCam.depth = int.MinValue;
			blackCam.clearFlags = CameraClearFlags.SolidColor;
			blackCam.backgroundColor = Color.black;
			blackCam.cullingMask = 0;
		}
	}
	
	void FixedUpdate()
	{
		if(_currwidth != Screen.width)
		{
			_currwidth = Screen.width;
			SetCamera();
		}
		if(_fullscreen != Screen.fullScreen)
		{
			_fullscreen = Screen.fullScreen;
			ChangeResolution();
		}
	}
	
	private RatioType GetRatioType(float ratio)
	{
		if(ratio > fixedratio)
			return RatioType.RATIO_16to9;
		return RatioType.RATIO_4to3;
	}

	public static void ChangeResolution()
	{
		bool fs = Screen.fullScreen;
		int w = fs ? (int)fullscreenWidth : (int)fixedwidth;
		int h = (int)fixedheight;
		// Height is always 768; windowed width is always 1024.
		Screen.SetResolution(w, h, fs);
	}
	
	public static float monitorratio
	{
		get
		{
			// Treats the last entry of Screen.resolutions as the monitor's maximum.
			Resolution[] rs = Screen.resolutions;
			int c = rs.Length;
			float width = rs[c-1].width;
			float height = rs[c-1].height;
			float retio = width / height;
			return retio;
		}
	}

	public static Resolution MaxResolution
	{
		get
		{
			Resolution[] rs = Screen.resolutions;
			int c = rs.Length;
			return rs[c-1];
		}
	}
	
	public static void SetCamera()
	{
		if(mainCam == null)
		{
			mainCam = Camera.main;
			if(mainCam == null)
				return;
		}
		if(ratioType == RatioType.RATIO_16to9)
		{
			// Narrows the main camera to a centered 4:3 strip. At 1366x768, currratio ≈ 1.779 and
			// a ≈ 0.25, so the rect starts at x 0.125 with width 0.75.
			float a = 1.0f - (fixedratio / currratio);
			mainCam.rect = new Rect(a/2.0f, 0, 1-a, 1);
		}
	}

	public static float currratio
	{
		get
		{
			float ratio = (float)Screen.width/(float)Screen.height;
			return ratio;
		}
	}

	public static Rect screenrect
	{
		get
		{
			// A design-sized rect centered horizontally on the current screen.
			float x = Screen.width / 2 - (fixedwidth / 2);
			return new Rect(x, 0, fixedwidth, fixedheight);
		}
	}
}
