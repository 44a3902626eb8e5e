/// <summary>
/// Grow area colours: YELLOW is 0 and GREEN follows as 1.
/// </summary>
public enum GrowAreaColorType
{
	YELLOW = 0,
	GREEN,
}
