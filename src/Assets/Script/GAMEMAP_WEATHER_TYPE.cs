/// <summary>
/// Map weather kinds: Sunny is 0 and Winter follows as 1.
/// </summary>
public enum GAMEMAP_WEATHER_TYPE
{
	Sunny = 0,
	Winter,
}
