using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 新手引导
    /// </summary>
    public class GuideManager : MonoBehaviour
    {
        public static GuideManager Instance;

        private void Awake()
        {
            Instance = this;
        }
    }
}
