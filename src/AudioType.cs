/// <summary>
/// Named audio groups for Audio; groups 0 and 1 are the cannon's boom and the voices.
/// </summary>
public enum AudioType
{
	Effect_Cannon_Hit = 2,
	Effect_Ground_Hit
}
