// A stand-in for the I2 Localization package: terms are looked up in the language source Resources/I2Languages.json.
// As in I2, a term the source lacks translates to null; a term without text in the current language falls back to English.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// The language source is read once, on the first use of any member, and then kept for the
    /// process. If the file is missing there are no languages, so the current language code stays
    /// null and every term translates to null.
    /// </summary>
    public static class LocalizationManager
    {
        static List<string> languageNames;
        static List<string> languageCodes;
        static Dictionary<string, Dictionary<string, string>> terms;
        static string currentLanguage;
        static string currentLanguageCode;

        static void Load()
        {
            if (terms != null) return;
            languageNames = new List<string>();
            languageCodes = new List<string>();
            terms = new Dictionary<string, Dictionary<string, string>>();
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.json");
            if (File.Exists(path))
            {
                JObject source = JObject.Parse(File.ReadAllText(path));
                foreach (JToken language in source["languages"])
                {
                    languageNames.Add((string)language["name"]);
                    languageCodes.Add((string)language["code"]);
                }
                foreach (JProperty term in ((JObject)source["terms"]).Properties())
                {
                    Dictionary<string, string> texts = new Dictionary<string, string>();
                    foreach (JProperty text in ((JObject)term.Value).Properties()) texts[text.Name] = (string)text.Value;
                    terms[term.Name] = texts;
                }
            }
            else
            {
                Debug.LogWarning("I2 Localization: no language source at " + path);
            }
            int index = languageNames.IndexOf(PlayerPrefs.GetString("I2 Language", string.Empty));
            if (index < 0) index = 0;
            if (index < languageNames.Count)
            {
                currentLanguage = languageNames[index];
                currentLanguageCode = languageCodes[index];
            }
        }

        public static string CurrentLanguageCode
        {
            get
            {
                Load();
                return currentLanguageCode;
            }
            set
            {
                Load();
                int index = languageCodes.IndexOf(value);
                if (index < 0 || value == currentLanguageCode) return;
                currentLanguage = languageNames[index];
                currentLanguageCode = value;
                PlayerPrefs.SetString("I2 Language", currentLanguage);
            }
        }

        public static string GetTermTranslation(string Term)
        {
            Load();
            Dictionary<string, string> texts;
            if (Term == null || !terms.TryGetValue(Term, out texts)) return null;
            string text;
            if (currentLanguageCode != null && texts.TryGetValue(currentLanguageCode, out text) && !string.IsNullOrEmpty(text)) return text;
            if (languageCodes.Count > 0 && texts.TryGetValue(languageCodes[0], out text)) return text;
            return null;
        }
    }
}
