using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 登录与排行榜
    /// </summary>
    public class LoginManager : MonoBehaviour
    {
        public static LoginManager Instance;

        private void Awake()
        {
            Instance = this;
        }
    }
}
