/*
 * Sound player that loads every tone and music clip named in ZendaRaData from Resources into one
 * dictionary on Awake. It plays them on two AudioSources, a looping one for music and one for
 * one-shot tones. Both switches are read from PlayerPrefs, defaulting to on. Switching music off
 * mutes the source instead of stopping it, so the track keeps running; tones are skipped while
 * sound is off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 声音管理：音效和音乐名来自ZendaRaData，开关存在PlayerPrefs
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager Instance;
        private const string KEY_SOUND = "sound_status";
        private const string KEY_MUSIC = "music_status";

        /// <summary>
        /// Tones and music share this dictionary, so a music name equal to a tone name replaces the
        /// tone's clip.
        /// </summary>
        private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
        private AudioSource musicSource;
        private AudioSource toneSource;
        private string currentMusic = "";

        private void Awake()
        {
            Instance = this;
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.loop = true;
            toneSource = gameObject.AddComponent<AudioSource>();
            foreach (string name in ZendaRaData.Instance.toneNameList)
            {
                // A missing asset stores null under the name, so ContainsKey still passes for it
                // later.
                clips[name] = Resources.Load<AudioClip>("Audio/Tone/" + name);
            }
            foreach (string name in ZendaRaData.Instance.musicNameList)
            {
                clips[name] = Resources.Load<AudioClip>("Audio/Music/" + name);
            }
            // Applies the saved music switch at start; SoundStatus needs no setup because PlayTone
            // reads it on each call.
            musicSource.mute = !MusicStatus;
        }

        public bool SoundStatus
        {
            get { return PlayerPrefs.GetInt(KEY_SOUND, 1) == 1; }
            set { PlayerPrefs.SetInt(KEY_SOUND, value ? 1 : 0); }
        }

        public bool MusicStatus
        {
            get { return PlayerPrefs.GetInt(KEY_MUSIC, 1) == 1; }
            set
            {
                PlayerPrefs.SetInt(KEY_MUSIC, value ? 1 : 0);
                // The source follows the switch at once, not only on the next Awake.
                musicSource.mute = !value;
            }
        }

        public void PlayTone(string toneName)
        {
            if (!clips.ContainsKey(toneName))
            {
                Debug.LogWarning("没有音效 " + toneName);
                return;
            }
            if (SoundStatus)
            {
                toneSource.PlayOneShot(clips[toneName]);
            }
        }

        public void PlayMusic(string musicName)
        {
            if (!clips.ContainsKey(musicName))
            {
                Debug.LogWarning("没有音乐 " + musicName);
                return;
            }
            // Recorded even while music is muted, since PlayMusic ignores MusicStatus.
            currentMusic = musicName;
            musicSource.clip = clips[musicName];
            // Play restarts the clip even if the same music was already playing.
            musicSource.Play();
        }

        public void StopMusic()
        {
            currentMusic = "";
            musicSource.Stop();
        }

        public string GetCurrentMusic()
        {
            return currentMusic;
        }
    }
}
