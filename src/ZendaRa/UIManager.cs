/*
 * Creates each UI view once from its prefab under the object tagged UIRoot, and returns that same
 * instance on later requests. Init must run first to find the root. Init also empties the cache
 * without destroying views that were already made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 界面管理：按ZendaRaData.uiConfig找界面预制体，在UIRoot下各创建一个
    /// </summary>
    public class UIManager
    {
        private Dictionary<string, BaseView> views = new Dictionary<string, BaseView>();
        private Transform uiRoot;

        public void Init()
        {
            views.Clear();
            uiRoot = GameObject.FindWithTag("UIRoot").transform;
        }

        public UIType GetUIType(string uiName)
        {
            UIConfig config = Array.Find(ZendaRaData.Instance.uiConfig, c => c.name == uiName);
            if (config == null)
            {
                Debug.LogError("uiConfig里没有界面 " + uiName);
                // An unknown name falls back to being used as the resource path itself.
                return new UIType(uiName);
            }
            return new UIType(config.resoucePath);
        }

        /// <summary>
        /// 取界面，没有（或已销毁）就创建并调用一次InitOnce
        /// </summary>
        public BaseView GetSingleUI(UIType uiType)
        {
            BaseView view;
            // Unity's != null also rejects a destroyed view, so such a view is rebuilt and
            // replaces the stale cache entry.
            if (views.TryGetValue(uiType.Path, out view) && view != null)
            {
                return view;
            }
            GameObject prefab = Resources.Load<GameObject>(uiType.Path);
            if (prefab == null)
            {
                Debug.LogError("没有界面预制体 " + uiType.Path);
                return null;
            }
            GameObject go = UnityEngine.Object.Instantiate(prefab, uiRoot, false);
            go.name = uiType.Name;
            view = go.GetComponent<BaseView>();
            views[uiType.Path] = view;
            view.InitOnce();
            return view;
        }
    }
}
