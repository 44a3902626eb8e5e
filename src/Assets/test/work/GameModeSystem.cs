/// <summary>
/// The player car type constant equals CS_CarBase.TYPE_PUSHBACK and is fixed at compile time.
/// </summary>
public class GameModeSystem
{
	public static class carType
	{
		public const int PLAYER = CS_CarBase.TYPE_PUSHBACK;
	}
}
