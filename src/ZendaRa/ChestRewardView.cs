/*
 * Chest reward popup for one chapter. InitOnce finds the widgets and loads the chapter table. It
 * copies the gold and diamond reward for the chapter in ChestRewardContext.Instance and configures
 * the confirm button by chest state. Confirming adds both rewards to the profile, marks the
 * chapter's entry in a PlayerPrefs array as received and pops the view; OnExit destroys the
 * object.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace ZendaRa
{
    /// <summary>
    /// 宝箱奖励View
    /// </summary>
    public class ChestRewardView : BaseView
    {
        XJText receivedText;                        //领取状态文本
        Button receivedBtn;                         //已领取按钮
        Button returnBtn;                           //返回按钮

        Text goldRewradText;                        //金币奖励数量
        Text diamongRewardText;                     //钻石奖励数量

        int goldRewrad;                             //金币奖励
        int diamongReward;                          //钻石奖励

        List<ChapterData> chapterDataList;          //章节配置表
        int chapterCount;                           //章节总数



        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            Destroy(gameObject);
        }
        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
        }

        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
        }


        #region 私有方法

        /// <summary>
        /// 初始化一次要加载的(变量赋值与数据源初始化
        /// </summary>
        public override void InitOnce()
        {
            base.InitOnce();
            // Init runs before Register. The confirm listener is bound inside Init according to
            // state, while Register binds only the return button.
            Init();
            Register();
        }
        /// <summary>
        /// 初始化基本变量
        /// </summary>
        void Init()
        {
            receivedText = transform.Find("bg/btn_makesure/Text").GetComponent<XJText>();

            receivedBtn = transform.Find("bg/btn_makesure").GetComponent<Button>();
            returnBtn = transform.Find("bg/return").GetComponent<Button>();

            goldRewradText = transform.Find("bg/img_reward/img_coin/Text").GetComponent<Text>();
            diamongRewardText = transform.Find("bg/img_reward/img_diamond/Text").GetComponent<Text>();

            chapterDataList=ZendaRa.StrategyGameKit.StrategyGameData.Instance.chapterConfig.ChapterDataList;
            // The chapter count sets the length of the saved claim-state array read on confirm.
            chapterCount = chapterDataList.Count;

            // Rewards and button state are computed once, from the context current at creation,
            // and not again in OnEnter.
            GetReward();
            IsAllowReceived();

        }

        /// <summary>
        /// 界面按钮监听
        /// </summary>
        void Register()
        {
            returnBtn.onClick.AddListener(OnReturnBtnClick);    //返回按钮监听
        }

        /// <summary>
        /// 返回按钮单机回调
        /// </summary>
        void OnReturnBtnClick()
        {
            Singleton<ContextManager>.Instance.Pop();//出栈
        }

        /// <summary>
        /// 确定领取按钮单机回调
        /// </summary>
        void OnReceivedBtnClick()
        {
            ZendaRa.StrategyGameKit.StrategyGameData.Instance.profile.Gold += goldRewrad;
            ZendaRa.StrategyGameKit.StrategyGameData.Instance.profile.Diamond += diamongReward;

            int[] chestState = new int[chapterCount];
            // Reads the saved array with length chapterCount and default 0. Chapters are
            // one-based, so chapter 1 writes index 0, and the value 2 marks it received.
            chestState = PlayerPrefsX.GetIntArray("ChestReward", 0,chapterCount);     //获取章节领取状态
            chestState[ChestRewardContext.Instance.chapter - 1] = 2;                  //标记为已领取
            PlayerPrefsX.SetIntArray("ChestReward", chestState);                      //保存领取状态

            Singleton<ContextManager>.Instance.Pop();                                 //出栈
        }

        /// <summary>
        /// 获取奖励数量
        /// </summary>
        void GetReward()
        {

            for (int i = 0; i < chapterDataList.Count; i++)              //遍历章节配置表
            {
                // Every entry is scanned, so if chapters repeat the last match wins. With no match
                // the rewards stay 0 and the texts keep their prefab values.
                if (ChestRewardContext.Instance.chapter == chapterDataList[i].chapter)
                {
                    goldRewradText.text = chapterDataList[i].GoldReward + string.Empty;
                    diamongRewardText.text = chapterDataList[i].DiamondReward + string.Empty;
                    goldRewrad = chapterDataList[i].GoldReward;
                    diamongReward = chapterDataList[i].DiamondReward;
                }
            }          
           
        }
        /// <summary>
        /// 是否领取
        /// </summary>
        void IsAllowReceived()
        {
            switch (ChestRewardContext.Instance.chestState)
            {
                // Preview and Received both disable the button and show the first sprite of
                // mySprites; they differ only in the value passed to Reset.
                case ChestState.Preview:
                    receivedBtn.enabled = false;
                    receivedBtn.image.sprite=WiardGameData.Instance.UISpriteArray.mySprites[0];
                    receivedText.Reset(33);
                    break;
                // Unreceived clears old listeners before binding the claim handler, so one click
                // adds the reward once.
                case ChestState.Unreceived:
                    receivedBtn.enabled = true;
                    receivedBtn.onClick.RemoveAllListeners();
                    receivedBtn.onClick.AddListener(OnReceivedBtnClick);
                    receivedText.Reset(33);
                    break;
                case ChestState.Received:
                    receivedBtn.enabled = false;
                    receivedBtn.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[0];
                    receivedText.Reset(34);
                    break;
            }

        }
        #endregion

    }
}
