/*
 * Looks up the scene name configured for a SceneType in ZendaRaData's sceneTransitionConfig and
 * loads it. Awake points Instance at the most recently awakened component.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZendaRa
{
    /// <summary>
    /// 场景管理：按ZendaRaData里配置的场景名加载场景
    /// </summary>
    public class SMSceneManager : MonoBehaviour
    {
        public static SMSceneManager Instance;

        private void Awake()
        {
            Instance = this;
        }

        public void LoadScreen(SceneType sceneType)
        {
            SceneTypeToName entry = Array.Find(ZendaRaData.Instance.sceneTransitionConfig.sceneTypeToNameArray, s => s.sceneType == sceneType);
            SceneManager.LoadScene(entry.sceneName);
        }
    }
}
