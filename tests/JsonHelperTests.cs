/*
 * Checks that JsonHelper arrays, compact or pretty, read back field for field with an unset count
 * as 0, and that FixJson makes a bare array readable by FromJson.
 */
using System;
using System.Linq;
using Xunit;

public class JsonHelperTests
{
	[Serializable]
	public class Entry
	{
		public string id;
		public int count;
	}

	[Fact]
	public void ArraysRoundTripThroughTheItemsWrapper()
	{
		Entry[] entries = { new Entry { id = "gloves", count = 2 }, new Entry { id = "hat" } };
		foreach (string json in new[] { JsonHelper.ToJson(entries), JsonHelper.ToJson(entries, true) })
		{
			Entry[] back = JsonHelper.FromJson<Entry>(json);
			Assert.Equal("gloves 2,hat 0", string.Join(",", back.Select(e => e.id + " " + e.count)));
		}
		Assert.Equal(new[] { 3, 1, 4 }, JsonHelper.FromJson<int>(JsonHelper.FixJson("[3,1,4]")));
	}
}
