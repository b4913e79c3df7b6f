/*
 * Base component for pooled objects. ResourceManager sets isPooled when it stores or hands out the
 * object, and calls InitOnce once after creating it.
 */
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 对象池里的对象。isPooled为真表示它已回收、正躺在池里（隐藏），取出时为假。
    /// </summary>
    public class PoolObject : MonoBehaviour
    {
        [HideInInspector]
        public bool isPooled;

        /// <summary>
        /// 对象池新建这个对象时调用一次
        /// </summary>
        public virtual void InitOnce()
        {
        }
    }
}
