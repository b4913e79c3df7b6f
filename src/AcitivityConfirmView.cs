/*
 * Confirmation dialog that trades diamonds for a random amount of gold. InitOnce fills the labels
 * from localized text, shows the diamond cost read from global data entry "114", then hooks up the
 * two buttons. Confirm checks the profile's diamonds against that cost, rolls gold with
 * GetRandomGold, moves both currencies and pushes a congratulation context carrying the rolled
 * gold and image name. With too few diamonds it pushes a tip context instead. Cancel pops the
 * context.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa.StrategyGameKit;
using ZendaRa;
using System.Collections.Generic;

public class AcitivityConfirmContext : BaseContext
{
    public AcitivityConfirmContext() : base(Singleton<UIManager>.Instance.GetUIType("AcitivityConfirmView"))
    {

    }
}
public class AcitivityConfirmView : BaseView
{

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no instance exists.
    /// </summary>
    public static AcitivityConfirmView Instance = null;
    /// <summary>
    /// Each entry is an inclusive roll band, x the low end and y the high end. Entry i selects
    /// diamond2GoldDataList entry i, so this list must not hold more entries than that one.
    /// </summary>
    public List<Vector2> randomRange;
    public ReturnType returnType;

    private Button buttonReturn;
    private Text describeText;
    private Text describe1Text;
    private Text diamondText;
    private Text cancelText;
    private Text confirmText;
    private Button cancelBtn;
    private Button confirmBtn;

    private int gold;
    private string imageName;

    private Dictionary<string, GlobalData> globalDataDictionary;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }    

    private void InitAcitivityConfirmViewOnce()
    {
        // Each Find path must match the prefab's child hierarchy; a missing child leaves Find with
        // null and the GetComponent call throws.
        describeText = transform.Find("bg/Text").GetComponent<Text>();
        describe1Text = transform.Find("bg/Text (1)").GetComponent<Text>();
        diamondText = transform.Find("bg/Image/Text (1)").GetComponent<Text>();
        cancelText = transform.Find("bg/Button_left/Text (1)").GetComponent<Text>();
        confirmText = transform.Find("bg/Button_right/Text (1)").GetComponent<Text>();
        cancelBtn = transform.Find("bg/Button_left").GetComponent<Button>();
        confirmBtn = transform.Find("bg/Button_right").GetComponent<Button>();

        // Cached because OnClickButtonConfirm reads the same "114" entry as the cost to check and
        // deduct.
        globalDataDictionary = StrategyGameData.Instance.globalDataConfig.globalDataDictionary;
        diamondText.text = globalDataDictionary["114"].value + string.Empty;


        describeText.text = LTLocalization.GetText("11");
        describe1Text.text = LTLocalization.GetText("12");
        cancelText.text = LTLocalization.GetText("1019");
        confirmText.text = LTLocalization.GetText("1018");
    }

    private void Register()
    {
        cancelBtn.onClick.AddListener(OnClickButtonReturn);
        confirmBtn.onClick.AddListener(OnClickButtonConfirm);
    }

    public override void InitOnce()
    {
        InitAcitivityConfirmViewOnce();
        // Register must come after the lookups, since it uses the buttons found there.
        Register();
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        this.gameObject.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        this.gameObject.SetActive(false);
    }

    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
        this.gameObject.SetActive(false);
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
        this.gameObject.SetActive(true);        
        // Every resume is followed by a Pop, so this dialog is left as soon as control returns to
        // it.
        Singleton<ContextManager>.Instance.Pop();
    }

    private void OnClickButtonReturn()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        Singleton<ContextManager>.Instance.Pop();
    }
    private void GetRandomGold()
    {
        // Unity's int Random.Range excludes its max, so the roll is 1 to 9999. Bands are scanned
        // in order and the last band that contains the roll wins; with bands (1,6000) and
        // (6001,9999), a roll of 7000 takes entry 1's chance.
        int random = Random.Range(1, 10000);
        float chance = 0.1f;
        List<Diamond2GoldData> diamond2GoldDataList = StrategyGameData.Instance.diamond2GoldDataConfig.diamond2GoldDataList;
        for (int i = 0; i < randomRange.Count; i++)
        {
            if (random <= randomRange[i].y)
            {
                if (random >= randomRange[i].x)
                {
                    chance = diamond2GoldDataList[i].chance;
                }
            }
        }
        // Gold comes from the last entry whose chance equals the chosen value, drawn from
        // goldRandomMin up to but not including goldRandomMax. If no entry matches, gold and
        // imageName keep their previous values.
        for (int j = 0; j < diamond2GoldDataList.Count; j++)
        {
            if (chance == diamond2GoldDataList[j].chance)
            {
                gold = Random.Range(diamond2GoldDataList[j].goldRandomMin, diamond2GoldDataList[j].goldRandomMax);
                imageName = diamond2GoldDataList[j].goldImageName;
            }
        }
    }
    private void OnClickButtonConfirm()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        float needDiamond = globalDataDictionary["114"].value;
        if (StrategyGameData.Instance.profile.Diamond >= needDiamond)
        {
            // The roll must come before the Gold update, which reads the gold field it sets.
            GetRandomGold();
            StrategyGameData.Instance.profile.Diamond -= (int)globalDataDictionary["114"].value;
            StrategyGameData.Instance.profile.Gold += gold;
            Singleton<ContextManager>.Instance.Push(new CongratulationContext(gold, imageName));
        }
        else
        {
            Singleton<ContextManager>.Instance.Push(new CommonTipContext("13",false,false,true));
        }

    }
}
