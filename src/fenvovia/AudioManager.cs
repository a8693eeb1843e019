/*
 * Singleton for sound. LoadAudio reads a JSON list from Resources and loads each clip into a
 * dictionary keyed by AudioType, then starts or stops the background music. Music and sound
 * effects have separate on/off flags kept in PlayerPrefs, where 0 means on. Every other method
 * looks clips up through GetAudioClip, so LoadAudio must run first or lookups return null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    public class AudioManager : MonoSingleton<AudioManager>
    {
        [SerializeField]
        private AudioSource bgAudio;
        [SerializeField]
        private AudioSource btnAudio;
        [SerializeField]
        private AudioSource disAudio; //转盘音效

        private Dictionary<AudioType, AudioClip> audioClipDict = new Dictionary<AudioType, AudioClip>();
        private AudioModelList audioList;
        private bool isMusicOpen = true;
        private bool isVoiceOpen = true;

        //存储设置
        public const string ISMUSICOPEN = "isOpenMusic";
        public const string ISVOICEOPEN = "isOpenVoice";

        //存储声音文件
        public const string AUDIO_CONFIG = "Json/AudioConfig";

        private void Awake()
        {
        }
        /// <summary>
        /// 加载声音
        /// </summary>
        public void LoadAudio()
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so on first launch both music and
            // sound effects are on; a stored 1 means off.
            isMusicOpen = PlayerPrefs.GetInt(ISMUSICOPEN) == 0;
            isVoiceOpen = PlayerPrefs.GetInt(ISVOICEOPEN) == 0;
            audioClipDict.Clear();
            TextAsset ta = Resources.Load<TextAsset>(AUDIO_CONFIG);
            audioList = JsonUtility.FromJson<AudioModelList>(ta.text);
            if (audioList == null)
            {
                audioList = new AudioModelList();
            }
            foreach (AudioModel model in audioList.audioList)
            {
                // Resources.Load returns null for a path that does not exist, and that null clip
                // is stored as is.
                AudioClip clip = Resources.Load<AudioClip>(model.audioPath);
                // Dictionary.Add throws if the config lists the same audioType twice, which stops
                // the loop before the music is started.
                audioClipDict.Add(model.audioType, clip);            
            }
            //第一次开始设置
            if(isMusicOpen)
            {
                PlayBackGround(AudioType.Background);
            }
            else
            {
                StopBackGround();
            }
        }
        /// <summary>
        /// 设置音乐开关
        /// </summary>
        public void SwitchMusic()
        {
            // The flag is stored inverted (0 for on), and PlayerPrefs.Save writes it to disk at
            // once.
            isMusicOpen = !isMusicOpen;
            if (isMusicOpen)
            {
                PlayerPrefs.SetInt(ISMUSICOPEN, 0);
                PlayBackGround(AudioType.Background);
            }
            else
            {
                PlayerPrefs.SetInt(ISMUSICOPEN, 1);
                StopBackGround();
            }
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 设置声音开关
        /// </summary>
        public void SwitchVoice()
        {
            // Only the flag changes; a disc sound already playing is not stopped here.
            isVoiceOpen = !isVoiceOpen;
            if(isVoiceOpen)
            {
                PlayerPrefs.SetInt(ISVOICEOPEN, 0); 
            }
            else
            {
                PlayerPrefs.SetInt(ISVOICEOPEN, 1);
            }
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 音效是否开启
        /// </summary>
        public bool GetVoiceIsOpen()
        {
            return isVoiceOpen;
        }
        /// <summary>
        /// 音乐是否开启
        /// </summary>
        public bool GetMusicIsOpen()
        {
            return isMusicOpen;
        }

        /// <summary>
        /// 播放一般声效
        /// </summary>
        public void Play(AudioType audioType = AudioType.ClikcButton )
        {
            if(!isVoiceOpen)
            {
                return;
            }
            AudioClip clip = GetAudioClip(audioType);
            // PlayOneShot lets quick repeated clicks overlap on btnAudio without cutting each
            // other off.
            btnAudio.PlayOneShot(clip);
        }
        /// <summary>
        /// 播放背景音乐
        /// </summary>
        private void PlayBackGround(AudioType audioType)
        {
            if(!isMusicOpen)
            {
                return;
            }
            bgAudio.clip = GetAudioClip(audioType);
            bgAudio.Play();
        }
        /// <summary>
        /// 关闭背景音乐
        /// </summary>
        private void StopBackGround()
        {
            bgAudio.Stop();
        }

        /// <summary>
        /// 播放转盘音效
        /// </summary>
        public void PlayDiscspinning(AudioType audioType)
        {
            // The clip is assigned before the sound-effect check, so disAudio holds it even when
            // muted.
            disAudio.clip = GetAudioClip(audioType);
            if(!isVoiceOpen)
            {
                return;
            }
            disAudio.Play();
        }
        /// <summary>
        /// 停止转盘音效
        /// </summary>
        public void StopDiscspinning()
        {
            disAudio.Stop();
        }
        /// <summary>
        /// 获取播放的音效
        /// </summary>
        public AudioClip GetAudioClip(AudioType audioType)
        {
            // Returns null for any type missing from the config, including every type before
            // LoadAudio.
            if(audioClipDict.ContainsKey(audioType))
            {
                return audioClipDict[audioType];
            }
            return null;
        }
    }
}
