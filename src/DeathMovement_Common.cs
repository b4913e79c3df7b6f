/*
 * Handles entering death. It hides the blood bar, the shadow and the first child under CrazyPoint,
 * plus any active gold or diamond animation in Endless mode. It then calls OnDead, plays a death
 * tone, and branches on the character's deathType to spawn effects, hide colliders and start
 * recycling once the death animation completes. Body-tagged colliders are retagged, and camera
 * movement pauses for the leader player. DoMove and LosingControl only pass through to the base
 * class.
 */
using ZendaRa.StrategyGameKit;
using UnityEngine;
using ZendaRa;

/// <summary>
/// 死亡：
///     击飞死亡：DAMAGEX ---> DEATH
///     受伤死亡：DEATH -> LAST_FRAME
///     自身死亡：DEATH
/// </summary>
public class DeathMovement_Common : DeathMovement
{
    private Transform bloodBar;
    private Transform bloodText;

    public DeathMovement_Common()
    { }

    public override ZendaRa.StrategyGameKit.AnimationState AnimationState
    {
        get
        {
            return base.AnimationState;
        }
    }

    public override void Reset()
    {
        base.Reset();
    }

    public override Movement Init(ZendaRa.StrategyGameKit.Character character)
    {
        // Looked up once by path under this transform; Find returns null for a missing child,
        // which GainingControl checks for the blood bar.
        bloodBar = transform.Find("Canvas/blooddown");
        bloodText = transform.Find("Canvas/BloodText");

        return base.Init(character);
    }

    public override void GainingControl()
    {
        base.GainingControl();

        //血条和阴影的隐藏
        if (bloodBar != null)
        {
            bloodBar.gameObject.SetActive(false);
        }
        if (character.Shadow != null)
        {
            character.Shadow.enabled = false;
        }
        // Only the first child is hidden; any other children stay active.
        if (character.CrazyPoint.childCount > 0)
        {
            character.CrazyPoint.GetChild(0).gameObject.SetActive(false);
        }

        if(StrategyGameData.Instance.currentGameMode == GameMode.Endless)
        {
            if ((character.GoldAnim != null) && character.GoldAnim.activeSelf)
            {
                character.GoldAnim.SetActive(false);
            }
            if ((character.DiamondAnim != null) && character.DiamondAnim.activeSelf)
            {
                character.DiamondAnim.SetActive(false);
            }
        }

        //死亡结算
        character.OnDead();
        // Players and bases read their tone from CharacterData. Every other unit looks it up by
        // NPCData.characterId in the config dictionary, whose indexer throws when the id is
        // absent.
        if (character.TeamType == TeamType.Player)
        {
            //死亡音效
            //判断成功区分玩家和AI单位
            //玩家和base的音效存储在CharacterData中
            //AI单位的存储在npcData中
            AudioManager.Instance.PlayTone(character.CharacterData.deathTone);
        }
        else if (character.IsBase)
        {
            AudioManager.Instance.PlayTone(character.CharacterData.deathTone);
        }
        else
        {
            AudioManager.Instance.PlayTone(StrategyGameData.Instance.characterDataConfig.characterDataDictionary[character.NPCData.characterId].deathTone);
        }

        DeathType deathType = character.CharacterData.deathType;

        switch (deathType)
        {
            //特效死亡
            case DeathType.ParticleAndAnimation:
                GameObject go = ParticleManager.Instance.PlayEffect(character.CharacterData.DeathAction, character.AimPoint);
                // The spawned effect is given the team only when it carries a
                // DeathPartcileSelector.
                if (go.GetComponent<DeathPartcileSelector>() != null)
                {
                    go.GetComponent<DeathPartcileSelector>().SetTeamType(character.TeamType);
                }
                character.ColliderController.HideAllColliders();

                // The animation bridge coroutine handles recycling after the death animation
                // completes.
                StartCoroutine(animationBridge.RecycleAfterDeathAnimationComplete());

                if (character.CharacterData.selfType == CharacterSelfType.SELF_CHAR_BASE)
                {
                    // For a base character, the parent transform is moved to the fixed position
                    // (1000, 1000, 0).
                    character.transform.parent.position = new Vector3(1000, 1000, 0);
                }
                break;
            //动画死亡
            case DeathType.PureAnimation:
                character.ColliderController.HideAllColliders();

                StartCoroutine(animationBridge.RecycleAfterDeathAnimationComplete());
                break;
            //布娃娃死亡
            case DeathType.RagDoll:
                Debug.LogError("Ragdoll?");
                break;
            default:
                break;
        }
        // Called without arguments, GetComponentsInChildren includes this object but skips
        // inactive children, so colliders on hidden objects keep their tag.
        Collider2D[] colliders = transform.GetComponentsInChildren<Collider2D>();
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].tag.Equals("Body"))
            {
                colliders[i].tag = "Body_NoUse";
            }
        }

        // Camera movement is paused only when the leader player dies.
        if (character.IsLeaderPlayer)
        {
            CameraMove.Instance.PauseMove();
        }
    }

    public override bool LosingControl()
    {
        return base.LosingControl();
    }

    public override bool DoMove()
    {
        return base.DoMove();
    }
}
