// Stand-in for the CSVReader script: splits CSV text into a grid of [column, row] cells.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CSVReader
{
	/// <summary>
	/// Grid indexed [column, row]. Quoted fields may hold commas, line breaks and "" for a quote.
	/// A final line break does not start a row. The grid has one spare row after the last line
	/// (callers loop row &lt; GetUpperBound(1)); cells a line does not reach and the spare row are
	/// null, a field left empty is "".
	/// </summary>
	public static string[,] SplitCsvGrid(string csvText)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var field = new StringBuilder();
		bool quoted = false, any = false;
		string text = csvText ?? "";
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') { quoted = true; any = true; }
			else if (c == ',') { row.Add(field.ToString()); field.Clear(); any = true; }
			else if (c == '\r' || c == '\n')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				if (any || field.Length > 0) row.Add(field.ToString());
				rows.Add(row);
				row = new List<string>();
				field.Clear();
				any = false;
			}
			else field.Append(c);
		}
		if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }

		int width = 1;
		foreach (List<string> r in rows) width = Mathf.Max(width, r.Count);
		var grid = new string[width, rows.Count + 1];
		for (int y = 0; y < rows.Count; y++)
			for (int x = 0; x < rows[y].Count; x++) grid[x, y] = rows[y][x];
		return grid;
	}

	public static void DebugOutputGrid(string[,] grid)
	{
		var text = new StringBuilder();
		for (int y = 0; y <= grid.GetUpperBound(1); y++)
		{
			for (int x = 0; x <= grid.GetUpperBound(0); x++) text.Append(grid[x, y]).Append('|');
			text.Append('\n');
		}
		Debug.Log(text.ToString());
	}
}
