/*
 * Stand-in for the SmartLocalization plug-in's LanguageManager: ChangeLanguage loads the plain
 * key=value file Language/<code> from the program's folder, GetTextValue reads a key (null when
 * the language lacks it).
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization
{
    public class LanguageManager
    {
        static LanguageManager instance;
        Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get { return instance ?? (instance = new LanguageManager()); }
        }

        public void ChangeLanguage(string languageCode)
        {
            texts = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Language", languageCode)))
            {
                int split = line.IndexOf('=');
                if (split > 0) texts[line.Substring(0, split)] = line.Substring(split + 1);
            }
        }

        public string GetTextValue(string key)
        {
            string text;
            return key != null && texts.TryGetValue(key, out text) ? text : null;
        }
    }
}
