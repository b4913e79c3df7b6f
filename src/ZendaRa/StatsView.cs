/*
 * End-of-run results view. InitOnce pauses time, looks up its text and button children by path,
 * fills the localized labels, plays a tone, and shows reward totals and the run's score. When the
 * run's score beats the stored high score, the new high score is saved and submitted. The confirm
 * button turns sound off if it is on, shows an interstitial ad unless "NoAds" is set, unpauses and
 * loads the home scene. OnExit also unpauses and destroys the view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZendaRa;

namespace ZendaRa
{
    public class StatsView : BaseView
    {
        private Text txt_scoreTitle;//??????
        private Text txt_haha;//????
        private Text txt_score;//??????
        private Text txt_thisReward;//??????
        private Text txt_diamondReward;//???????
        private Text txt_coinReward;//??????
        private Text txt_makesure;//??????????
        private Button btn_makeSure;//???????

        public StatsView()
        {

        }

        /// <summary>
        /// GetElements must run before AddListener and Refresh, which use the fields it fills.
        /// </summary>
        public override void InitOnce()
        {
            base.InitOnce();
            TimeManager.Instance.Pause(true);
            GetElements();
            AddListener();
            Refresh();
        }

        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            gameObject.SetActive(true);
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            // Unpausing here as well means that leaving through the context stack also restores
            // time.
            TimeManager.Instance.UnPause(true);
            UnityEngine.Object.Destroy(gameObject);
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
        }

        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
        }

        private void GetElements()
        {
            // These paths must match the prefab hierarchy; a missing child makes Find return null
            // and the GetComponent call throw.
            txt_scoreTitle = transform.Find("bg/txt_scoretitle").GetComponent<Text>();
            txt_scoreTitle.text = LTLocalization.GetText("1027");
            txt_haha = transform.Find("bg/txt_scoretitle/txt_haha").GetComponent<Text>();
            txt_haha.text = LTLocalization.GetText("1029");
            txt_score = transform.Find("bg/txt_scoretitle/txt_score").GetComponent<Text>();
            txt_thisReward = transform.Find("bg/img_reward/txt_title").GetComponent<Text>();
            txt_thisReward.text = LTLocalization.GetText("1028");
            txt_diamondReward = transform.Find("bg/img_reward/img_diamond/Text").GetComponent<Text>();
            txt_coinReward = transform.Find("bg/img_reward/img_coin/Text").GetComponent<Text>();
            txt_makesure = transform.Find("bg/btn_makesure/Text").GetComponent<Text>();
            btn_makeSure = transform.Find("bg/btn_makesure").GetComponent<Button>();
            btn_makeSure.gameObject.transform.Find("Text").GetComponent<Text>().text = LTLocalization.GetText("1018");
            AudioManager.Instance.PlayTone("shengli");
        }

        private void AddListener()
        {
            btn_makeSure.onClick.AddListener(OnClickMakeSure);
        }

        private void OnClickMakeSure()
        {
            AudioManager.Instance.PlayTone("UI_Click");
            // Records in isEndCloseSound that sound was switched off from this screen.
            if (AudioManager.Instance.SoundStatus == true)
            {
                AudioManager.Instance.SoundStatus = false;
                StrategyGameKit.StrategyGameData.Instance.isEndCloseSound = true;
            }
            // Only the presence of the key is checked, not its value.
            if (!PlayerPrefs.HasKey("NoAds"))
            {
                AdsManager.Instance.ShowInterstitialAds();
            }
            TimeManager.Instance.UnPause(true);
            SMSceneManager.Instance.LoadScreen(SceneType.HOMESCENE);
        }

        private void Refresh()
        {
            txt_diamondReward.text = DropPackManager.Instance.GetTotalDiamond().ToString();
            txt_coinReward.text = DropPackManager.Instance.GetTotalGold().ToString();
            // Seeds the key with 0 so the comparison below always has a stored value to read.
            if (!PlayerPrefs.HasKey("HighScore"))
            {
                PlayerPrefs.SetInt("HighScore", 0);
            }
            int tempMaxScore = 0;
            // Only a strictly higher score is stored and submitted. Example: stored 120 and run
            // 150 saves and submits 150, while a run of 120 changes nothing. The label always
            // shows the run's score.
            if (FightSceneManager.Instance.EndlessTotalFuck > PlayerPrefs.GetInt("HighScore"))
            {
                tempMaxScore = FightSceneManager.Instance.EndlessTotalFuck;
                PlayerPrefs.SetInt("HighScore", tempMaxScore);
                LoginManager.Instance.SubmitScore(tempMaxScore);
                txt_haha.text = LTLocalization.GetText("1029");
            }
            else
            {
                tempMaxScore = PlayerPrefs.GetInt("HighScore");
            }
            txt_score.text = FightSceneManager.Instance.EndlessTotalFuck.ToString();
        }
    }
}
