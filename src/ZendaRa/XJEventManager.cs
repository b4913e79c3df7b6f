/*
 * Keeps one multicast EventHandler per event type. AddListener combines callbacks into it,
 * RemoveListener takes them out, and PostNotification invokes it at once on the caller's thread.
 * Because this class is not a component, PostNotificationDelay borrows a MonoBehaviour supplied by
 * the caller to run the wait as a coroutine. The shared instance comes from
 * Singleton<XJEventManager>.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZendaRa
{
    public class XJEventManager
    {
        private Dictionary<XJEventType, EventHandler> xjEventDictionary;
        public static XJEventManager Instance { get { return Singleton<XJEventManager>.Instance; } }
        public XJEventManager()
        {
            xjEventDictionary = new Dictionary<XJEventType, EventHandler>();
        }

        public void AddListener(XJEventType eventType, EventHandler callback)
        {
            if (xjEventDictionary.ContainsKey(eventType))
            {
                // Delegate combination does not deduplicate, so adding the same callback twice
                // makes it run twice per post.
                xjEventDictionary[eventType] +=  callback ;
            }
            else
            {
                xjEventDictionary.Add(eventType, callback);
            }
        }

        public void RemoveListener(XJEventType eventType, EventHandler callback)
        {
            if(xjEventDictionary.ContainsKey(eventType))
            {
                // Removing the last callback leaves the key mapped to null rather than deleting
                // it.
                xjEventDictionary[eventType] -= callback;
            }
            else
            {
                Debug.LogWarning("移除时间回调失败，字典中无此类型事件");
            }
        }

        public void PostNotification(XJEventType eventType, object sender, EventArgs args)
        {
            // Both checks are needed, because RemoveListener can leave the key in place with a
            // null delegate.
            if(xjEventDictionary.ContainsKey(eventType) && xjEventDictionary[eventType] != null)
            {
                xjEventDictionary[eventType](sender,args);
            }
            else
            {
                Debug.LogWarning("发送 "+eventType.ToString()+" 通知失败，无监听者");
            }
        }
        public void PostNotificationDelay(XJEventType eventType, object sender, EventArgs args, MonoBehaviour owner,float delayTime)
        {
            // The coroutine belongs to owner, and Unity stops it if owner is destroyed or
            // deactivated, so the notification is then never posted.
            owner.StartCoroutine(PostNotification(eventType, sender, args,delayTime));
        }

        IEnumerator PostNotification(XJEventType eventType, object sender, EventArgs args,float delayTime)
        {
            // A zero or negative delay posts without yielding, inside the StartCoroutine call.
            if(delayTime > 0 )
            {
                yield return Yielders.GetWaitForSeconds(delayTime);
            }
            PostNotification(eventType,sender,args);
        }

        public void RemoveAllListener(XJEventType eventType)
        {
            // This drops the entry entirely, so a later RemoveListener for this type logs the
            // warning.
            xjEventDictionary.Remove(eventType);
        }
    }
}
