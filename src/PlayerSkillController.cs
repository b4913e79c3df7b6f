/*
 * Handles SKILL_RELEASE for the Character on the same object by looking up the skill's attack
 * data, checking and spending energy in FightSceneManager, then running a coroutine that spawns
 * each segment in order. Both a refused release and a finished one end by posting
 * SKILL_RELEASE_END one frame later. The listener exists only between OnEnable and OnDisable, so a
 * disabled object spends no energy and sends no notice.
 */
using System;
using System.Collections;
using UnityEngine;
using ZendaRa;
using ZendaRa.StrategyGameKit;

/// <summary>
/// 主角的魔法技能：收到SKILL_RELEASE后扣能量，在拖放的位置释放技能（伤害盒或投掷物），
/// 全部释放完发SKILL_RELEASE_END，技能卡才能再次拖动。
/// </summary>
public class PlayerSkillController : MonoBehaviour
{
    private Character character;

    void Awake()
    {
        character = GetComponent<Character>();
    }

    void OnEnable()
    {
        Singleton<XJEventManager>.Instance.AddListener(XJEventType.SKILL_RELEASE, OnSkillRelease);
    }

    void OnDisable()
    {
        Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.SKILL_RELEASE, OnSkillRelease);
    }

    private void OnSkillRelease(object sender, EventArgs e)
    {
        MagicSkillEventArgs args = (MagicSkillEventArgs)e;
        // The lookup runs before the checks, so an unknown skillId throws here and no end
        // notification is posted.
        AttackData attackData = StrategyGameData.Instance.attackDataConfig.attackDataDictionary[args.skillId];
        FightSceneManager fightSceneManager = FightSceneManager.Instance;

        // 主角不在、战斗结束或能量不够时不释放
        if (character == null || character.IsDead || fightSceneManager == null || fightSceneManager.GameEnd
            || fightSceneManager.CurrentEnergy < attackData.energyConsume)
        {
            StartCoroutine(PostReleaseEnd());
            return;
        }

        // Energy is spent once for the whole skill, before any segment delay.
        fightSceneManager.CurrentEnergy -= attackData.energyConsume;
        StartCoroutine(ReleaseSkill(attackData, args.skillPosition));
    }

    /// <summary>
    /// 按segments顺序释放，每段先等自己的delayTime
    /// </summary>
    private IEnumerator ReleaseSkill(AttackData attackData, Vector3 position)
    {
        // Example: segments "a|b" gives two entries, each a key into the projectile or damage box
        // dictionary chosen by propType.
        string[] segmentArray = attackData.segments.Split('|');
        for (int i = 0; i < segmentArray.Length; i++)
        {
            if (attackData.propType == PropType.Projectile)
            {
                ProjectileData projectileData = StrategyGameData.Instance.attackDataConfig.projectileDataDictionary[segmentArray[i]];
                if (projectileData.delayTime > 0)
                {
                    yield return Yielders.GetWaitForSeconds(projectileData.delayTime);
                }
                // Checked after the delay because the caster can die while waiting.
                if (character.IsDead)
                {
                    break;
                }
                // Falls back to the character's position when AttackBasePoint is exactly zero.
                Vector3 basePosition = character.AttackBasePoint != Vector3.zero ? character.AttackBasePoint : character.transform.position;
                Projectile_Wiard.CreateProjectile(projectileData, character, basePosition, Vector2.zero, null, position, attackData.id);
            }
            else
            {
                DamageBoxData damageBoxData = StrategyGameData.Instance.attackDataConfig.damageBoxDataDictionary[segmentArray[i]];
                if (damageBoxData.delayTime > 0)
                {
                    yield return Yielders.GetWaitForSeconds(damageBoxData.delayTime);
                }
                DamageBoxInfo damageBoxInfo = new DamageBoxInfo();
                damageBoxInfo.AttackId = attackData.id;
                DamageBox.CreateDamageBox(damageBoxData, position, damageBoxInfo);
            }
        }
        // Reached after the last segment or after the caster died, so the skill card gets its end
        // notice either way.
        yield return PostReleaseEnd();
    }

    /// <summary>
    /// SceneController发完SKILL_RELEASE才把isSkillRelease置false，所以结束通知到下一帧再发
    /// </summary>
    private IEnumerator PostReleaseEnd()
    {
        yield return null;
        Singleton<XJEventManager>.Instance.PostNotification(XJEventType.SKILL_RELEASE_END, this, EventArgs.Empty);
    }
}
