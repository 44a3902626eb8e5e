/// <summary>
/// Two car state codes as integers: 0 is idling, 1 is driving.
/// </summary>
public static class CS_CarState
{
	public const int IDLING = 0;
	public const int DRIVING = 1;
}
