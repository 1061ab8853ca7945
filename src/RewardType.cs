/// <summary>
/// Three values naming which kind of thing a reward gives.
/// </summary>
public enum RewardType
{
	Bucks,
	Coins,
	Item
}
