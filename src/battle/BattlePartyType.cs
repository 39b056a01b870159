namespace battle
{
	/// <summary>
	/// The side a unit belongs to, seen from the player. The battle play names the player's side
	/// Attacker and the other side Defender, whichever of them attacked; those names share the
	/// values of OWN and OPPONENT.
	/// </summary>
	public enum BattlePartyType
	{
		OWN,
		OPPONENT,
		Attacker = OWN,
		Defender = OPPONENT
	}
}
