/// <summary>
/// Villager kinds numbered 2 to 4, so the default value 0 has no name.
/// </summary>
public enum VillagerTypes
{
	Teacher = 2,
	Exterminator = 3,
	Doctor = 4
}
