// Stand-in for I2 Localization (I2.Loc): a LanguageSource component holds a terms table read from
// a text asset under Resources/ (tab-separated: a header "Key<TAB>en<TAB>zh-CN..." with a column per
// language code, then one row per term); LocalizationManager looks terms up in the current language.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    public class LanguageSource : MonoBehaviour
    {
        /// <summary>The Resources path of the terms table.</summary>
        public string termsAsset = "Localization/Terms";
        List<string> codes;
        Dictionary<string, string[]> terms;

        void Load()
        {
            if (terms != null) return;
            terms = new Dictionary<string, string[]>();
            string[] lines = Resources.Load<TextAsset>(termsAsset).text.Replace("\r", "").Split('\n');
            codes = lines[0].Split('\t').Skip(1).ToList();
            foreach (string line in lines.Skip(1).Where(l => l != ""))
            {
                string[] cells = line.Split('\t');
                terms[cells[0]] = cells.Skip(1).Select(c => c.Replace("\\n", "\n")).ToArray();
            }
        }

        public string GetTranslation(string term, string code)
        {
            Load();
            int column = codes.IndexOf(code);
            if (!terms.TryGetValue(term, out string[] row) || column < 0) return null;
            string text = column < row.Length ? row[column] : "";
            return text == "" && row.Length > 0 ? row[0] : text;
        }
    }

    public static class LocalizationManager
    {
        static readonly List<LanguageSource> sources = new List<LanguageSource>();
        public static string CurrentLanguageCode { get; set; } = "en";

        public static void AddSource(LanguageSource source)
        {
            if (!sources.Contains(source)) sources.Add(source);
        }

        /// <summary>The term in the current language; null when no source holds it.</summary>
        public static string GetTermTranslation(string term)
        {
            sources.RemoveAll(s => s == null);
            foreach (LanguageSource s in sources)
            {
                string text = s.GetTranslation(term, CurrentLanguageCode);
                if (text != null) return text;
            }
            return null;
        }
    }
}
