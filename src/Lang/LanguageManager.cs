using System;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

namespace net.priririx.Lang
{
    public enum LanguageCode
    {
        en,
        ru
    }

    /// <summary>
    /// Texts from Lang/dictionary.xml: an element per section, one per key inside it, an attribute
    /// per language.
    /// </summary>
    public class LanguageManager
    {
        public static LanguageManager Instance { get; } = new LanguageManager();

        public LanguageCode currentLang = Application.systemLanguage == SystemLanguage.Russian ? LanguageCode.ru : LanguageCode.en;

        private readonly XElement dictionary = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Lang", "dictionary.xml"));

        /// <summary>
        /// Returns the key itself when the dictionary has no such text.
        /// </summary>
        public string GetText(string section, string key)
        {
            return (string)dictionary.Element(section)?.Element(key)?.Attribute(currentLang.ToString()) ?? key;
        }

        public string Format(string section, string key, params object[] args)
        {
            return string.Format(GetText(section, key), args);
        }
    }
}
