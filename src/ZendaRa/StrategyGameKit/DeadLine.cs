/*
 * Kills a Player-team unit once its x passes the enemy spawn x taken from the point config for the
 * current mode. Dead units, bases and the leader are ignored, and nothing happens before Init sets
 * the character.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 无尽模式的死亡线：敌方基地打不死，我方单位越过敌军出生线就死亡，不能守在出生点刷怪。
    /// 只对我方单位启用（Character里控制），基地和主角不受影响。
    /// </summary>
    public class DeadLine : MonoBehaviour
    {
        private Character character;
        private float lineX;

        public void Init(Character character)
        {
            this.character = character;
            // 和CharacterLoader取同一套出生点配置
            if (StrategyGameData.Instance.currentGameMode == GameMode.Story)
            {
                // Story mode reads PointConfig entry 0; every other mode reads entry 1.
                lineX = FightSceneManager.Instance.PointConfig[0].EnemyBornPointX;
            }
            else
            {
                lineX = FightSceneManager.Instance.PointConfig[1].EnemyBornPointX;
            }
        }

        void Update()
        {
            if (character == null || character.IsDead || character.State == CharacterState.DEAD || character.IsBase || character.IsLeaderPlayer)
            {
                return;
            }
            // Checked every frame, so the unit dies on the first frame its x exceeds lineX.
            // Opponent units are never affected.
            if (character.TeamType == TeamType.Player && character.transform.position.x > lineX)
            {
                character.Blood = 0;
                character.State = CharacterState.DEAD;
            }
        }
    }
}
