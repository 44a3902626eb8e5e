/// <summary>
/// Car type codes; only BUILDINGS is listed here, with value 4.
/// </summary>
public enum CAR_TYPES
{
	BUILDINGS = 4,
}
