/*
 * This settings panel toggles music and sound, keeps each toggle's on and off icons in step with
 * AudioManager, and closes by popping the context. InitOnce has Init find every child by path and
 * set the title for the current language, and then has Register attach the click handlers. The
 * rate and suggestion buttons are wired but hidden. Entering the panel calls a static Java method
 * named GetPrivatePolicyButton through AndroidJavaClass, and leaving it calls
 * RemovePrivatePolicyButton.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ZendaRa
{
    public class SettingView : BaseView
    {
        private Button music;
        private Button sound;
        private Button rateUs;
        private Button suggestion;
        private Button close;

        private Text rateUsText;
        private Text suggestionText;
        private Text title;
        private GameObject titleImg;

        private Image soundOn;
        private Image soundOff;

        private Image musicOn;
        private Image musicOff;

        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            // Each call builds a fresh AndroidJavaClass for the named Java class and invokes its
            // static method. OnExit and OnClickReturnBack both call the matching remove method.
            AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.ponygames.addwatchvideo.AddPrivacyPolicy");
            androidJavaClass.CallStatic("GetPrivatePolicyButton");
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            Destroy(gameObject);
            AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.ponygames.addwatchvideo.AddPrivacyPolicy");
            androidJavaClass.CallStatic("RemovePrivatePolicyButton");
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
        }

        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
        }

        /// <summary>
        /// Init must run before Register, because Register attaches listeners to the buttons that
        /// Init looks up.
        /// </summary>
        public override void InitOnce()
        {
            Init();
            Register();
        }

        private void Init()
        {
            // Every lookup assumes the box_2 hierarchy. If a path is missing, Find returns null
            // and the GetComponent call on it throws.
            music = transform.Find("box_2/Button_music").GetComponent<Button>();
            sound = transform.Find("box_2/Button_sound").GetComponent<Button>();
            rateUs = transform.Find("box_2/Button_rate").GetComponent<Button>();
            suggestion = transform.Find("box_2/Button_suggestion").GetComponent<Button>();
            // The rate and suggestion buttons are hidden here, so the handlers Register gives them
            // run only if something shows the buttons again.
            rateUs.gameObject.active = false;
            suggestion.gameObject.active = false;
            close = transform.Find("box_2/Button_close").GetComponent<Button>();
            title = transform.Find("box_2/title").GetComponent<Text>();
            rateUsText = transform.Find("box_2/Button_rate/Text").GetComponent<Text>();
            suggestionText = transform.Find("box_2/Button_suggestion/Text").GetComponent<Text>();

            soundOn = transform.Find("box_2/Button_sound/soundOn").GetComponent<Image>();
            soundOff = transform.Find("box_2/Button_sound/soundOff").GetComponent<Image>();

            musicOn = transform.Find("box_2/Button_music/musicOn").GetComponent<Image>();
            musicOff = transform.Find("box_2/Button_music/musicOff").GetComponent<Image>();
            titleImg = transform.Find("box_2/title_img/Image").gameObject;
            LanguageType curLanguageType = LTLocalization.LanguageType;
            // Only CN and EN are handled; any other language leaves the text title and the title
            // image as the prefab has them.
            switch (curLanguageType)
            {
                case LanguageType.CN:
                    title.gameObject.SetActive(true);
                    titleImg.SetActive(false);
                    break;
                case LanguageType.EN:
                    title.gameObject.SetActive(false);
                    titleImg.SetActive(true);
                    break;
            }
            // The icons are synced with AudioManager once at init, and later toggles resync them
            // in the click handlers.
            RefreshSoundStatus();
            RefreshMusicStatus();
        }

        private void Register()
        {
            music.onClick.AddListener(OnClickMusic);
            sound.onClick.AddListener(OnClickSound);
            rateUs.onClick.AddListener(OnClickRateUs);
            suggestion.onClick.AddListener(OnClickSuggestions);
            close.onClick.AddListener(OnClickReturnBack);
        }

        private void OnClickMusic()
        {
            // The music status is flipped without a PlayerPrefs write here, unlike the sound
            // status.
            AudioManager.Instance.MusicStatus = !AudioManager.Instance.MusicStatus;
            RefreshMusicStatus();
            AudioManager.Instance.PlayTone("UI_Click");
        }

        private void OnClickSound()
        {
            AudioManager.Instance.SoundStatus = !AudioManager.Instance.SoundStatus;
            // The new sound status is mirrored to the hasSound key as 1 or 0.
            if(AudioManager.Instance.SoundStatus)
            {
                PlayerPrefs.SetInt("hasSound", 1);
            }
            else
            {
                PlayerPrefs.SetInt("hasSound", 0);
            }
            RefreshSoundStatus();
            AudioManager.Instance.PlayTone("UI_Click");
        }

        private void OnClickRateUs()
        {
            AudioManager.Instance.PlayTone("UI_Click");
            Utility.RateUs();
        }

        private void OnClickSuggestions()
        {
            AudioManager.Instance.PlayTone("UI_Click");
            // A fixed feedback address is passed to Utility.SendEmail.
            Utility.SendEmail("feedback@mail.example");
        }

        private void OnClickReturnBack()
        {
            AudioManager.Instance.PlayTone("UI_Click");
            Singleton<ContextManager>.Instance.Pop();
            AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.ponygames.addwatchvideo.AddPrivacyPolicy");
            androidJavaClass.CallStatic("RemovePrivatePolicyButton");
        }

        /// <summary>
        /// Exactly one of the two sound icons is shown, matching SoundStatus, and
        /// RefreshMusicStatus does the same for music.
        /// </summary>
        private void RefreshSoundStatus()
        {
            if (AudioManager.Instance.SoundStatus)
            {
                soundOn.gameObject.SetActive(true);
                soundOff.gameObject.SetActive(false);
            }
            else
            {
                soundOn.gameObject.SetActive(false);
                soundOff.gameObject.SetActive(true);
            }
        }

        private void RefreshMusicStatus()
        {
            if (AudioManager.Instance.MusicStatus)
            {
                musicOn.gameObject.SetActive(true);
                musicOff.gameObject.SetActive(false);
            }
            else
            {
                musicOn.gameObject.SetActive(false);
                musicOff.gameObject.SetActive(true);
            }
        }
    }
}
