/*
 * Shows the player particle for the Player team and the opponent particle for the Opponent team;
 * any other team hides both. Unassigned references are skipped.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 挂在死亡特效上：按死者阵营只显示对应的那套粒子
    /// </summary>
    public class DeathPartcileSelector : MonoBehaviour
    {
        public GameObject playerParticle;
        public GameObject opponentParticle;

        public void SetTeamType(TeamType teamType)
        {
            if (playerParticle != null)
            {
                playerParticle.SetActive(teamType == TeamType.Player);
            }
            if (opponentParticle != null)
            {
                opponentParticle.SetActive(teamType == TeamType.Opponent);
            }
        }
    }
}
