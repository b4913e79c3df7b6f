/*
 * Lifecycle hooks for views, all empty by default. ContextManager calls OnPause on the old top,
 * OnEnter on a pushed view, OnExit on a popped one, and OnResume on the view it uncovers.
 */
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 界面基类：InitOnce在界面创建后调用一次，之后随上下文入栈出栈调用OnEnter/OnPause/OnResume/OnExit
    /// 显示和隐藏由各界面自己处理
    /// </summary>
    public abstract class BaseView : MonoBehaviour
    {
        public virtual void InitOnce()
        {
        }

        public virtual void OnEnter(BaseContext context)
        {
        }

        public virtual void OnExit(BaseContext context)
        {
        }

        public virtual void OnPause(BaseContext context)
        {
        }

        public virtual void OnResume(BaseContext context)
        {
        }
    }
}
