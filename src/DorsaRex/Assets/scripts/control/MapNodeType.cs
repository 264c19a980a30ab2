public enum MapNodeType
{
	OBSTALCE
}
