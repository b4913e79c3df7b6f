/*
 * Loads all guide steps from a ScriptableObject in Resources into a dictionary keyed by ID on
 * Awake, and listens for guide start and end events while enabled. A start request sets
 * pendingGuide. The step is shown once GameObject.Find locates its buttonPath, which is tried at
 * once and then every frame in Update. An end event marks the step done with a PlayerPrefs key
 * equal to its ID and starts NextID, so steps run as a chain until "-1" or a step already done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 引导配置（Resources/Data/GuideData）
    /// </summary>
    public class GuideDataConfig : ScriptableObject
    {
        public List<GuideData> guideDataList;
    }

    /// <summary>
    /// 新手引导：收到GUIDE_EVENT_START显示那一步的引导界面；一步结束后记在PlayerPrefs（键为引导ID，不再显示），再显示下一步。
    /// 一步要指的物体还不在（比如在别的界面、别的场景），就等它出现再显示
    /// </summary>
    public class GuideManager : MonoBehaviour
    {
        public static GuideManager Instance;
        private const string GUIDE_VIEW_PATH = "Prefab/Guide/GuideView";

        /// <summary>
        /// Filled by indexer assignment, so a repeated ID keeps the later step.
        /// </summary>
        private Dictionary<string, GuideData> guideDataDictionary = new Dictionary<string, GuideData>();
        //等待显示的引导
        private GuideData pendingGuide;

        private void Awake()
        {
            Instance = this;
            foreach (GuideData guideData in Resources.Load<GuideDataConfig>("Data/GuideData").guideDataList)
            {
                guideDataDictionary[guideData.ID] = guideData;
            }
        }

        private void OnEnable()
        {
            Singleton<XJEventManager>.Instance.AddListener(XJEventType.GUIDE_EVENT_START, OnGuideStart);
            Singleton<XJEventManager>.Instance.AddListener(XJEventType.GUIDE_EVENT_END, OnGuideEnd);
        }

        private void OnDisable()
        {
            Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.GUIDE_EVENT_START, OnGuideStart);
            Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.GUIDE_EVENT_END, OnGuideEnd);
        }

        private void OnGuideStart(object sender, EventArgs args)
        {
            StartGuide(((GuideEvent)args).GuideId);
        }

        private void OnGuideEnd(object sender, EventArgs args)
        {
            string guideId = ((GuideEvent)args).GuideId;
            // The key is the bare guide ID, so it shares PlayerPrefs with every other key the game
            // writes.
            PlayerPrefs.SetInt(guideId, 1);
            PlayerPrefs.Save();
            // The finished step's successor goes through the same checks in StartGuide.
            StartGuide(guideDataDictionary[guideId].NextID);
        }

        /// <summary>
        /// 显示一步引导；做过的不再显示
        /// </summary>
        public void StartGuide(string guideId)
        {
            // Done steps have a PlayerPrefs key, so a finished step stays skipped after a restart.
            if (guideId == "-1" || PlayerPrefs.HasKey(guideId))
            {
                return;
            }
            if (!guideDataDictionary.ContainsKey(guideId))
            {
                Debug.LogWarning("没有引导 " + guideId);
                return;
            }
            // A new request replaces any step still waiting, so at most one step is pending.
            pendingGuide = guideDataDictionary[guideId];
            ShowPendingGuide();
        }

        private void Update()
        {
            if (pendingGuide != null)
            {
                ShowPendingGuide();
            }
        }

        private void ShowPendingGuide()
        {
            // GameObject.Find sees only active objects, so the step keeps waiting while its target
            // is inactive.
            if (GameObject.Find(pendingGuide.buttonPath) == null)
            {
                return;
            }
            GameObject go = Instantiate(Resources.Load<GameObject>(GUIDE_VIEW_PATH));
            go.GetComponent<GuideView>().guideData = pendingGuide;
            // Cleared after the view is created, so Update stops polling and the view is made only
            // once.
            pendingGuide = null;
        }
    }
}
