/// <summary>
/// A struct, so each copy is independent: a type code, two values and an updated flag.
/// </summary>
public struct CS_LevelContent{
	public int m_Type;
	public float m_Value;
	public float m_SubValue;
	public bool m_Updated;
}
