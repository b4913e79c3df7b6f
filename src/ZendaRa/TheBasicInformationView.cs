/*
 * Drives a two-tab upgrade screen. The defense tab shows the player's current weapon level and
 * stats beside the next level's, with buy buttons for gold, ads and diamonds. The skill tab lists
 * skills in a grid and shows the selected skill's level, descriptions and unlock or upgrade
 * prices. InitOnce must run first: it caches scene nodes by path, loads the skill list and icons,
 * builds one grid button per skill and draws the first skill. Selecting, unlocking or upgrading a
 * skill all end in UpdateUI, which reloads the selected AttackData into shared fields and redraws
 * from them. Weapon upgrades advance the profile's WeaponId and redraw through ShowWeaponInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using ZendaRa.StrategyGameKit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZendaRa
{
    public class TheBasicInformationView : BaseView
    {
        /// <summary>
        /// Text color for the tab label that is not selected; CutPageWeapon and CutPageEquip swap
        /// it with inputColor on the two tab labels.
        /// </summary>
        private Color normalColor = new Color(0.23529412f, 0.27450982f, 0.23529412f);
        private Color inputColor = Color.white;

        /// <summary>
        /// Tracks which tab is open so OnResume knows whether the weapon panel needs redrawing; it
        /// starts on Defense.
        /// </summary>
        private CurrentInterface currentInterface = CurrentInterface.Defense;
        private Button btnClose;
        private GameObject obj;

        private Sprite[] playerWeaponSpriteArray;
        private Sprite[] playerEquipSpriteArray;

        private Text textDefense;
        private Text textSkill;

        private Button btnDefense;
        private Button btnSkill;

        private GameObject mainDefense;
        private GameObject mainSkill;

        private Text currentDefenseLevel;
        private Text nextDefenseLevel;
        private Text currentDefenseAttack;
        private Text nextDefenseAttack;
        private Text currentMpRecoverSpeed;
        private Text nextMpRecoverSpeed;
        private Text currentDefenseHp;
        private Text nextDefenseHp;

        private Text currentWeaponDescribe;
        private Text nextWeaponDescribe;

        private GameObject goldUpgradeObj;
        private GameObject adsUpgradeObj;
        private GameObject diamondUpgradeObj;

        private ButtonCoin goldUpgradeBtn;
        private ButtonAds adsUpgradeBtn;
        private ButtonDiamond diamondUpgradeBtn;

        private Text goldUpgradeText;
        private Text adsUpgradeText;
        private Text diamondUpgradeText;

        private Text goldUpgradeCoinText;
        private Text adsUpgradeCoinText;
        private Text diamondUpgradeCoinText;

        private GameObject fullLevelBeforeObj;
        private GameObject fullLevelAfterObj;

        private Text describeWeaponText;

        private Image imgDefenseShow;

        /// <summary>
        /// Reference to the shared weapon config dictionary, cached in Init; keys are weapon ids
        /// and each entry's NextLevelId names the following level, or "-1" at the last one.
        /// </summary>
        private Dictionary<string, WeaponData> weaponDataDictionary;

        private string currentWeaponId;

        private Dictionary<string, AttackData> attackDataDictionary;

        /// <summary>
        /// These are filled by UpgradeWeapon with the stats before and after an upgrade, captured
        /// before the profile's WeaponId moves on.
        /// </summary>
        private bool isUpgradeWeapon;
        private float currentAttackValue;
        private float nextAttackValue;
        private float currentMpValue;

        private float nextMpValue;
        private float currentHpValue;
        private float nextHpValue;

        /// <summary>
        /// Switches UpdateText between feeding config strings to XJText as integer keys (true) and
        /// writing them raw into Text components (false).
        /// </summary>
        public bool TestText = false;

        //技能展示开始
        GameObject iconForGold;
        GameObject iconForDiamond;
        GameObject iconForAds;
        /// <summary>
        /// Parent of the skill grid; it must hold a single template child before Register runs,
        /// because Register clones that child once per extra skill.
        /// </summary>
        public Transform skillsRootTransform;
        public List<AttackData> attackDataList = new List<AttackData>();
        public AttackData attackData;
        public SkillLevelData skillLevelData;
        public Transform skillNameTrans;
        public Transform currentLevelTrans;
        public Transform energyCostTrans;
        public Transform currentLevelDescriptionTrans;
        public Transform nextLevelDescriptionTrans;
        public Transform skillEffectDescriptionTrans;
        public GameObject goldPay, adsPay, diamondPay;
        public Text countForGold, countForAds, countForDiamond;
        Sprite imageForCurrentSkill;
        public Sprite backGround;
        Image iconForCurrentSkill;
        public Button confirmForGold, confirmForAds, confirmForDiamond;
        public ButtonCoin btn_coinUpgrade;
        public ButtonAds btn_adsUpgrade;
        public ButtonDiamond btn_diamondUpgrade;
        /// <summary>
        /// Grid entries in the same order as attackDataList, icons_List and skillsButtons, so
        /// currentSkillIndex addresses all four lists at once.
        /// </summary>
        public List<GameObject> buttonsGameObj = new List<GameObject>();
        GameObject buttonTextForDiamond, buttonTextForGold, buttonTextForAds;
        public List<Sprite> icons_List = new List<Sprite>();
        public List<Button> skillsButtons= new List<Button>();
        /// <summary>
        /// Fields below hold the selected skill's state; LoadProperties and UnlockDetermination
        /// write them and UpdateText, _PayMode and the AddScript overloads read them.
        /// </summary>
        int skills=14;
        bool currentSkillIsMaxLevel = false;
        /// <summary>
        /// Index into attackDataList of the skill being shown; it starts at 0, the first entry
        /// after sorting, whose grid entry Register outlines.
        /// </summary>
        int currentSkillIndex = 0;

        /// <summary>
        /// Prices for the next unlock or upgrade of the selected skill; a value of 0 or less hides
        /// that currency's pay panel in _PayMode.
        /// </summary>
        int currentGoldCost = 0;
        int currentDiamondCost = 0;
        int currentVideoCost = 0;
        string currentLevelDescription, nextLevelDescription;
        int currentSkillLevel;
        bool isCurrentSkillUnlock;
        string skillEffectDescriptionKey;
        int currentEnergyCost;
        string curretnSkillNameKey;
        int currentSkillID;

        private void OnEnable()
        {
            // Subscribed here and removed in OnDisable, so ShowTower only reacts while the view
            // object is active; OnExit's SetActive(false) therefore ends the subscription.
            Singleton<XJEventManager>.Instance.AddListener(XJEventType.GUIDE_EVENT_BLOCK, ShowTower);
        }

        private void OnDisable()
        {
            Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.GUIDE_EVENT_BLOCK, ShowTower);
        }

        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            gameObject.SetActive(true);
            // The weapon panel is redrawn on every entry because the profile's WeaponId may have
            // changed elsewhere since the view was last shown.
            ShowWeaponInfo();
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            gameObject.SetActive(false);
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
        }
        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
            // Only the weapon panel reads outside state on redraw; the skill panel is kept current
            // by UpdateUI after each change, so it is left as it was.
            if(currentInterface == CurrentInterface.Defense)
            {
                ShowWeaponInfo();
            }
        }

        /// <summary>
        /// Order matters: GetComponents loads attackDataList and icons, Init caches the tab
        /// buttons, Register uses both to build the grid, and UpdateUI needs the grid entries
        /// Register created.
        /// </summary>
        public override void InitOnce()
        {
            GetComponents();
            Init();
            Register();
            UpdateUI();
        }

        private void UpdateUI()
        {
            // LoadProperties must come first because UpdateText only reads the fields it sets.
            LoadProperties();
            UpdateText();                      
        }

        void ChangeButtonIcon()//确定icon
        {
            imageForCurrentSkill = icons_List[currentSkillIndex];
        }

        void UpdateText()
        {    
            skillNameTrans.gameObject.SetActive(true);
            // In key mode every string below goes through int.Parse, so a non-numeric name,
            // description or effect key throws a FormatException; only the next-level key is
            // guarded.
            if (TestText)
            {
                skillNameTrans.GetComponent<XJText>().textKey = int.Parse(curretnSkillNameKey);
                skillNameTrans.GetComponent<XJText>().SetValue();
                currentLevelTrans.GetComponent<XJText>().textKey = levelToLevelKeys(currentSkillLevel);
                currentLevelTrans.GetComponent<XJText>().SetValue();
                energyCostTrans.GetComponent<Text>().text = currentEnergyCost.ToString();
                currentLevelDescriptionTrans.GetComponent<XJText>().textKey = int.Parse(currentLevelDescription);
                currentLevelDescriptionTrans.GetComponent<XJText>().SetValue();
                // At max level, or before unlock, nextLevelDescription may hold a stale or
                // unparsable value; any exception here is caught so the effect text and icon below
                // are still set.
                try{
                    nextLevelDescriptionTrans.GetComponent<XJText>().textKey = int.Parse(nextLevelDescription);                
                    nextLevelDescriptionTrans.GetComponent<XJText>().SetValue();
                }
                catch
                {
                }
                skillEffectDescriptionTrans.GetComponent<XJText>().textKey = int.Parse(skillEffectDescriptionKey);
                skillEffectDescriptionTrans.GetComponent<XJText>().SetValue();
            }
            else
            {
                skillNameTrans.GetComponent<Text>().text = curretnSkillNameKey;
                energyCostTrans.GetComponent<Text>().text = currentEnergyCost.ToString();
                currentLevelDescriptionTrans.GetComponent<Text>().text = currentLevelDescription;
                nextLevelDescriptionTrans.GetComponent<Text>().text = nextLevelDescription;
                skillEffectDescriptionTrans.GetComponent<Text>().text = skillEffectDescriptionKey;
            }
            // The sprite comes from ChangeButtonIcon, which LoadProperties calls, so the big icon
            // matches the selected grid entry.
            iconForCurrentSkill.sprite = imageForCurrentSkill;  
            // Runs last so the confirm button labels follow the unlock and max-level flags that
            // LoadProperties just refreshed.
            XJTextChange();
        }

        void LoadProperties()
        {
            // Everything after this reads attackData, so the selected entry is fetched first.
            attackData = GetAttackData();           
            // The label shows Level+1 because Level is zero-based; for example, Level 2 shows as
            // level 3.
            buttonsGameObj[currentSkillIndex].
                transform.Find("Button/ImgLV").GetChild(0).GetComponent<Text>().text = ("等级." + (attackDataList[currentSkillIndex].Level+1).ToString());
            // Returns null when Level is 0, since there is no current-level entry before the first
            // upgrade; UnlockDetermination then uses attackData.skillDescription instead.
            skillLevelData = GetSkillLevelData(attackData, true);
            curretnSkillNameKey = attackData.name;
            isCurrentSkillUnlock = attackData.Unlock;
            skillEffectDescriptionKey = attackData.description;
            currentSkillLevel = attackData.Level;
            currentEnergyCost = attackData.energyConsume;
            // The id must be numeric; SuccessUpgrade later builds a level id from this value.
            currentSkillID = int.Parse(attackData.id);
            ChangeButtonIcon();
            // Sets the costs and descriptions, and ends by calling _PayMode, which rebinds the pay
            // buttons to the freshly loaded skill.
            UnlockDetermination(isCurrentSkillUnlock);
        }

        /// <summary>
        /// The active argument is the skill's Unlock flag. An unlocked skill shows either max-level
        /// or upgrade prices; a locked skill shows its unlock prices taken straight from
        /// AttackData.
        /// </summary>
        void UnlockDetermination(bool active)
        {
            if (active)
            {              
                 // LevelDetermination also sets the confirm buttons' interactable state and the
                 // next-description visibility, so those need no handling here.
                 currentSkillIsMaxLevel = LevelDetermination();
                if (currentSkillIsMaxLevel)
                {
                    currentLevelDescription = skillLevelData.describe;
                    if (!TestText)
                    {
                        confirmForGold.GetComponentInChildren<Text>().text = "Max";
                        confirmForAds.GetComponentInChildren<Text>().text = "Max";
                        confirmForDiamond.GetComponentInChildren<Text>().text = "Max";

                    }
                    countForGold.gameObject.SetActive(false);
                    countForAds.gameObject.SetActive(false);
                    countForDiamond.gameObject.SetActive(false);
                    iconForDiamond.gameObject.SetActive(false);
                    iconForAds.gameObject.SetActive(false);
                    iconForGold.gameObject.SetActive(false);
                }
                else
                {
                    // Level 0 has no current-level entry in the level config, so the skill's base
                    // description stands in for it.
                    if (attackData.Level == 0 )
                    {
                        currentLevelDescription = attackData.skillDescription;
                    }
                    else
                    {
                        currentLevelDescription = skillLevelData.describe;
                    }
                    // Each call rebuilds the next-level key (Level+2) and looks it up again;
                    // LevelDetermination already confirmed that key exists.
                    currentGoldCost = GetSkillLevelData(attackData, false).goldNeed;
                    currentDiamondCost = GetSkillLevelData(attackData, false).diamondNeed;
                    currentVideoCost = GetSkillLevelData(attackData, false).adsNeed;
                    nextLevelDescription = GetSkillLevelData(attackData, false).describe;
                    countForGold.gameObject.SetActive(true);
                    countForAds.gameObject.SetActive(true);
                    countForDiamond.gameObject.SetActive(true);
                    iconForDiamond.gameObject.SetActive(true);
                    iconForAds.gameObject.SetActive(true);
                    iconForGold.gameObject.SetActive(true);
                }
            }
            else
            {
                currentSkillIsMaxLevel = false;
                // A locked skill is priced from its own AttackData, not from the level table.
                currentGoldCost = attackData.goldNeed;
                currentDiamondCost = attackData.diamondNeed;
                currentVideoCost = attackData.adsNeed;
                currentLevelDescription = attackData.skillDescription;
                nextLevelDescriptionTrans.gameObject.SetActive(false);
                confirmForGold.interactable = true;
                confirmForAds.interactable = true;
                confirmForDiamond.interactable = true;
                if (!TestText)
                {
                    confirmForGold.GetComponentInChildren<Text>().text = "Unlock";
                    confirmForAds.GetComponentInChildren<Text>().text = "Unlock";
                    confirmForDiamond.GetComponentInChildren<Text>().text = "Unlock";
                }
                countForGold.gameObject.SetActive(true);
                countForAds.gameObject.SetActive(true);
                countForDiamond.gameObject.SetActive(true);
                iconForDiamond.gameObject.SetActive(true);
                iconForAds.gameObject.SetActive(true);
                iconForGold.gameObject.SetActive(true);
            }
            _PayMode();
        }

        /// <summary>
        /// Maps 0 to the gold button, 1 to the ads button, and any other value to the diamond
        /// button.
        /// </summary>
        void ChangeEvent(int kind)
        {
            switch (kind)
            {
                case 0:AddScript(btn_coinUpgrade);break;
                case 1:AddScript(btn_adsUpgrade);break;
                default:AddScript(btn_diamondUpgrade);break;
            }            
        }

        /// <summary>
        /// Checks whether a level entry exists one step beyond the displayed level, under key id +
        /// (Level+2). For example, at Level 3 it looks up id+"05". If no entry exists, the skill is
        /// treated as maxed and all three confirm buttons are disabled.
        /// </summary>
        bool LevelDetermination()//是否已经满级
        {

            if (StrategyGameData.Instance.skillLevelConfig.SkillLevelDataDictionary.ContainsKey(IDAssemble(attackData.id, attackData.Level+2)))
            {
                confirmForGold.interactable = true;
                confirmForAds.interactable = true;
                confirmForDiamond.interactable = true;
                nextLevelDescriptionTrans.gameObject.SetActive(true);
                return false;
            }
            else
            {
                confirmForGold.interactable = false;
                confirmForAds.interactable = false;
                confirmForDiamond.interactable = false;
                nextLevelDescriptionTrans.gameObject.SetActive(false);
                return true;
            }
        }

        public void _PayMode()
        {
            // At max level only the gold panel stays visible, carrying the "Max" label, and no
            // button is rebound because the early return skips ChangeEvent.
            if (currentSkillIsMaxLevel)
            {
                diamondPay.gameObject.SetActive(false);
                adsPay.gameObject.SetActive(false);
                goldPay.gameObject.SetActive(true);            
                Debug.Log("MaxLevel");
                return;
            }
            // Each panel is shown, and its button rebound to the current skill, only when its
            // price is positive; a price of 0 hides that payment option.
            if (currentGoldCost > 0)
            {
                goldPay.SetActive(true);
                ChangeEvent(0);
            }
            else
            {
                goldPay.SetActive(false);
            }
            if (currentVideoCost > 0)
            {
                adsPay.SetActive(true);
                ChangeEvent(1);
            }
            else
            {
                adsPay.SetActive(false);
            }
            if (currentDiamondCost > 0)
            {
                diamondPay.SetActive(true);
                ChangeEvent(2);
            }
            else
            {
                diamondPay.SetActive(false);
            }
        }

        /// <summary>
        /// Binds a pay button to the selected skill. An unlocked skill passes level data (current
        /// at max, next otherwise) with SuccessUpgrade as the callback. A locked skill passes its
        /// AttackData with SuccessUnlock. The ads and diamond overloads below follow the same
        /// rules.
        /// </summary>
        void AddScript(ButtonCoin script)
        {
            if (isCurrentSkillUnlock)
            {
                if (currentSkillIsMaxLevel)
                {
                    script.Init(GetSkillLevelData(attackData, true), SuccessUpgrade, currentSkillIsMaxLevel);
                }
                else
                {
                    script.Init(GetSkillLevelData(attackData, false), SuccessUpgrade, currentSkillIsMaxLevel);
                }
            }
            else
            {
                script.Init(GetAttackData(), SuccessUnlock, false);
            }            
        }
        void AddScript(ButtonDiamond script)
        {
         
            if (isCurrentSkillUnlock)
            {
                if (currentSkillIsMaxLevel)
                {
                    script.Init(GetSkillLevelData(attackData, true), SuccessUpgrade, currentSkillIsMaxLevel);
                }
                else
                {
                    script.Init(GetSkillLevelData(attackData, false), SuccessUpgrade, currentSkillIsMaxLevel);
                }
            }
            else
            {
               
                script.Init(GetAttackData(), SuccessUnlock, false);
            }

        }
        void AddScript(ButtonAds script)
        {
            if (isCurrentSkillUnlock)
            {
                if (currentSkillIsMaxLevel)
                {
                    script.Init(GetSkillLevelData(attackData, true), SuccessUpgrade, currentSkillIsMaxLevel);
                }
                else
                {
                    script.Init(GetSkillLevelData(attackData, false), SuccessUpgrade, currentSkillIsMaxLevel);
                }
            }
            else
            {
                script.Init(GetAttackData(), SuccessUnlock, false);
            }
        }

        /// <summary>
        /// Relies on the button's child order: child 0 holds the label text and child 1 the count
        /// text. GetComponentInParent also checks g itself first.
        /// </summary>
        void GetComponentForScript(GameObject g, ButtonAds ba)
        {
            ba.coinImg = g.GetComponentInParent<Image>();
            ba.adsText = g.transform.GetChild(0).GetComponent<Text>();
            ba.adsCoinText = g.transform.GetChild(1).GetComponent<Text>();
        }

        void GetComponentForScript(GameObject g, ButtonCoin bc)
        {
            bc.coinImg = g.GetComponentInParent<Image>();
            bc.coinDescribeText = g.transform.GetChild(0).GetComponent<Text>();
            bc.coinText = g.transform.GetChild(1).GetComponent<Text>();

        }

        void GetComponentForScript(GameObject g, ButtonDiamond bd)
        {
            bd.coinImg = g.GetComponentInParent<Image>();
            bd.coinDescribeText = g.transform.GetChild(0).GetComponent<Text>();
            bd.coinText = g.transform.GetChild(1).GetComponent<Text>();
        }

        /// <summary>
        /// Caches the skill panel's nodes by hierarchy path, so renaming or moving a node in the
        /// prefab breaks the matching Find here. It ends by loading the skill list and then its
        /// icons, in that order.
        /// </summary>
        void GetComponents()//技能升级
        {
            skillsRootTransform = transform.Find("box_down/mianSkill/BGRoot/BG_Skill/Skills/Skills");
            skillNameTrans = transform.Find("box_down/mianSkill/Instruction/Name");
            energyCostTrans = transform.Find("box_down/mianSkill/Instruction/Text/EnergyCost");
            currentLevelTrans = transform.Find("box_down/mianSkill/Instruction/Level/Text");
            skillEffectDescriptionTrans = transform.Find("box_down/mianSkill/Instruction/Description");
            nextLevelDescriptionTrans = transform.Find("box_down/mianSkill/BGRoot/BG_LevelDescription/NextLevel/Discribe");
            currentLevelDescriptionTrans = transform.Find("box_down/mianSkill/BGRoot/BG_LevelDescription/CurrentLevel/Discribe");
            iconForCurrentSkill = transform.Find("box_down/mianSkill/Instruction/BackIcon/Icon").GetComponent<Image>();

            confirmForGold = transform.Find("box_down/mianSkill/Instruction/Pay/GoldPay/Confirm").GetComponent<Button>(); 
            confirmForAds = transform.Find("box_down/mianSkill/Instruction/Pay/AdsPay/Confirm").GetComponent<Button>();
            confirmForDiamond=transform.Find("box_down/mianSkill/Instruction/Pay/DiamondPay/Confirm").GetComponent<Button>();
                  
            countForGold = transform.Find("box_down/mianSkill/Instruction/Pay/GoldPay/Count1").GetComponent<Text>();
            countForAds = transform. Find("box_down/mianSkill/Instruction/Pay/AdsPay/Count1").GetComponent<Text>();
            countForDiamond = transform. Find("box_down/mianSkill/Instruction/Pay/DiamondPay/Count1").GetComponent<Text>();


            goldPay = transform.Find("box_down/mianSkill/Instruction/Pay/GoldPay").gameObject;
            adsPay = transform.Find("box_down/mianSkill/Instruction/Pay/AdsPay").gameObject;
            buttonTextForGold= transform.Find("box_down/mianSkill/Instruction/Pay/GoldPay/Confirm/Text").gameObject;
            buttonTextForAds= transform.Find("box_down/mianSkill/Instruction/Pay/AdsPay/Confirm/Text").gameObject;
            buttonTextForDiamond= transform.Find("box_down/mianSkill/Instruction/Pay/DiamondPay/Confirm/Text").gameObject;
            diamondPay = transform.Find("box_down/mianSkill/Instruction/Pay/DiamondPay").gameObject;
                       
            // The pay behaviours sit on the confirm buttons themselves, so these lookups depend on
            // the confirm buttons having been found above.
            btn_adsUpgrade = confirmForAds.GetComponent<ButtonAds>();
            btn_coinUpgrade= confirmForGold.GetComponent<ButtonCoin>();
            btn_diamondUpgrade= confirmForDiamond.GetComponent<ButtonDiamond>();
            
            iconForAds = transform.Find("box_down/mianSkill/Instruction/Pay/AdsPay/AdsPay").gameObject;
            iconForDiamond = transform.Find("box_down/mianSkill/Instruction/Pay/GoldPay/GoldPay").gameObject;
            iconForGold = transform.Find("box_down/mianSkill/Instruction/Pay/DiamondPay/DiamondPay").gameObject;

            // SpriteDataLoad must follow AttackDataLoad, because it builds icons_List in the
            // sorted order of attackDataList.
            AttackDataLoad();
            SpriteDataLoad();
            MonoBehaviour.print("GetIsOver");
        }

        /// <summary>
        /// Wires the tab and close buttons, then builds the skill grid. The template child is kept
        /// and cloned Count-1 times; Instantiate with a parent appends each clone at the end, so
        /// child order, buttonsGameObj order and attackDataList order all match.
        /// </summary>
        void Register()
        {
            btnDefense.onClick.AddListener(CutPageWeapon);
            btnSkill.onClick.AddListener(CutPageEquip);

            btnClose.onClick.AddListener(ReturnHomeView);

            GameObject g = skillsRootTransform.GetChild(0).gameObject;
            buttonsGameObj.Add(g);
            for (int i = 0; i < attackDataList.Count - 1; i++)
            {
                GameObject gg = Instantiate(g, skillsRootTransform);
                buttonsGameObj.Add(gg);
            }
            int j = 0;
            // Walks the grid's children in order while j indexes attackDataList and icons_List in
            // parallel. If the container held extra children at start, j would run past the end of
            // those lists.
            foreach (Transform t in skillsRootTransform)
            {
                t.name = attackDataList[j].id;
                Button b = t.Find("Button").GetComponent<Button>();
                // Every grid button shares the same handler; ChangeSkill tells them apart by the
                // event system's selected object.
                b.onClick.AddListener(ChangeSkill);

                // The lock overlay is hidden for unlocked skills, and only unlocked skills get the
                // level badge.
                b.transform.Find("Lock").gameObject.SetActive(!attackDataList[j].Unlock);
                if (attackDataList[j].Unlock)
                {
                    b.transform.Find("ImgLV").gameObject.SetActive(true);
                    b.transform.Find("ImgLV").GetChild(0).GetComponent<Text>().text = ("等级." + (attackDataList[j].Level + 1).ToString());
                }
                b.image.sprite = icons_List[j++];
               
                skillsButtons.Add(b);
            }
            // The first entry starts outlined, matching the initial currentSkillIndex of 0.
            g.GetComponent<Transform>().Find("OutFrame").gameObject.SetActive(true);    
        }
        /// <summary>
        /// Called by a pay button after a successful upgrade. currentSkillLevel still holds the
        /// pre-upgrade level read by LoadProperties, so the id built here uses that level plus one.
        /// UpdateUI then redraws from the increased Level.
        /// </summary>
        void SuccessUpgrade() 
        {
            attackData.Level++;
            attackData.skillLevelId = currentSkillID.ToString() + (currentSkillLevel+1).ToString();
            UpdateUI();
        }
        /// <summary>
        /// Called after a successful unlock. It flips the flag, swaps the grid entry's lock overlay
        /// for the level badge, posts the red-point event, and redraws so the panel moves from
        /// unlock prices to upgrade prices.
        /// </summary>
        void SuccessUnlock() 
        {
            attackData.Unlock = true;
            buttonsGameObj[currentSkillIndex].transform.Find("Button/Lock").gameObject.SetActive(false);
            buttonsGameObj[currentSkillIndex].transform.Find("Button/ImgLV").gameObject.SetActive(true);
            buttonsGameObj[currentSkillIndex].transform.Find("Button/ImgLV").GetChild(0).GetComponent<Text>().text=("等级." + (attackDataList[currentSkillIndex].Level+1).ToString());
            Singleton<XJEventManager>.Instance.PostNotification(XJEventType.UNLOCK_REDPOINT, 0, EventArgs.Empty);
            UpdateUI();
        }
        void ChangeSkill()
        {
            // The selected object is the button just clicked; its position in skillsButtons gives
            // the index shared by the other parallel lists.
            Button g = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();
            // The outline is removed from the old entry before the index changes, so only one
            // entry is ever outlined.
            buttonsGameObj[currentSkillIndex].GetComponent<Transform>().Find("OutFrame").gameObject.SetActive(false);
            currentSkillIndex = skillsButtons.IndexOf(g);
            buttonsGameObj[currentSkillIndex].GetComponent<Transform>().Find("OutFrame").gameObject.SetActive(true);
            UpdateUI();
        }
        AttackData GetAttackData()
        {
            return attackDataList[currentSkillIndex];
        }
        /// <summary>
        /// With currentOrNext true it returns the entry for the displayed level (key Level+1), or
        /// null at Level 0. With false it returns the next level's entry (key Level+2). The indexer
        /// throws KeyNotFoundException if the key is absent.
        /// </summary>
        SkillLevelData GetSkillLevelData(AttackData ad, bool currentOrNext)
        {
            if (currentOrNext)
            {
                if (ad.Level + 1 > 1)
                {
                    string id = IDAssemble(ad.id, ad.Level + 1);
                    return StrategyGameData.Instance.skillLevelConfig.SkillLevelDataDictionary[id];
                }
                else
                {
                    return null;
                }

            }
            else
            {
                string id = IDAssemble(ad.id, ad.Level + 2);
                return StrategyGameData.Instance.skillLevelConfig.SkillLevelDataDictionary[id];
            }
        }

        /// <summary>
        /// Appends the level to the id, zero-padding it to two digits below 10. For example,
        /// ("101", 3) gives "10103" and ("101", 12) gives "10112".
        /// </summary>
        string IDAssemble(string id, int level)
        {
            if (level < 10)
            {
                return id + "0" + level.ToString();
            }
            else
            {
                return id + level.ToString();
            }
        }

        /// <summary>
        /// Copies entries in config order and stops at the first negative sortId. Entries after
        /// that point are never shown.
        /// </summary>
        void AttackDataLoad()
        {
            for (int i = 0; i < StrategyGameData.Instance.attackDataConfig.attackDataList.Count; i++)
            {
                if (StrategyGameData.Instance.attackDataConfig.attackDataList[i].sortId < 0)
                {
                    break;
                }
                else
                {
                    attackDataList.Add(StrategyGameData.Instance.attackDataConfig.attackDataList[i]);
                }
            }
            // The comparison puts an unlocked entry ahead of a locked one and orders two unlocked
            // entries by ascending sortId. It never returns 0, even for equal sortIds.
            attackDataList.Sort((x, y) => {
                    if(x.Unlock && y.Unlock)
                    {
                        return x.sortId >= y.sortId ? 1 : -1;
                    }
                    else if (!x.Unlock)
                    {
                        return 1;
                    }
                    else if(!y.Unlock)
                    {
                        return -1;
                    }
                    else
                    {
                        return x.sortId >= y.sortId ? 1 : -1;
                    }
                    });
        }
        /// <summary>
        /// Chooses one of three label keys for all three confirm buttons: one for a maxed skill,
        /// one for an upgradable skill and one for a locked skill. SetValue then refreshes the
        /// displayed text.
        /// </summary>
        void XJTextChange()
        {
            if (isCurrentSkillUnlock)
            {
                if (currentSkillIsMaxLevel)
                {
                    buttonTextForAds.GetComponent<XJText>().textKey = 1053;
                    buttonTextForDiamond.GetComponent<XJText>().textKey = 1053;
                    buttonTextForGold.GetComponent<XJText>().textKey = 1053;
                }
                else
                {
                    buttonTextForAds.GetComponent<XJText>().textKey = 1014;
                    buttonTextForDiamond.GetComponent<XJText>().textKey = 1014;
                    buttonTextForGold.GetComponent<XJText>().textKey = 1014;
                }
                
            }
            else
            {
                buttonTextForAds.GetComponent<XJText>().textKey = 1015;
                buttonTextForDiamond.GetComponent<XJText>().textKey = 1015;
                buttonTextForGold.GetComponent<XJText>().textKey = 1015;
            }
            buttonTextForAds.GetComponent<XJText>().SetValue();
            buttonTextForDiamond.GetComponent<XJText>().SetValue();
            buttonTextForGold.GetComponent<XJText>().SetValue();
        }

        /// <summary>
        /// Looks up each skill's icon by its icon name in the shared sprite dictionary. A missing
        /// name throws, and the resulting list lines up index for index with attackDataList.
        /// </summary>
        void SpriteDataLoad()
        {
            for (int i = 0; i < attackDataList.Count; i++)
            {
                icons_List.Add(WiardGameData.Instance.UISpriteArray.skillIconsDictionary[attackDataList[i].icon]);
            }
        }

        void CreateButtons()
        {
        }

        /// <summary>
        /// Maps a zero-based level to a text key by offset when the skill is unlocked; for example,
        /// level 2 gives 1041. A locked skill always gets 1038.
        /// </summary>
        int levelToLevelKeys(int level)
        {
            if (isCurrentSkillUnlock)
            {
                return 1039 + level;
            }
            else
            {
                return 1038;
            }
        }

        /// <summary>
        /// Caches the defense-tab nodes and the shared config references; like GetComponents, it
        /// depends on the prefab's exact hierarchy paths.
        /// </summary>
        private void Init()
        {          
            btnClose = transform.Find("return").GetComponent<Button>();

            textDefense = transform.Find("box_down/BtnDefense/Text").GetComponent<Text>();
            textSkill = transform.Find("box_down/BtnSkill/Text").GetComponent<Text>();

            btnDefense = transform.Find("box_down/BtnDefense").GetComponent<Button>();
            btnSkill = transform.Find("box_down/BtnSkill").GetComponent<Button>();

            imgDefenseShow = transform.Find("box_down/mainDefense/ImgDefense").GetComponent<Image>();

            mainDefense = transform.Find("box_down/mainDefense").gameObject;
            mainSkill = transform.Find("box_down/mianSkill").gameObject;

            currentDefenseLevel = transform.Find("box_down/mainDefense/equip_before/level").GetComponent<Text>();
            nextDefenseLevel = transform.Find("box_down/mainDefense/equip_after/level").GetComponent<Text>();
            currentDefenseAttack = transform.Find("box_down/mainDefense/equip_before/attack/Text").GetComponent<Text>();
            nextDefenseAttack = transform.Find("box_down/mainDefense/equip_after/attack/Text").GetComponent<Text>();
            currentMpRecoverSpeed = transform.Find("box_down/mainDefense/equip_before/energy/Text").GetComponent<Text>();
            nextMpRecoverSpeed = transform.Find("box_down/mainDefense/equip_after/energy/Text").GetComponent<Text>();
            currentDefenseHp = transform.Find("box_down/mainDefense/equip_before/hp/Text").GetComponent<Text>();
            nextDefenseHp = transform.Find("box_down/mainDefense/equip_after/hp/Text").GetComponent<Text>();
            currentWeaponDescribe = transform.Find("box_down/mainDefense/equip_before/Text").GetComponent<Text>();
            nextWeaponDescribe = transform.Find("box_down/mainDefense/equip_after/Text").GetComponent<Text>();
            goldUpgradeObj = transform.Find("box_down/mainDefense/buyweapon/gold").gameObject;
            adsUpgradeObj = transform.Find("box_down/mainDefense/buyweapon/ads").gameObject;
            diamondUpgradeObj = transform.Find("box_down/mainDefense/buyweapon/diamond").gameObject;
            goldUpgradeBtn = transform.Find("box_down/mainDefense/buyweapon/gold/Button_gold").GetComponent<ButtonCoin>();
            adsUpgradeBtn = transform.Find("box_down/mainDefense/buyweapon/ads/Button_ads").GetComponent<ButtonAds>();
            diamondUpgradeBtn = transform.Find("box_down/mainDefense/buyweapon/diamond/Button_diamond").GetComponent<ButtonDiamond>();

            goldUpgradeText = transform.Find("box_down/mainDefense/buyweapon/gold/Button_gold/Text (1)").GetComponent<Text>();
            adsUpgradeText = transform.Find("box_down/mainDefense/buyweapon/ads/Button_ads/Text (1)").GetComponent<Text>();
            diamondUpgradeText = transform.Find("box_down/mainDefense/buyweapon/diamond/Button_diamond/Text (1)").GetComponent<Text>();

            goldUpgradeCoinText = transform.Find("box_down/mainDefense/buyweapon/gold/Text").GetComponent<Text>();
            adsUpgradeCoinText = transform.Find("box_down/mainDefense/buyweapon/ads/Text").GetComponent<Text>();
            diamondUpgradeCoinText = transform.Find("box_down/mainDefense/buyweapon/diamond/Text").GetComponent<Text>();
        

            fullLevelBeforeObj = transform.Find("box_down/mainDefense/equip_before").gameObject;
            fullLevelAfterObj = transform.Find("box_down/mainDefense/equip_after").gameObject;

            describeWeaponText = transform.Find("box_down/mainDefense/describe/Text").GetComponent<Text>();

            // The three weapon upgrade buttons get the same localized label once here;
            // ShowWeaponInfo does not change it afterwards.
            goldUpgradeText.text = LTLocalization.GetText("1014");
            adsUpgradeText.text = LTLocalization.GetText("1014");
            diamondUpgradeText.text = LTLocalization.GetText("1014");

            weaponDataDictionary = StrategyGameData.Instance.weaponConfig.weaponDataDictionary;

            attackDataDictionary = StrategyGameData.Instance.attackDataConfig.attackDataDictionary;

            // ShowWeaponInfo reads the profile value again on each call, so this first read is
            // only the starting value.
            currentWeaponId = StrategyGameData.Instance.profile.WeaponId;

            playerEquipSpriteArray = WiardGameData.Instance.UISpriteArray.playerEquipSprites;
        }

        /// <summary>
        /// Opens the defense tab. The selected tab gets sprite 4 and the other gets sprite 3, and
        /// SetNativeSize resizes each button to its new sprite. The tab text color and outline are
        /// swapped, the weapon panel is shown, and the weapon info is redrawn.
        /// </summary>
        void CutPageWeapon()
        {
            AudioManager.Instance.PlayTone("UI_Click");
            currentInterface = CurrentInterface.Defense;

            btnDefense.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[4];
            btnDefense.image.SetNativeSize();

            btnSkill.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[3];
            btnSkill.image.SetNativeSize();

            textDefense.color = inputColor;
            textDefense.transform.GetComponent<Outline>().enabled = true;
            textSkill.color = normalColor;
            textSkill.transform.GetComponent<Outline>().enabled = false;

            mainDefense.SetActive(true);
            mainSkill.SetActive(false);

            ShowWeaponInfo();
        }

        /// <summary>
        /// Mirror of CutPageWeapon for the skill tab. It does not redraw the skill panel, because
        /// UpdateUI keeps that panel current.
        /// </summary>
        void CutPageEquip()
        {
            AudioManager.Instance.PlayTone("UI_Click");
            currentInterface = CurrentInterface.Skill;

            btnDefense.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[3];
            btnDefense.image.SetNativeSize();

            btnSkill.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[4];
            btnSkill.image.SetNativeSize();

            textSkill.color = inputColor;
            textSkill.transform.GetComponent<Outline>().enabled = true;
            textDefense.color = normalColor;
            textDefense.transform.GetComponent<Outline>().enabled = false;

            mainDefense.SetActive(false);
            mainSkill.SetActive(true);
        }

        void ReturnHomeView()
        {
            AudioManager.Instance.PlayTone("UI_Click");
            // Leaves the view by popping the context stack, which leads to OnExit on this view.
            Singleton<ContextManager>.Instance.Pop();
        }

        /// <summary>
        /// Redraws the defense tab from the profile's current WeaponId. A NextLevelId of "-1" marks
        /// the last level, which shows only the current stats. Otherwise current and next stats
        /// appear side by side, and the buy buttons are bound to the next level's entry.
        /// </summary>
        void ShowWeaponInfo()
        {
            currentWeaponId = StrategyGameData.Instance.profile.WeaponId;
            if (weaponDataDictionary[currentWeaponId].NextLevelId == "-1")
            {
                // At the last level the "after" column is hidden and the "before" column is moved
                // to x = 220, keeping its y and z.
                fullLevelAfterObj.SetActive(false);
                fullLevelBeforeObj.transform.localPosition = new Vector3(220.0f, fullLevelBeforeObj.transform.localPosition.y, fullLevelBeforeObj.transform.localPosition.z);
                // The level number is the id's last two digits plus one; for example, an id ending
                // in "07" shows level 8. The id must be at least two characters long and end in
                // digits.
                int lv = int.Parse(currentWeaponId.Substring(currentWeaponId.Length - 2)) + 1;
                currentDefenseLevel.text = "等级." + lv.ToString();

                imgDefenseShow.sprite = WiardGameData.Instance.UISpriteArray.playerEquipSprites[2];

                currentDefenseAttack.text = weaponDataDictionary[currentWeaponId].Attack + "";
                currentMpRecoverSpeed.text = weaponDataDictionary[currentWeaponId].MpRecoverSpeed + "";
                currentDefenseHp.text = weaponDataDictionary[currentWeaponId].Blood + "";
                describeWeaponText.text = LTLocalization.GetText(weaponDataDictionary[currentWeaponId].DescribeId);

                // A cost of -1 hides that currency's panel. The buttons are initialised with the
                // current weapon entry and true as their third argument, after which the gold and
                // ads buttons are deactivated; the diamond button is left as it is.
                if (weaponDataDictionary[currentWeaponId].goldNeed == -1)
                {
                    goldUpgradeObj.gameObject.SetActive(false);
                }
                else
                {
                    goldUpgradeObj.gameObject.SetActive(true);
                    goldUpgradeBtn.Init(weaponDataDictionary[currentWeaponId], UpgradeWeapon, true);

                    if (goldUpgradeBtn.gameObject.activeSelf)
                    {
                        goldUpgradeBtn.gameObject.SetActive(false);
                    }
                }

                if (weaponDataDictionary[currentWeaponId].adsNeed == -1)
                {
                    adsUpgradeObj.gameObject.SetActive(false);
                }
                else
                {
                    adsUpgradeObj.gameObject.SetActive(true);
                    adsUpgradeBtn.Init(weaponDataDictionary[currentWeaponId], UpgradeWeapon, true);

                    if (adsUpgradeBtn.gameObject.activeSelf)
                    {
                        adsUpgradeBtn.gameObject.SetActive(false);
                    }
                }

                if (weaponDataDictionary[currentWeaponId].diamondNeed == -1)
                {
                    diamondUpgradeObj.gameObject.SetActive(false);
                }
                else
                {
                    diamondUpgradeObj.gameObject.SetActive(true);
                    diamondUpgradeBtn.Init(weaponDataDictionary[currentWeaponId], UpgradeWeapon, true);
                }
            }
            else
            {
                int currentWeaponLv = int.Parse(currentWeaponId.Substring(currentWeaponId.Length - 2)) + 1;
                int nextWeaponLv = int.Parse(weaponDataDictionary[currentWeaponId].NextLevelId.Substring(weaponDataDictionary[currentWeaponId].NextLevelId.Length - 2)) + 1;

                currentDefenseLevel.text = "等级." + currentWeaponLv.ToString();
                nextDefenseLevel.text = "等级." + nextWeaponLv.ToString();

                // The sprite name comes from the entry found by the weapon's own Id. The loop
                // below then picks the equipment sprite with that name, shows it at native size
                // scaled to 0.9, and stops at the first match.
                string weaponSpriteName = weaponDataDictionary[weaponDataDictionary[currentWeaponId].Id].WeaponSpriteName;

                for (int i = 0; i < WiardGameData.Instance.UISpriteArray.playerEquipSprites.Length; i++)
                {
                    if (weaponSpriteName == playerEquipSpriteArray[i].name)
                    {
                        imgDefenseShow.sprite = playerEquipSpriteArray[i];
                        imgDefenseShow.SetNativeSize();
                        imgDefenseShow.rectTransform.localScale = new Vector3(0.9f, 0.9f, 1);
                        break;
                    }
                }

                // Also updates the home menu's defense display so it matches the weapon shown
                // here.
                HomeSceneMainMenuView.Instance.UpdateDefenseShow(weaponSpriteName);
                describeWeaponText.text = LTLocalization.GetText(weaponDataDictionary[currentWeaponId].DescribeId);

                currentDefenseAttack.text = weaponDataDictionary[currentWeaponId].Attack + "";
                nextDefenseAttack.text = weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId].Attack + "";

                currentMpRecoverSpeed.text = weaponDataDictionary[currentWeaponId].MpRecoverSpeed + "";
                nextMpRecoverSpeed.text = weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId].MpRecoverSpeed + "";

                currentDefenseHp.text = weaponDataDictionary[currentWeaponId].Blood + "";
                nextDefenseHp.text = weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId].Blood + "";

                // Prices come from the next level's entry, and a cost of -1 hides that panel. Each
                // button is bound with the next entry, UpgradeWeapon as its callback and false as
                // its third argument.
                if (weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId].goldNeed == -1)
                {
                    goldUpgradeObj.gameObject.SetActive(false);
                }
                else
                {
                    goldUpgradeObj.gameObject.SetActive(true);
                    goldUpgradeBtn.Init(weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId], UpgradeWeapon, false);
                }

                if (weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId].adsNeed == -1)
                {
                    adsUpgradeObj.gameObject.SetActive(false);
                }
                else
                {
                    adsUpgradeObj.gameObject.SetActive(true);
                    adsUpgradeBtn.Init(weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId], UpgradeWeapon, false);
                }

                if (weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId].diamondNeed == -1)
                {
                    diamondUpgradeObj.gameObject.SetActive(false);
                }
                else
                {
                    diamondUpgradeObj.gameObject.SetActive(true);
                    diamondUpgradeBtn.Init(weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId], UpgradeWeapon, false);
                }
            }
        }

        /// <summary>
        /// Success callback for the weapon buy buttons. Stats are read through NextLevelId before
        /// WeaponId is reassigned, because after that line currentWeaponId and the profile disagree
        /// until ShowWeaponInfo re-reads the profile.
        /// </summary>
        void UpgradeWeapon()
        {
            
            currentAttackValue = weaponDataDictionary[currentWeaponId].Attack;
            nextAttackValue = weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId].Attack;

            currentMpValue = weaponDataDictionary[currentWeaponId].MpRecoverSpeed;
            nextMpValue = weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId].MpRecoverSpeed;

            currentHpValue = weaponDataDictionary[currentWeaponId].Blood;
            nextHpValue = weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId].Blood;


            isUpgradeWeapon = true;

            // This advances the saved weapon by one level, and the level of the character config
            // entry "998" rises alongside it.
            StrategyGameData.Instance.profile.WeaponId = weaponDataDictionary[currentWeaponId].NextLevelId;
            StrategyGameData.Instance.characterDataConfig.characterDataDictionary["998"].Level++;

            ShowWeaponInfo();
            Destroy(obj);
        }

        /// <summary>
        /// Coroutine on obj's skeletons. After the given delay, both play ATTACK0 once. It then
        /// waits for the length of the animation on the bow's track 0, and both return to looping
        /// IDLE0.
        /// </summary>
        public IEnumerator PlayerCosplayAnimation(float time)
        {
            SkeletonAnimation skeletonBowAnimation = obj.transform.Find("Skeleton/BoneFollow").GetComponent<SkeletonAnimation>();
            SkeletonAnimation skeletonBodyAnimation = obj.transform.Find("Skeleton").GetComponent<SkeletonAnimation>();
            yield return Yielders.GetWaitForSeconds(time);

            skeletonBowAnimation.loop = false;
            skeletonBowAnimation.AnimationName = "ATTACK0";
            skeletonBodyAnimation.loop = false;
            skeletonBodyAnimation.AnimationName = "ATTACK0";

            yield return Yielders.GetWaitForSeconds(skeletonBowAnimation.state.GetCurrent(0).animation.duration);

            skeletonBowAnimation.loop = true;
            skeletonBowAnimation.AnimationName = "IDLE0";
            skeletonBodyAnimation.loop = true;
            skeletonBodyAnimation.AnimationName = "IDLE0";
        }

        /// <summary>
        /// Guide event handler. The cast assumes the event args are a GuideEvent, and only guide id
        /// "20002" acts: it opens the defense tab and sets the firstGuide preference to 1.
        /// </summary>
        private void ShowTower(object sender, EventArgs a)
        {
            GuideEvent guideEvent = (GuideEvent)a;
            if (guideEvent.GuideId == "20002")
            {
                CutPageWeapon();
                PlayerPrefs.SetInt("firstGuide", 1);
            }
        }
    }
}
