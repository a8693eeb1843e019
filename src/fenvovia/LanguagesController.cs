/*
 * Selects the game language. A language name is mapped to a localization code and a LanguageType,
 * stored in PlayerPrefs under Language, applied to LocalizationManager, and announced with
 * OnChangeLanguage when someone listens. Awake registers the serialized language source, then
 * applies the stored name, or the system language name if none is stored.
 */
namespace fenvovia
{
    using I2.Loc;
    using UnityEngine;

    public class LanguagesController : MonoSingleton<LanguagesController>
    {
        public LanguageType type;
        private string default_language = "en";
        [SerializeField]
        private LanguageSource languageSource;

        /// <summary>
        /// Both Chinese and ChineseSimplified map to zh-CN and are stored as ChineseSimplified. Any
        /// unlisted name falls back to English and stores English, so the saved value is always one
        /// of the handled names.
        /// </summary>
        public void ChangeLanguage(string language)
        {
            switch (language)
            {
                case "English":
                    this.default_language = "en";
                    this.type = LanguageType.English;
                    PlayerPrefs.SetString("Language", language);
                    break;

                case "ChineseSimplified":
                case "Chinese":
                    this.default_language = "zh-CN";
                    this.type = LanguageType.ChineseSimplified;
                    PlayerPrefs.SetString("Language", "ChineseSimplified");
                    break;

                case "ChineseTraditional":
                    this.default_language = "zh-TW";
                    this.type = LanguageType.ChineseTraditional;
                    PlayerPrefs.SetString("Language", language);
                    break;

                case "Japanese":
                    this.default_language = "ja";
                    this.type = LanguageType.Japanese;
                    PlayerPrefs.SetString("Language", language);
                    break;

                case "Russian":
                    this.default_language = "ru";
                    this.type = LanguageType.Russian;
                    PlayerPrefs.SetString("Language", language);
                    break;

                case "Korean":
                    this.default_language = "ko";
                    this.type = LanguageType.Korean;
                    PlayerPrefs.SetString("Language", language);
                    break;

                default:
                    this.default_language = "en";
                    this.type = LanguageType.English;
                    PlayerPrefs.SetString("Language", "English");
                    break;
            }
            LocalizationManager.CurrentLanguageCode = this.default_language;
            PlayerPrefs.Save();
            if (Messenger.CheckListener(MessageDefines.OnChangeLanguage))
            {
                Messenger.Broadcast(MessageDefines.OnChangeLanguage);
            }
        }

        private void Awake()
        {
            // Registers the serialized source with LocalizationManager before any language is
            // applied.
            LocalizationManager.AddSource(this.languageSource);
            if (PlayerPrefs.HasKey("Language"))
            {
                MonoSingleton<LanguagesController>.Instance.ChangeLanguage(PlayerPrefs.GetString("Language"));
            }
            else
            {
                // systemLanguage.ToString() yields enum names such as English or Japanese, which
                // match the cases; any other name falls back to English.
                MonoSingleton<LanguagesController>.Instance.ChangeLanguage(Application.systemLanguage.ToString());
            }
        }

        public LanguageType GetLanguageType()
        {
            return this.type;
        }

        public string GetTermTranslation(string key)
        {
            return LocalizationManager.GetTermTranslation(key);
        }
    }
}
