// Replacement for the Lean Localization plug-in: the current language is the machine's UI culture, and a
// phrase is a "Name = Text" line of that language's file, Languages/<two-letter code>.txt, shipped with the game.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Lean.Localization
{
	public static class LeanLocalization
	{
		public static string GetTranslationText(string name)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Languages", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + ".txt");
			if (!File.Exists(file)) return null;
			return File.ReadAllLines(file).Select(l => l.Split(" = ", 2)).Where(p => p.Length == 2 && p[0] == name).Select(p => p[1]).FirstOrDefault();
		}
	}
}
