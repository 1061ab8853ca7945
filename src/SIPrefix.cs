/// <summary>
/// Shortens numbers with an SI prefix.
/// </summary>
public static class SIPrefix
{
	private static readonly string[] PREFIXES = { "", "k", "M", "G" };

	/// <summary>
	/// The value divided by thousands until at most maxDigits digits show, with its prefix,
	/// e.g. (12345, 4) gives "12k".
	/// </summary>
	public static string GetDisplayString(int value, int maxDigits)
	{
		long limit = 1;
		for (int i = 0; i < maxDigits; i++)
			limit *= 10;

		long shown = value;
		int prefix = 0;
		while (System.Math.Abs(shown) >= limit && prefix < PREFIXES.Length - 1)
		{
			shown /= 1000;
			prefix++;
		}

		return shown + PREFIXES[prefix];
	}
}
