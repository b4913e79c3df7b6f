/*
 * Kills a unit that hits the far edge for its team: Player units at Right, Opponent units at Left.
 * The caller supplies the edge, and this only checks team, state and direction.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 战场边缘的死墙：单位一路前进撞到对面的边缘（我方单位的右墙、敌方单位的左墙）就算走出战场，直接死亡。
    /// 基地和主角不受影响。
    /// </summary>
    public class DeadWallTrigger : MonoBehaviour
    {
        private Character character;

        public void Init(Character character)
        {
            this.character = character;
        }

        /// <summary>
        /// Character撞到左右边缘时每帧调用
        /// </summary>
        public void Trigger(Direction direction)
        {
            if (character == null || character.IsDead || character.State == CharacterState.DEAD || character.IsBase || character.IsLeaderPlayer)
            {
                return;
            }
            // Example: a Player unit at the Left wall gives false and survives. Other team values
            // never die here.
            bool reachEnd = (character.TeamType == TeamType.Player && direction == Direction.Right)
                || (character.TeamType == TeamType.Opponent && direction == Direction.Left);
            if (!reachEnd)
            {
                return;
            }
            // Blood is zeroed together with the DEAD state, the same as DeadLine.
            character.Blood = 0;
            character.State = CharacterState.DEAD;
        }
    }
}
