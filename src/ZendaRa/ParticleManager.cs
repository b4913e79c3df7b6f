using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 粒子管理
    /// </summary>
    public class ParticleManager : MonoBehaviour
    {
        public static ParticleManager Instance;

        private void Awake()
        {
            Instance = this;
        }
    }
}
