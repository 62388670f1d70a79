// A small replacement for the SmartLocalization plug-in, written for this project from how the game calls it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;
	}

	/// <summary>
	/// Serves the texts of Resources/Localization/Language.en-GB.resx, next to the running assembly.
	/// </summary>
	public class LanguageManager
	{
		private static LanguageManager instance;

		private readonly Dictionary<string, string> texts;

		public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);
		// Only en-GB is served, so the language never changes and nothing raises this.
#pragma warning disable CS0067
		public event ChangeLanguageEventHandler OnChangeLanguage;
#pragma warning restore CS0067

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
					instance = new LanguageManager();
				return instance;
			}
		}

		public string LoadedLanguage { get; private set; }

		public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

		private LanguageManager()
		{
			LoadedLanguage = "en-GB";
			CurrentlyLoadedCulture = new SmartCultureInfo { languageCode = LoadedLanguage };
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "Language." + LoadedLanguage + ".resx");
			texts = File.Exists(path)
				? XDocument.Load(path).Root.Elements("data").ToDictionary(d => (string)d.Attribute("name"), d => (string)d.Element("value"))
				: new Dictionary<string, string>();
		}

		public bool HasKey(string key)
		{
			return texts.ContainsKey(key);
		}

		/// <summary>
		/// A missing key gives null.
		/// </summary>
		public string GetTextValue(string key)
		{
			string text;
			return texts.TryGetValue(key, out text) ? text : null;
		}
	}
}
