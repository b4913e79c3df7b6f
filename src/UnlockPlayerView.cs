/*
 * Shows a locked character's stats, description and an idle model, and offers coin, diamond and
 * video-ad unlock routes. InitOnce copies the character ID from the static UnlockPlayerContext.ID,
 * and every later step looks that ID up in the game's character data dictionary. A route's button
 * is hidden when its cost is negative, and the spacing of the button row depends on how many
 * routes remain visible. A successful unlock marks the character unlocked, pops the context and
 * plays the unlock effect on the selection item the context holds. Exiting destroys the view.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class UnlockPlayerView : BaseView
{
    Text txt_atk;
    Text txt_def;
    Text txt_live;
    Text txt_cd;

    Text txt_coinUnlock;
    Text txt_diamonUnlock;
    Text txt_videoUnlock;
    Text txt_info;

    ButtonCoin btn_coinUnlock;
    ButtonDiamond btn_diamondUnlock;
    ButtonAds btn_videoUnlock;
    Button btn_close;

    Transform stage;
    HorizontalLayoutGroup hlg;

    string ID;

    public override void InitOnce()
    {
        base.InitOnce();
        // Copied first because every later step indexes the character dictionary with it, and an
        // ID missing from the dictionary throws KeyNotFoundException.
        ID = UnlockPlayerContext.ID;

        // Must run before the calls below, because they use the fields it fills.
        GetElements();
        CheckButton();
        AddListener();
        RefreshDynamicInfo();
        RefreshStaticInfo();
    }

    /// <summary>
    /// A negative cost hides the whole container of that route's button, while a cost of zero or
    /// more shows it.
    /// </summary>
    void CheckButton()
    {
        if (StrategyGameData.Instance.characterDataConfig.characterDataDictionary[ID].diamondNeed < 0)
        {
            btn_diamondUnlock.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            btn_diamondUnlock.transform.parent.gameObject.SetActive(true);
        }

        if (StrategyGameData.Instance.characterDataConfig.characterDataDictionary[ID].goldNeed < 0)
        {
            btn_coinUnlock.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            btn_coinUnlock.transform.parent.gameObject.SetActive(true);
        }

        if (StrategyGameData.Instance.characterDataConfig.characterDataDictionary[ID].adsNeed < 0)
        {
            btn_videoUnlock.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            btn_videoUnlock.transform.parent.gameObject.SetActive(true);
        }

        // Reads the parent containers toggled above, so these reflect which routes are shown.
        bool diamond = btn_diamondUnlock.transform.parent.gameObject.activeSelf;
        bool coin = btn_coinUnlock.transform.parent.gameObject.activeSelf;
        bool ads = btn_videoUnlock.transform.parent.gameObject.activeSelf;

        // The combined effect of the two tests below is a spacing of 100 when exactly two routes
        // are shown or none are, and 0 when one or all three are. For example, with coin and ads
        // shown and diamond hidden, (ads == coin && !diamond) sets 100, then (false == true)
        // fails, so 100 stays.
        hlg.spacing = 0;

        if ((diamond == coin && (!ads)) || (ads == coin && (!diamond)) || (ads == diamond && (!coin)))
        {
            hlg.spacing = 100;
        }

        // This is true only when exactly one route or all three routes are shown.
        if ((diamond == coin) == ads)
        {
            hlg.spacing = 0;
        }
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        gameObject.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        // The view is destroyed rather than hidden, which also removes the model instantiated
        // under its stage.
        Destroy(this.gameObject);
    }

    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
        // Hides only the stage that holds the character model, and the rest of the panel stays
        // visible.
        stage.gameObject.SetActive(false);
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
        stage.gameObject.SetActive(true);
    }

    void GetElements()
    {
        // Child paths are hard-coded, so if a child is renamed in the prefab, Find returns null
        // and the GetComponent call throws.
        txt_atk = transform.Find("bg/attack/Text").GetComponent<Text>();
        txt_def = transform.Find("bg/defense/Text").GetComponent<Text>();
        txt_live = transform.Find("bg/live/Text").GetComponent<Text>();
        txt_cd = transform.Find("bg/cd/Text").GetComponent<Text>();
        txt_info = transform.Find("bg/Image/Text").GetComponent<Text>();
        btn_coinUnlock = transform.Find("bg/ButtonList/gold/ButtonUP_Unlock").GetComponent<ButtonCoin>();
        btn_diamondUnlock = transform.Find("bg/ButtonList/diamond/ButtonUP_Unlock (2)").GetComponent<ButtonDiamond>();
        btn_videoUnlock = transform.Find("bg/ButtonList/ads/ButtonUP_Unlock (1)").GetComponent<ButtonAds>();
        btn_close = transform.Find("bg/Button_close").GetComponent<Button>();
        stage = transform.Find("Len/Stage");
        hlg = transform.Find("bg/ButtonList").GetComponent<HorizontalLayoutGroup>();
        txt_coinUnlock = transform.Find("bg/ButtonList/gold/ButtonUP_Unlock/Text (1)").GetComponent<Text>();
        txt_diamonUnlock = transform.Find("bg/ButtonList/diamond/ButtonUP_Unlock (2)/Text (1)").GetComponent<Text>();
        txt_videoUnlock = transform.Find("bg/ButtonList/ads/ButtonUP_Unlock (1)/Text (1)").GetComponent<Text>();
        // All three route labels use the same localization key.
        txt_videoUnlock.text = LTLocalization.GetText("1015");
        txt_diamonUnlock.text = LTLocalization.GetText("1015");
        txt_coinUnlock.text = LTLocalization.GetText("1015");
    }

    void AddListener()
    {
        // Each route button receives this character's data and Success as its completion callback.
        btn_coinUnlock.Init(StrategyGameData.Instance.characterDataConfig.characterDataDictionary[ID],Success, false);
        btn_diamondUnlock.Init(StrategyGameData.Instance.characterDataConfig.characterDataDictionary[ID],Success, false);
        btn_videoUnlock.Init(StrategyGameData.Instance.characterDataConfig.characterDataDictionary[ID],Success, false);
        btn_close.onClick.AddListener(OnClickClose);
    }

    void OnClickClose()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        Singleton<ContextManager>.Instance.Pop();
    }

    void Success()
    {
        // The flag is set before Pop, so it is already in place while the context is being
        // removed.
        StrategyGameData.Instance.characterDataConfig.characterDataDictionary[ID].Unlock = true;    
        Singleton<ContextManager>.Instance.Pop();
        // Reads the static Instance after Pop. It still refers to the context that opened this
        // view, unless another UnlockPlayerContext has been built with an item since then.
        UnlockPlayerContext.Instance.csi.UnlockEffectAndAnimation();
    }

    void RefreshDynamicInfo()
    {
        // Stats are written as plain ToString output, with no formatting.
        txt_atk.text = StrategyGameData.Instance.characterDataConfig.characterDataDictionary[ID].attack.ToString();
        txt_def.text = StrategyGameData.Instance.characterDataConfig.characterDataDictionary[ID].defence.ToString();
        txt_live.text = StrategyGameData.Instance.characterDataConfig.characterDataDictionary[ID].hp.ToString();
        txt_cd.text = StrategyGameData.Instance.characterDataConfig.characterDataDictionary[ID].CDTime.ToString();
    }

    void RefreshStaticInfo()
    {
        string id = StrategyGameData.Instance.characterDataConfig.characterDataDictionary[ID].Id;
        // The description key is the numeric character Id plus 1901, so Id "5" gives key "1906". A
        // non-numeric Id makes Convert.ToInt32 throw a FormatException.
        id = (Convert.ToInt32(id) + 1901).ToString();
        txt_info.text = LTLocalization.GetText(id);
        ModelLoad();
    }


    void ModelLoad()
    {
        // The prefab path is built from the ID, so ID "100" loads Prefab/Character/Mx-100.
        GameObject obj = Resources.Load("Prefab/Character/Mx-" + ID) as GameObject;
        // Skeleton and Tombstone are toggled on the loaded prefab before Instantiate, so the clone
        // starts with the skeleton visible and the tombstone hidden.
        if (obj.transform.Find("Skeleton").gameObject != null)
        {
            obj.transform.Find("Skeleton").gameObject.SetActive(true);
        }

        if (obj.transform.Find("Tombstone").gameObject != null)
        {
            obj.transform.Find("Tombstone").gameObject.SetActive(false);
        }

        GameObject character = Instantiate(obj, stage, false);
        // Removes movement, AI, attack and character behaviours so the clone only displays.
        // Destroy is deferred until after the current update loop, so these components stay
        // attached for the rest of this frame.
        Destroy(character.GetComponent<BlastUpMovement_Common>());
        Destroy(character.GetComponent<AI_Mx100>());
        Destroy(character.GetComponent<GroundMovement_Mx100>());
        Destroy(character.GetComponent<Attacks_Mx100>());
        Destroy(character.GetComponent<DamageMovement_Common>());
        Destroy(character.GetComponent<IdleMovement_Common>());
        Destroy(character.GetComponent<DodgeMovement_Common>());
        Destroy(character.GetComponent<DeathMovement_Common>());
        Destroy(character.GetComponent<Character>());
        // Instantiate with false keeps the prefab's local values, so the clone is reset to the
        // stage origin at unit scale.
        character.transform.localPosition = Vector3.zero;
        character.transform.localScale = Vector3.one;
        StartCoroutine(PlayAni(character));

    }

    /// <summary>
    /// Waits 0.1 s before switching to the idle loop. loop is set first because assigning
    /// AnimationName starts the animation using the current loop value.
    /// </summary>
    IEnumerator PlayAni(GameObject character)
    {
        Spine.Unity.SkeletonAnimation play = character.transform.Find("Skeleton").GetComponent<Spine.Unity.SkeletonAnimation>();
        yield return Yielders.GetWaitForSeconds(0.1f);
        play.loop = true;
        play.AnimationName = "IDLE0";
        yield break;
    }
}
