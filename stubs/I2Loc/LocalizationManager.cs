// Stand-in for the I2 Localization plug-in: reads its terms from Resources/I2Languages.csv (key, then one column per language) and answers in the current language.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static string[] languages;
		static Dictionary<string, string[]> terms;
		const string Kept = "I2.Loc CurrentLanguage";

		/// <summary>One of the languages the csv header names (the first by default), kept in PlayerPrefs across starts; other names are ignored.</summary>
		public static string CurrentLanguage
		{
			get { Load(); return PlayerPrefs.GetString(Kept, languages.Length > 0 ? languages[0] : null); }
			set { Load(); if (Array.IndexOf(languages, value) >= 0) PlayerPrefs.SetString(Kept, value); }
		}

		/// <summary>The term in the current language; a term the csv lacks (e.g. a place name from a data table) comes back as it is.</summary>
		public static string GetTranslation(string Term)
		{
			Load();
			int column = Array.IndexOf(languages, CurrentLanguage);
			if (Term != null && column >= 0 && terms.TryGetValue(Term, out string[] row) && !string.IsNullOrEmpty(row[column])) return row[column];
			return Term;
		}

		static void Load()
		{
			if (terms != null) return;
			terms = new Dictionary<string, string[]>();
			TextAsset csv = Resources.Load<TextAsset>("I2Languages");
			string[,] grid = CSVReader.SplitCsvGrid(csv != null ? csv.text : "");
			int width = grid.GetUpperBound(0);
			languages = new string[width];
			for (int x = 0; x < width; x++) languages[x] = grid[x + 1, 0];
			for (int y = 1; y < grid.GetUpperBound(1); y++)
			{
				if (string.IsNullOrEmpty(grid[0, y])) continue;
				var row = new string[width];
				for (int x = 0; x < width; x++) row[x] = grid[x + 1, y];
				terms[grid[0, y]] = row;
			}
		}
	}
}
