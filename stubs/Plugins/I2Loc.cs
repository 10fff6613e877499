// Stand-in for the I2 Localization plug-in: English terms read from StreamingAssets/I2Languages.csv (Term,English); a missing term gives null/false.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static Dictionary<string, string> ms_Terms;

		static void LoadTerms()
		{
			ms_Terms = new Dictionary<string, string>();
			// Unlike I2, which takes each translation from its language sources for the current
			// language, this stub reads one fixed CSV once and keeps only the column after each
			// term's first comma, so lookups never change with the selected language.
			string[] lines = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "I2Languages.csv"));
			for (int i = 1; i < lines.Length; ++i)
			{
				int comma = lines[i].IndexOf(',');
				if (comma < 0) continue;
				string text = lines[i].Substring(comma + 1);
				if (text.StartsWith("\"")) text = text.Substring(1, text.Length - 2).Replace("\"\"", "\"");
				ms_Terms[lines[i].Substring(0, comma)] = text;
			}
		}

		public static bool TryGetTermTranslation(string Term, out string Translation)
		{
			if (ms_Terms == null) LoadTerms();
			return ms_Terms.TryGetValue(Term, out Translation);
		}

		public static string GetTermTranslation(string Term)
		{
			string translation;
			TryGetTermTranslation(Term, out translation);
			return translation;
		}
	}

	// The term classes I2 generates: one per category, one property per term
	public static class ScriptLocalization
	{
		public static string Get(string Term) { return LocalizationManager.GetTermTranslation(Term); }

		public static class UI
		{
			public static string GameName { get { return Get("UI/GameName"); } }
		}

		public static class UI_Results
		{
			public static string WIN_A_LLAMA { get { return Get("UI/Results/WIN_A_LLAMA"); } }
			public static string COINS_TO_GO { get { return Get("UI/Results/COINS_TO_GO"); } }
			public static string COIN_TO_GO { get { return Get("UI/Results/COIN_TO_GO"); } }
		}

		public static class UI_Gacha
		{
			public static string UNLUCKY { get { return Get("UI/Gacha/UNLUCKY"); } }
			public static string NEW_LLAMA { get { return Get("UI/Gacha/NEW_LLAMA"); } }
		}

		public static class UI_Bosses
		{
			public static string Barista_Title { get { return Get("UI/Bosses/Barista_Title"); } }
			public static string Bike_Title { get { return Get("UI/Bosses/Bike_Title"); } }
			public static string RollerDerby_Title { get { return Get("UI/Bosses/RollerDerby_Title"); } }
			public static string Hipster_Title { get { return Get("UI/Bosses/Hipster_Title"); } }
			public static string Chicken_Title { get { return Get("UI/Bosses/Chicken_Title"); } }
		}

		public static class LLAMA
		{
			public static string RANDOM { get { return Get("LLAMA/RANDOM"); } }
			public static string ORIGINAL_LLAMA { get { return Get("LLAMA/ORIGINAL_LLAMA"); } }
			public static string AFRO { get { return Get("LLAMA/AFRO"); } }
			public static string ASTRONAUT { get { return Get("LLAMA/ASTRONAUT"); } }
			public static string BIPLANE { get { return Get("LLAMA/BIPLANE"); } }
			public static string BATHTUB { get { return Get("LLAMA/BATHTUB"); } }
			public static string COWBOY { get { return Get("LLAMA/COWBOY"); } }
			public static string DRAGON { get { return Get("LLAMA/DRAGON"); } }
			public static string DUCK_BOAT { get { return Get("LLAMA/DUCK_BOAT"); } }
			public static string DUMPSTER { get { return Get("LLAMA/DUMPSTER"); } }
			public static string FLAMINGO { get { return Get("LLAMA/FLAMINGO"); } }
			public static string HELICOPTER { get { return Get("LLAMA/HELICOPTER"); } }
			public static string HOVERBOARD { get { return Get("LLAMA/HOVERBOARD"); } }
			public static string LUNCH_TRUCK { get { return Get("LLAMA/LUNCH_TRUCK"); } }
			public static string MOTORBIKE { get { return Get("LLAMA/MOTORBIKE"); } }
			public static string MUMMY { get { return Get("LLAMA/MUMMY"); } }
			public static string PINK_ZEBRA { get { return Get("LLAMA/PINK_ZEBRA"); } }
			public static string PIRATE { get { return Get("LLAMA/PIRATE"); } }
			public static string PRINCESS { get { return Get("LLAMA/PRINCESS"); } }
			public static string RICKSHAW { get { return Get("LLAMA/RICKSHAW"); } }
			public static string ROLLER_SKATES { get { return Get("LLAMA/ROLLER_SKATES"); } }
			public static string TACO { get { return Get("LLAMA/TACO"); } }
			public static string SPEED_BOAT { get { return Get("LLAMA/SPEED_BOAT"); } }
			public static string SUPERHERO { get { return Get("LLAMA/SUPERHERO"); } }
			public static string SURF_BOARD { get { return Get("LLAMA/SURF_BOARD"); } }
			public static string TAXI_CAB { get { return Get("LLAMA/TAXI_CAB"); } }
			public static string TORNADO { get { return Get("LLAMA/TORNADO"); } }
			public static string TRACTOR { get { return Get("LLAMA/TRACTOR"); } }
			public static string VINTAGE_CAR { get { return Get("LLAMA/VINTAGE_CAR"); } }
			public static string WATERMELON { get { return Get("LLAMA/WATERMELON"); } }
			public static string WINGED { get { return Get("LLAMA/WINGED"); } }
			public static string XMAS_SWEATER { get { return Get("LLAMA/XMAS_SWEATER"); } }
		}
	}
}
