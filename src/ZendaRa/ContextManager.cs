/*
 * Stack of view contexts in which each context's UIType is resolved to its view through UIManager
 * at every step. The hooks run in a fixed order: the covered view is paused before the new one
 * enters, and the uncovered view is resumed only after the popped one has exited.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 界面栈：Push暂停栈顶界面并进入新界面，Pop退出栈顶界面并恢复下面的界面
    /// </summary>
    public class ContextManager
    {
        private Stack<BaseContext> contextStack = new Stack<BaseContext>();

        public static ContextManager Instance
        {
            get { return Singleton<ContextManager>.Instance; }
        }

        public void Init()
        {
            contextStack.Clear();
        }

        public void Push(BaseContext nextContext)
        {
            Debug.Log("====> ContextManager.Push " + nextContext.ViewType.Name);
            BaseView nextView = Singleton<UIManager>.Instance.GetSingleUI(nextContext.ViewType);
            // When the view cannot be obtained nothing changes: the current top is not paused and
            // the context is not pushed.
            if (nextView == null)
            {
                return;
            }
            if (contextStack.Count != 0)
            {
                BaseContext current = contextStack.Peek();
                Singleton<UIManager>.Instance.GetSingleUI(current.ViewType).OnPause(current);
            }
            contextStack.Push(nextContext);
            //新界面显示在最上层
            nextView.transform.SetAsLastSibling();
            nextView.OnEnter(nextContext);
        }

        public void Pop()
        {
            // Popping an empty stack does nothing.
            if (contextStack.Count == 0)
            {
                return;
            }
            BaseContext current = contextStack.Pop();
            Singleton<UIManager>.Instance.GetSingleUI(current.ViewType).OnExit(current);
            // Popping the last context resumes no view.
            if (contextStack.Count != 0)
            {
                BaseContext last = contextStack.Peek();
                Singleton<UIManager>.Instance.GetSingleUI(last.ViewType).OnResume(last);
            }
        }

        /// <summary>
        /// 栈顶界面的名字（UIRoot下的物体名）
        /// </summary>
        public string PeekStackTopView()
        {
            // Returns null instead of throwing when the stack is empty.
            return contextStack.Count == 0 ? null : contextStack.Peek().ViewType.Name;
        }
    }
}
