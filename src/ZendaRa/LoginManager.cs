/*
 * Singleton MonoBehaviour whose SubmitScore only writes the score to the log; nothing is sent or
 * stored.
 */
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 登录与排行榜；排行榜服务不在本机，只记下提交的分数
    /// </summary>
    public class LoginManager : MonoBehaviour
    {
        public static LoginManager Instance;

        private void Awake()
        {
            Instance = this;
        }

        public void SubmitScore(int score)
        {
            Debug.Log("====> LoginManager.SubmitScore " + score);
        }
    }
}
