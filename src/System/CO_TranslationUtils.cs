using System.IO;

namespace CombatOverhaul.System
{
    internal static class CO_TranslationUtils
    {
        /// <summary>
        /// Each line of a translation file is "key=word". The selected language's file is used
        /// when there is one, else English.
        /// </summary>
        public static void LoadTranslations()
        {
            string folder = Path.Combine(global::CombatOverhaul.CombatOverhaul.modPath, "Translations");
            string path = Path.Combine(folder, Localization.instance.GetSelectedLanguage());
            if (!File.Exists(path))
                path = Path.Combine(folder, "English");

            foreach (string line in File.ReadAllLines(path))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                    Localization.instance.AddWord(line.Substring(0, split).Trim(), line.Substring(split + 1).Trim());
            }
        }
    }
}
