/// <summary>
/// A waypoint of type id 1, which Waypoint treats as a house. It records whether a curtain or a
/// pesticide coil is placed, and HasItem is true if either one is.
/// </summary>
public class House : Waypoint
{
	private bool m_hasCurtain;
	private bool m_hasPesticideCoil;

	public override int TypeId
	{
		get { return 1; }
	}

	public bool HasCurtain
	{
		get { return m_hasCurtain; }
		set { m_hasCurtain = value; }
	}

	public bool HasPesticideCoil
	{
		get { return m_hasPesticideCoil; }
		set { m_hasPesticideCoil = value; }
	}

	public bool HasItem
	{
		get { return m_hasCurtain || m_hasPesticideCoil; }
	}
}
