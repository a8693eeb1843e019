/*
 * Offers to resume the last played game from a JSON record kept in CommonDataManager. OnShow
 * deserializes it into LastPlayInfo and sets the sprite and translated title. OpenGame sets the
 * game type and Normal play mode on LevelStyleManager and resolves the saved level. It then opens
 * the style page if the style is locked, or broadcasts the style and the level to start play. The
 * close button, no button and escape all close with animation.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// Filled by JsonMapper, matching field names in the stored JSON.
    /// </summary>
    public class LastPlayInfo
    {
        public GameType type;
        public LevelStyle levelStyle;
        public int level;
    }

    public class LastPlayWindow : BaseUIWindow
    {
        public Image gameSprite;
        public Button closeButton;
        public Button okButton;
        public Button noButton;
        public Text tittle;
        public List<Sprite> Sprite = new List<Sprite>();
        /// <summary>
        /// Starts as a default instance, so OpenGame still runs with default field values when
        /// nothing was saved.
        /// </summary>
        private LastPlayInfo info = new LastPlayInfo();
        void OnEnable()
        {
            closeButton.onClick.AddListener(Close);
            okButton.onClick.AddListener(OpenGame);
            noButton.onClick.AddListener(Close);
        }
        void OnDisable()
        {
            closeButton.onClick.RemoveAllListeners();
            okButton.onClick.RemoveAllListeners();
            noButton.onClick.RemoveAllListeners();
        }
        public override void OnCover()
        {
            base.OnCover();
            Messenger.RemoveListener(MessageDefines.OnClickSystemEscape, Close);
        }

        public override void OnRecover()
        {
            base.OnRecover();
            Messenger.AddListener(MessageDefines.OnClickSystemEscape, Close);
        }
        void OpenGame()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            if (info != null)
            {
                MonoSingleton<LevelStyleManager>.Instance.gameType = info.type;
                MonoSingleton<LevelStyleManager>.Instance.playType = PlayType.Normal;
                // Level -1 is saved when a style was finished and a next one exists: play on at
                // the first level of that next style.
                if (info.level == -1)
                {
                    var manager = MonoSingleton<LevelStyleManager>.Instance.GetLevelIndexManager(info.levelStyle);
                    info.levelStyle = MonoSingleton<LevelStyleManager>.Instance.GetNextManager(manager).style;
                    info.level = 1;
                }

                // A locked style opens the style selection page instead of starting a level.
                if (MonoSingleton<LevelStyleManager>.Instance.IsUnlock(info.levelStyle) == false)
                {
                    MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.LevelStyle_Page);
                }
                else
                {
                    // The style goes out first and the start message carries only the level
                    // number.
                    Messenger<LevelStyle>.Broadcast(MessageDefines.On_SelectLevelStyle, info.levelStyle);
                    Messenger<int>.Broadcast(MessageDefines.On_StartPlayLevel, info.level);
                }
            }
            // Closes on every path, without the animation Close uses.
            CloseSelf();
        }

        void Close()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            CloseWithAnimation();
        }

        public override void OnShow()
        {
            base.OnShow();
            // An empty string means nothing is saved; the sprite and title keep their previous
            // values.
            if (Singleton<CommonDataManager>.Instance.LastPlayInfo != String.Empty) {
                info = JsonMapper.ToObject<LastPlayInfo>(Singleton<CommonDataManager>.Instance.LastPlayInfo);
                // Sprite is indexed by the game type's value minus one, so type value 1 uses
                // Sprite[0] and a 0 value would be out of range.
                gameSprite.sprite = Sprite[(int)info.type - 1];
                string gameName = String.Empty;
                // Any other game type leaves the title empty.
                switch (info.type)
                {
                    case GameType.FillGame:
                        gameName = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Fill_Play");
                        break;
                    case GameType.LineGame:
                        gameName = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Draw_Line");
                        break;
                    case GameType.OneLineGame:
                        gameName = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("OneLine");
                        break;
                    case GameType.RollingGame:
                        gameName = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Rolling_Paint");
                        break;
                    default:
                        break;
                }
                tittle.text = gameName;
            }
        }
    }
}
