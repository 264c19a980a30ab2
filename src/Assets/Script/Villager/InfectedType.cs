// The virus types that a villager or the god carries, as the int InfectedType of Villager, PlayerModel and
// AedesMinion; 0 is no virus.
public static class InfectedType {
	
	public const int NONE = 0;
	
	// Inside a Villager, InfectedType names its int property (Exterminator reads InfectedType.NONE there).
	extension(int infectedType) {
		public int NONE { get { return InfectedType.NONE; } }
	}
}
