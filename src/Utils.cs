using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Static helpers: weighted picks, CSV import, hierarchy search, mesh stitching, averages.
/// </summary>
public static class Utils
{
	public delegate float GetWeight<T>(T item);

	/// <summary>
	/// Weighted random pick drawn with UnityEngine.Random. Entries of weight 0 or less are never
	/// picked; default(T) when none can be.
	/// </summary>
	public static T RoulletteSelection<T>(T[] items, GetWeight<T> weight)
	{
		float total = 0f;
		float[] weights = new float[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			weights[i] = weight(items[i]);
			if (weights[i] > 0f)
				total += weights[i];
		}

		if (total <= 0f)
			return default(T);

		float pick = UnityEngine.Random.Range(0f, total);
		int last = -1;
		for (int i = 0; i < items.Length; i++)
		{
			if (weights[i] <= 0f)
				continue;

			if (pick < weights[i])
				return items[i];

			pick -= weights[i];
			last = i;
		}

		// Range includes its maximum, so the pick can land exactly on the end.
		return items[last];
	}

	/// <summary>
	/// The header row names public fields; each following row is one item. Empty cells and
	/// unknown columns keep the field's default.
	/// </summary>
	public static T[] LoadCSVItems<T>(string csv) where T : new()
	{
		List<List<string>> rows = ParseCSV(csv);
		List<T> items = new List<T>();
		if (rows.Count == 0)
			return items.ToArray();

		FieldInfo[] fields = new FieldInfo[rows[0].Count];
		for (int c = 0; c < fields.Length; c++)
			fields[c] = typeof(T).GetField(rows[0][c].Trim(), BindingFlags.Public | BindingFlags.Instance);

		for (int r = 1; r < rows.Count; r++)
		{
			object item = new T();
			for (int c = 0; c < fields.Length && c < rows[r].Count; c++)
			{
				string cell = rows[r][c].Trim();
				if (fields[c] != null && cell.Length > 0)
					fields[c].SetValue(item, ParseValue(fields[c].FieldType, cell));
			}
			items.Add((T)item);
		}

		return items.ToArray();
	}

	private static object ParseValue(Type type, string cell)
	{
		if (type == typeof(string))
			return cell;
		if (type.IsEnum)
			return Enum.Parse(type, cell, true);
		if (type == typeof(bool))
			return cell == "1" || (cell != "0" && bool.Parse(cell));
		return Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Rows of cells; a quoted cell may hold commas, line breaks and doubled quotes. Blank lines
	/// are skipped.
	/// </summary>
	private static List<List<string>> ParseCSV(string csv)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;

		for (int i = 0; i <= csv.Length; i++)
		{
			char ch = i < csv.Length ? csv[i] : '\n';
			if (quoted)
			{
				if (ch == '"' && i + 1 < csv.Length && csv[i + 1] == '"')
				{
					cell.Append('"');
					i++;
				}
				else if (ch == '"')
					quoted = false;
				else if (i < csv.Length)
					cell.Append(ch);
			}
			else if (ch == '"')
				quoted = true;
			else if (ch == ',')
			{
				row.Add(cell.ToString());
				cell.Length = 0;
			}
			else if (ch == '\n')
			{
				row.Add(cell.ToString());
				cell.Length = 0;
				if (row.Exists(c => c.Trim().Length > 0))
					rows.Add(row);
				row = new List<string>();
			}
			else if (ch != '\r')
				cell.Append(ch);
		}

		return rows;
	}

	/// <summary>
	/// First descendant of root (depth first) with the name; null if none.
	/// </summary>
	public static Transform FindChildByName(string name, Transform root)
	{
		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			if (child.name == name)
				return child;

			Transform found = FindChildByName(name, child);
			if (found != null)
				return found;
		}

		return null;
	}

	/// <summary>
	/// Adds a child of root with a SkinnedMeshRenderer sharing the source's mesh and materials,
	/// its bones bound by name to root and the bones under it.
	/// </summary>
	public static GameObject StitchSkinnedMeshes(Transform root, SkinnedMeshRenderer source)
	{
		GameObject go = new GameObject(source.name);
		go.transform.SetParent(root, false);

		SkinnedMeshRenderer rend = go.AddComponent<SkinnedMeshRenderer>();
		rend.sharedMesh = source.sharedMesh;
		rend.sharedMaterials = source.sharedMaterials;

		Transform[] bones = new Transform[source.bones.Length];
		for (int i = 0; i < bones.Length; i++)
		{
			if (source.bones[i] != null)
				bones[i] = FindBone(source.bones[i].name, root);
		}
		rend.bones = bones;
		if (source.rootBone != null)
			rend.rootBone = FindBone(source.rootBone.name, root);

		return go;
	}

	private static Transform FindBone(string name, Transform root)
	{
		return root.name == name ? root : FindChildByName(name, root);
	}

	public class CumulativeMovingAverage
	{
		private int _count;
		private float _avg;

		public float Avg { get { return _avg; } }

		public void AddValue(float value)
		{
			_count++;
			_avg += (value - _avg) / _count;
		}

		public void Reset()
		{
			_count = 0;
			_avg = 0f;
		}
	}
}
