/// <summary>
/// An enum with a single member, OBSTACLE, whose value is 0.
/// </summary>
public enum MapNodeType
{
	OBSTACLE
}
