using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 广告管理
    /// </summary>
    public class AdsManager : MonoBehaviour
    {
        public static AdsManager Instance;

        private void Awake()
        {
            Instance = this;
        }
    }
}
