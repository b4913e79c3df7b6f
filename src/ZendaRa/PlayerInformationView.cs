/*
 * Runs a player information screen with two pages, weapon and equip, and each page shows the
 * current level beside the next level. Both pages read their rows from one config dictionary keyed
 * by item id, and equip ids are looked up in that same weapon dictionary. InitOnce must run first:
 * it caches UI references by hierarchy path, wires the tab and return buttons, and spawns a Spine
 * preview of the player. The upgrade buttons call back into UpgradeWeapon or UpgradeEquip. Each of
 * these writes the next id into the profile, floats "+n" labels, sets a flag so Update eases the
 * header numbers, and then rebuilds the page and the preview.
 */
#region 引用命名空间
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ZendaRa.StrategyGameKit;

#endregion

namespace ZendaRa
{
	public class PlayerInformationView : BaseView
	{
		#region 私有成员字段
		/// <summary>
		/// Set by CutPageWeapon and CutPageEquip, and read only by OnResume to choose which page to
		/// redraw.
		/// </summary>
		private CutPageType cutPageType;

		private Button returnHome;

		/// <summary>
		/// The live preview instance from GeneratePlayer. Each upgrade destroys it and creates a
		/// new one, and OnPause, OnResume and PlayerCosplayAnimation reach its Skeleton children
		/// through this field.
		/// </summary>
		private GameObject obj;

		/// <summary>
		/// Searched by sprite name in ShowEquipInfo to find the icon for an equip row.
		/// </summary>
		private Sprite[] playerEquipSpriteArray;
		#region 基本信息

		// 攻击
		private Text attackText;

		// 魔法
		private Text mpText;

		// 血厚
		private Text hpText;

		/// <summary>
		/// Tab icons that the page switchers swap between two sprites.
		/// </summary>
		private Image weaponImg;
		private Image equipImg;

		private Button weaponBtn;
		private Button equipBtn;

		/// <summary>
		/// Page roots, and exactly one of them is turned on by CutPageWeapon or CutPageEquip.
		/// </summary>
		private GameObject mainWeapon;
		private GameObject mainEquip;
		#endregion

		#region 武器

		// 当前等级
		private Text currentWeaponLevel;

		// 更新等级
		private Text nextWeaponLevel;

		// 当前图标
		private Image currentWeaponIcon;

		// 下一级图标
		private Image nextWeaponIcon;

		// 当前攻击
		private Text currentWeaponAttack;

		// 下一级攻击
		private Text nextWeaponAttack;

		// 当前魔法
		private Text currentMpRecoverSpeed;

		// 下一级魔法
		private Text nextMpRecoverSpeed;

		// 当前描述
		private Text currentWeaponDescribe;

		// 下一级描述
		private Text nextWeaponDescribe;

		// 金币升级
		private GameObject goldUpgradeObj;

		// 广告升级
		private GameObject adsUpgradeObj;

		// 钻石升级
		private GameObject diamondUpgradeObj;

		// 金币按钮
		private ButtonCoin goldUpgradeBtn;

		// 广告按钮
		private ButtonAds adsUpgradeBtn;

		// 钻石按钮
		private ButtonDiamond diamondUpgradeBtn;

		// 金币按钮升级文本
		private Text goldUpgradeText;

		// 广告按钮升级文本
		private Text adsUpgradeText;

		// 钻石按钮升级文本
		private Text diamondUpgradeText;

		// 金币按钮升级花费
		private Text goldUpgradeCoinText;

		// 广告按钮升级花费
		private Text adsUpgradeCoinText;

		// 钻石按钮升级花费
		private Text diamondUpgradeCoinText;

		// 左侧满级蒙层
		private GameObject fullLevelBeforeObj;

		// 右侧满级蒙层
		private GameObject fullLevelAfterObj;

		// 描述
		private Text describeWeaponText;

		/// <summary>
		/// Holds rows for both weapons and equips. A row's NextLevelId names the next row, and "-1"
		/// marks the top level. The last two characters of an id encode the level counted from
		/// zero.
		/// </summary>
		private Dictionary<string, WeaponData> weaponDataDictionary;

		/// <summary>
		/// Refreshed from the profile on every ShowWeaponInfo call, and GeneratePlayer reads it to
		/// pick the preview skin.
		/// </summary>
		private string currentWeaponId;

		// 攻击力cell
		private Dictionary<string, AttackData> attackDataDictionary;
		#endregion

		#region 装备
		// 当前等级
		private Text currentEquipLevel;
		// 下一级等级
		private Text nextEquipLevel;
		// 当前图标
		private Image currentEquipIcon;
		// 下一级图标
		private Image nextEquipIcon;
		// 当前血厚
		private Text currentEquipHp;
		// 下一级血厚
		private Text nextEquipHp;
		// 金币按钮
		private ButtonCoin goldEquipUpgradeBtn;
		// 广告按钮
		private ButtonAds adsEquipUpgradeBtn;
		// 钻石按钮
		private ButtonDiamond diamondEquipUpgradeBtn;
		// 金币按钮升级文本
		private Text goldEquipUpgradeText;
		// 广告按钮升级文本
		private Text adsEquipUpgradeText;
		// 钻石按钮升级文本
		private Text diamondEquipUpgradeText;
		// 金币按钮升级花费
		private Text goldEquipUpgradeCoinText;
		// 广告按钮升级花费
		private Text adsEquipUpgradeCoinText;
		// 钻石按钮升级花费
		private Text diamondEquipUpgradeCoinText;
		// 左侧满级蒙层
		private GameObject fullLevelBeforeEquipObj;
		// 右侧满级蒙层
		private GameObject fullLevelAfterEquipObj;
		// 描述
		private Text describeEquipText;

		/// <summary>
		/// Refreshed from the profile on every ShowEquipInfo call.
		/// </summary>
		private string currentEquipId;

		#endregion

		// 动态值
		private bool isUpgradeWeapon = false;

		// 当前物理攻击力值
		private float currentAttackValue = 0.0f;

		// 下一级物理攻击力值
		private float nextAttackValue = 0.0f;

		// 当前魔法攻击力值
		private float currentMpValue = 0.0f;

		// 下一级魔法攻击力值
		private float nextMpValue = 0.0f;

		// 动态值
		private bool isUpgradeEquip = false;

		// 当前血厚值
		private float currentHpValue = 0.0f;

		// 下一级血厚值
		private float nextHpValue = 0.0f;

		#endregion

		#region 重写方法

		/// <summary>
		/// Redraws the weapon page data on every entry, whatever cutPageType holds. It does not
		/// switch the page roots or tab sprites.
		/// </summary>
		public override void OnEnter(BaseContext context)
		{
			base.OnEnter(context);

			// OnExit hides this same object, so entering and leaving only toggle visibility and
			// never rebuild the view.
			this.gameObject.SetActive(true);

			this.ShowWeaponInfo();
		}

		public override void OnExit(BaseContext context)
		{
			base.OnExit(context);

			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// Drops both preview renderers to order -1 on the UI layer, so a view pushed on top at
		/// order 0 draws over the Spine mesh.
		/// </summary>
		public override void OnPause(BaseContext context)
		{
			base.OnPause(context);

			obj.transform.Find("Skeleton").GetComponent<MeshRenderer>().sortingLayerName = "UI";

			obj.transform.Find("Skeleton").GetComponent<MeshRenderer>().sortingOrder = -1;

			obj.transform.Find("Skeleton/BoneFollow").GetComponent<MeshRenderer>().sortingLayerName = "UI";

			obj.transform.Find("Skeleton/BoneFollow").GetComponent<MeshRenderer>().sortingOrder = -1;
		}

		/// <summary>
		/// Puts the preview renderers back to the orders GeneratePlayer gives them, then redraws
		/// only the page given by cutPageType, because an upgrade or purchase made on the screen
		/// above may have changed the profile.
		/// </summary>
		public override void OnResume(BaseContext context)
		{
			base.OnResume(context);

			obj.transform.Find("Skeleton").GetComponent<MeshRenderer>().sortingOrder = 1;

			obj.transform.Find("Skeleton/BoneFollow").GetComponent<MeshRenderer>().sortingOrder = 2;

			if (this.cutPageType == CutPageType.Weapon)
			{
				this.ShowWeaponInfo();
			}
			else
			{
				this.ShowEquipInfo();

			}
		}

		/// <summary>
		/// Order matters here. Init must run before Register because it fetches the buttons, and
		/// before GeneratePlayer because it sets currentWeaponId, which picks the skin.
		/// </summary>
		public override void InitOnce()
		{
			this.Init();
			this.Register();

			GeneratePlayer();
		}

		#endregion

		#region 初始化方法
		/// <summary>
		/// Every path must match the view's hierarchy. A missing node makes Find return null, and
		/// the chained GetComponent then throws.
		/// </summary>
		private void Init()
		{
			returnHome = this.transform.Find("return").GetComponent<Button>();

			// 基本
			attackText = this.transform.Find("information_left/attack/Text (1)").GetComponent<Text>();
			// The node names do not follow the stat: "attack (3)" holds the magic value and
			// "attack (2)" holds the hp value.
			mpText = this.transform.Find("information_left/attack (3)/Text (1)").GetComponent<Text>();
			hpText = this.transform.Find("information_left/attack (2)/Text (1)").GetComponent<Text>();

			// equip
			equipImg = this.transform.Find("box_down/Button_cutpage2/tower").GetComponent<Image>();

			weaponImg = this.transform.Find("box_down/Button_cutpage_check/weapon").GetComponent<Image>();

			weaponBtn = this.transform.Find("box_down/Button_cutpage_check").GetComponent<Button>();
			equipBtn = this.transform.Find("box_down/Button_cutpage2").GetComponent<Button>();

			mainWeapon = this.transform.Find("box_down/main_weapon").gameObject;
			mainEquip = this.transform.Find("box_down/main_equip").gameObject;
			// 武器
			currentWeaponLevel = this.transform.Find("box_down/main_weapon/equip_before/level").GetComponent<Text>();

			nextWeaponLevel = this.transform.Find("box_down/main_weapon/equip_after/level").GetComponent<Text>();

			currentWeaponIcon = this.transform.Find("box_down/main_weapon/equip_before/weaponicon").GetComponent<Image>();

			nextWeaponIcon = this.transform.Find("box_down/main_weapon/equip_after/weaponicon").GetComponent<Image>();

			currentWeaponAttack = this.transform.Find("box_down/main_weapon/equip_before/attack/Text").GetComponent<Text>();

			nextWeaponAttack = this.transform.Find("box_down/main_weapon/equip_after/attack/Text").GetComponent<Text>();

			currentWeaponDescribe = this.transform.Find("box_down/main_weapon/equip_before/Text").GetComponent<Text>();

			nextWeaponDescribe = this.transform.Find("box_down/main_weapon/equip_after/Text").GetComponent<Text>();

			// 金币升级
			goldUpgradeObj = this.transform.Find("box_down/main_weapon/buyweapon/gold").gameObject;

			// 广告升级
			adsUpgradeObj = this.transform.Find("box_down/main_weapon/buyweapon/ads").gameObject;

			// 钻石升级
			diamondUpgradeObj = this.transform.Find("box_down/main_weapon/buyweapon/diamond").gameObject;

			// 金币按钮
			goldUpgradeBtn = this.transform.Find("box_down/main_weapon/buyweapon/gold/Button_gold").GetComponent<ButtonCoin>();

			// 广告按钮
			adsUpgradeBtn = this.transform.Find("box_down/main_weapon/buyweapon/ads/Button_ads").GetComponent<ButtonAds>();

			// 钻石按钮
			diamondUpgradeBtn = this.transform.Find("box_down/main_weapon/buyweapon/diamond/Button_diamond").GetComponent<ButtonDiamond>();

			// 金币按钮升级文本
			goldUpgradeText = this.transform.Find("box_down/main_weapon/buyweapon/gold/Button_gold/Text (1)").GetComponent<Text>();

			// 广告按钮升级文本
			adsUpgradeText = this.transform.Find("box_down/main_weapon/buyweapon/ads/Button_ads/Text (1)").GetComponent<Text>();

			// 钻石按钮升级文本
			diamondUpgradeText = this.transform.Find("box_down/main_weapon/buyweapon/diamond/Button_diamond/Text (1)").GetComponent<Text>();

			// 金币按钮升级花费
			goldUpgradeCoinText = this.transform.Find("box_down/main_weapon/buyweapon/gold/Text").GetComponent<Text>();

			// 广告按钮升级花费
			adsUpgradeCoinText = this.transform.Find("box_down/main_weapon/buyweapon/ads/Text").GetComponent<Text>();

			// 钻石按钮升级花费
			diamondUpgradeCoinText = this.transform.Find("box_down/main_weapon/buyweapon/diamond/Text").GetComponent<Text>();

			// 左侧蒙层
			fullLevelBeforeObj = this.transform.Find("box_down/main_weapon/equip_before").gameObject;

			// 右侧蒙层
			fullLevelAfterObj = this.transform.Find("box_down/main_weapon/equip_after").gameObject;

			// 魔法
			currentMpRecoverSpeed = this.transform.Find("box_down/main_weapon/equip_before/energy/Text").GetComponent<Text>();

			nextMpRecoverSpeed = this.transform.Find("box_down/main_weapon/equip_after/energy/Text").GetComponent<Text>();

			describeWeaponText = this.transform.Find("box_down/main_weapon/describe/Text").GetComponent<Text>();

			describeEquipText = this.transform.Find("box_down/main_equip/describe/Text").GetComponent<Text>();

			// 装备
			currentEquipLevel = this.transform.Find("box_down/main_equip/equip_before/level").GetComponent<Text>();

			nextEquipLevel = this.transform.Find("box_down/main_equip/equip_after/level").GetComponent<Text>();

			currentEquipIcon = this.transform.Find("box_down/main_equip/equip_before/equipicon").GetComponent<Image>();

			nextEquipIcon = this.transform.Find("box_down/main_equip/equip_after/equipicon").GetComponent<Image>();

			currentEquipHp = this.transform.Find("box_down/main_equip/equip_before/hp/Text").GetComponent<Text>();

			nextEquipHp = this.transform.Find("box_down/main_equip/equip_after/hp/Text").GetComponent<Text>();

			goldEquipUpgradeBtn = this.transform.Find("box_down/main_equip/buyequip/gold/Button_gold").GetComponent<ButtonCoin>();

			adsEquipUpgradeBtn = this.transform.Find("box_down/main_equip/buyequip/ads/Button_ads").GetComponent<ButtonAds>();

			diamondEquipUpgradeBtn = this.transform.Find("box_down/main_equip/buyequip/diamond/Button_diamond").GetComponent<ButtonDiamond>();

			goldEquipUpgradeText = this.transform.Find("box_down/main_equip/buyequip/gold/Button_gold/Text (1)").GetComponent<Text>();

			adsEquipUpgradeText = this.transform.Find("box_down/main_equip/buyequip/ads/Button_ads/Text (1)").GetComponent<Text>();

			diamondEquipUpgradeText = this.transform.Find("box_down/main_equip/buyequip/diamond/Button_diamond/Text (1)").GetComponent<Text>();

			goldEquipUpgradeCoinText = this.transform.Find("box_down/main_equip/buyequip/gold/Text").GetComponent<Text>();

			adsEquipUpgradeCoinText = this.transform.Find("box_down/main_equip/buyequip/ads/Text").GetComponent<Text>();

			diamondEquipUpgradeCoinText = this.transform.Find("box_down/main_equip/buyequip/diamond/Text").GetComponent<Text>();

			fullLevelBeforeEquipObj = this.transform.Find("box_down/main_equip/equip_before").gameObject;

			fullLevelAfterEquipObj = this.transform.Find("box_down/main_equip/equip_after").gameObject;

			// All six upgrade buttons share the same localized label key.
			goldUpgradeText.text = LTLocalization.GetText("1014");
			adsUpgradeText.text = LTLocalization.GetText("1014");
			diamondUpgradeText.text = LTLocalization.GetText("1014");

			goldEquipUpgradeText.text = LTLocalization.GetText("1014");
			adsEquipUpgradeText.text = LTLocalization.GetText("1014");
			diamondEquipUpgradeText.text = LTLocalization.GetText("1014");

			// These are cached references, and later code indexes them directly. A profile id with
			// no row therefore throws KeyNotFoundException.
			weaponDataDictionary = StrategyGameData.Instance.weaponConfig.weaponDataDictionary;

			attackDataDictionary = StrategyGameData.Instance.attackDataConfig.attackDataDictionary;

			currentWeaponId = StrategyGameData.Instance.profile.WeaponId;

			currentEquipId = StrategyGameData.Instance.profile.EquipId;

			playerEquipSpriteArray = WiardGameData.Instance.UISpriteArray.playerEquipSprites;
	
			// The header numbers are written once here, and afterwards only Update rewrites them
			// while an upgrade eases them.
			attackText.text = weaponDataDictionary[currentWeaponId].Attack + "";

			mpText.text = weaponDataDictionary[currentWeaponId].MpRecoverSpeed + "";

			// The hp header takes Blood from the equip row, which is also looked up in the weapon
			// dictionary.
			hpText.text = weaponDataDictionary[currentEquipId].Blood + "";
		}

		private void Register()
		{
			weaponBtn.onClick.AddListener(this.CutPageWeapon);

			equipBtn.onClick.AddListener(this.CutPageEquip);

			returnHome.onClick.AddListener(this.ReturnHomeView);
		}
		#endregion

		#region Unity回调方法

		/// <summary>
		/// While a flag is set, each frame moves the shown value a fixed fraction of the remaining
		/// gap toward the target, then snaps once the gap is 0.5 or less. If the target is below
		/// the start value, the gap is negative and the value snaps on the first frame.
		/// </summary>
		private void Update()
		{
			#region 装备升级
			// 是否生成动态值，是否升级完成
			if (this.isUpgradeWeapon)
			{
				// Worked example for attack going from 100 to 120 at a factor of 0.1: the frames
				// show 102, then 103.8, then 105.42. It takes about 51 frames for the gap to
				// shrink below 0.5.
				this.currentAttackValue = Mathf.Lerp(this.currentAttackValue, this.nextAttackValue, 0.1f);

				// 与下一级攻击值相差<=0.5时直接取下一级攻击值
				if ((this.nextAttackValue - this.currentAttackValue) <= 0.5f)
				{
					this.currentAttackValue = this.nextAttackValue;
				}

				// The int cast truncates, so 103.8 displays as 103.
				this.attackText.text = (int)this.currentAttackValue + "";

				// Magic eases twice as fast as attack, because each frame closes 20% of the gap.
				this.currentMpValue = Mathf.Lerp(this.currentMpValue, this.nextMpValue, 0.2f);

				// 与下一级魔法值相差<=0.5时直接取下一级魔法值
				if ((this.nextMpValue - this.currentMpValue) <= 0.5f)
				{
					this.currentMpValue = this.nextMpValue;

				}

				this.mpText.text = (int)this.currentMpValue + "";
			}
			#endregion

			if (this.isUpgradeEquip)
			{
				// The 0.02 factor makes hp slow. A gap of 100 needs roughly 262 frames to reach
				// 0.5.
				this.currentHpValue = Mathf.Lerp(this.currentHpValue, this.nextHpValue, 0.02f);
				// 与下一级血厚值相差<=0.5时直接取下一级血厚值
				if ((this.nextHpValue - this.currentHpValue) <= 0.5f)
				{
					this.currentHpValue = this.nextHpValue;
				}

				this.hpText.text = (int)this.currentHpValue + "";
			}
		}
		#endregion

		#region 逻辑方法

		/// <summary>
		/// Both page switchers use the same sprite indices with their roles swapped, so changing a
		/// tab style means editing both methods.
		/// </summary>
		private void CutPageWeapon()
		{
			this.cutPageType = CutPageType.Weapon;

			weaponBtn.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[4];
			equipBtn.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[3];

			weaponImg.sprite = WiardGameData.Instance.UISpriteArray.mySprites[9];
			equipImg.sprite = WiardGameData.Instance.UISpriteArray.mySprites[6];

			this.mainWeapon.SetActive(true);
			this.mainEquip.SetActive(false);

			this.ShowWeaponInfo();
		}

		private void CutPageEquip()
		{
			this.cutPageType = CutPageType.Equip;

			weaponBtn.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[3];
			equipBtn.image.sprite = WiardGameData.Instance.UISpriteArray.mySprites[4];

			weaponImg.sprite = WiardGameData.Instance.UISpriteArray.mySprites[8];
			equipImg.sprite = WiardGameData.Instance.UISpriteArray.mySprites[7];

			this.mainWeapon.SetActive(false);
			this.mainEquip.SetActive(true);

			this.ShowEquipInfo();
		}
		/// <summary>
		/// Leaving goes through the context stack instead of hiding this object directly.
		/// </summary>
		private void ReturnHomeView()
		{
			Singleton<ContextManager>.Instance.Pop();
		}

		/// <summary>
		/// 显示武器页面信息
		/// </summary>
		private void ShowWeaponInfo()
		{
			// The profile is re-read on every call so that an id just written by UpgradeWeapon, or
			// by another screen, is shown.
			currentWeaponId = StrategyGameData.Instance.profile.WeaponId;

			// At the top level, the next-level panel is hidden and the current panel slides to x =
			// 279. This branch is the only place that sets that position.
			if (this.weaponDataDictionary[currentWeaponId].NextLevelId == "-1")
			{
				this.fullLevelAfterObj.SetActive(false);

				this.fullLevelBeforeObj.transform.localPosition = new Vector3(279, this.fullLevelBeforeObj.transform.localPosition.y,
					this.fullLevelBeforeObj.transform.localPosition.z);

				// The level is the last two characters of the id plus one, so an id ending in "04"
				// shows level 5. An id shorter than two characters, or with non-digit characters
				// there, throws.
				int currentLevel = int.Parse(currentWeaponId.Substring(this.currentWeaponId.Length - 2)) + 1;

				this.currentWeaponLevel.text = "等级." + currentLevel;

				this.currentWeaponIcon.SetNativeSize();

				this.currentWeaponAttack.text = this.weaponDataDictionary[currentWeaponId].Attack + "";

				this.currentMpRecoverSpeed.text = this.weaponDataDictionary[currentWeaponId].MpRecoverSpeed + "";

				this.describeWeaponText.text = LTLocalization.GetText(this.weaponDataDictionary[currentWeaponId].DescribeId);

				// A cost of -1 hides that payment row. At the top level, the buttons are given the
				// current row and a third argument of true.
				if (this.weaponDataDictionary[currentWeaponId].goldNeed == -1)
				{
					this.goldUpgradeObj.gameObject.SetActive(false);
				}
				else
				{
					this.goldUpgradeObj.gameObject.SetActive(true);

					// After Init, the gold button is hidden while its parent row stays on. The ads
					// button is handled the same way, but the diamond button is left as Init set
					// it.
					this.goldUpgradeBtn.Init(this.weaponDataDictionary[this.currentWeaponId], this.UpgradeWeapon, true);

					if (this.goldUpgradeBtn.gameObject.activeSelf == true)
					{
						this.goldUpgradeBtn.gameObject.SetActive(false);
					}
				}

				if (this.weaponDataDictionary[this.currentWeaponId].adsNeed == -1)
				{
					this.adsUpgradeObj.gameObject.SetActive(false);
				}
				else
				{
					this.adsUpgradeObj.gameObject.SetActive(true);

					this.adsUpgradeBtn.Init(this.weaponDataDictionary[this.currentWeaponId], this.UpgradeWeapon, true);

					if (this.adsUpgradeBtn.gameObject.activeSelf == true)
					{
						this.adsUpgradeBtn.gameObject.SetActive(false);
					}
				}

				if (this.weaponDataDictionary[this.currentWeaponId].diamondNeed == -1)
				{
					this.diamondUpgradeObj.gameObject.SetActive(false);
				}
				else
				{
					this.diamondUpgradeObj.gameObject.SetActive(true);

					this.diamondUpgradeBtn.Init(this.weaponDataDictionary[this.currentWeaponId], this.UpgradeWeapon, true);
				}
			}
			else
			{
				// Below the top level, the current and next levels both come from the
				// two-character suffix of their ids.
				int currentLevel = int.Parse(currentWeaponId.Substring(this.currentWeaponId.Length - 2)) + 1;

				int nextLevel = int.Parse(this.weaponDataDictionary[currentWeaponId].NextLevelId.Substring(this.weaponDataDictionary[this.currentWeaponId]
				.NextLevelId.Length - 2)) + 1;

				this.currentWeaponLevel.text = "等级." + currentLevel;

				this.nextWeaponLevel.text = "等级." + nextLevel;

				this.describeWeaponText.text = LTLocalization.GetText(this.weaponDataDictionary[currentWeaponId].DescribeId);

				this.nextWeaponIcon.SetNativeSize();

				this.currentWeaponAttack.text = this.weaponDataDictionary[currentWeaponId].Attack + "";

				this.nextWeaponAttack.text =
				this.weaponDataDictionary[this.weaponDataDictionary[currentWeaponId].NextLevelId].Attack + "";

				this.currentMpRecoverSpeed.text = this.weaponDataDictionary[currentWeaponId].MpRecoverSpeed + "";

				this.nextMpRecoverSpeed.text =
				this.weaponDataDictionary[this.weaponDataDictionary[currentWeaponId].NextLevelId].MpRecoverSpeed + "";

				// The payment options and costs come from the next row, the level being bought,
				// not from the current one.
				if (this.weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId].goldNeed == -1)
				{
					this.goldUpgradeObj.gameObject.SetActive(false);
				}
				else
				{
					this.goldUpgradeObj.gameObject.SetActive(true);

					this.goldUpgradeBtn.Init(this.weaponDataDictionary[this.weaponDataDictionary[this.currentWeaponId].NextLevelId],
				this.UpgradeWeapon);
				}

				if (this.weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId].adsNeed == -1)
				{
					this.adsUpgradeObj.gameObject.SetActive(false);
				}
				else
				{
					this.adsUpgradeObj.gameObject.SetActive(true);

					this.adsUpgradeBtn.Init(this.weaponDataDictionary[this.weaponDataDictionary[this.currentWeaponId].NextLevelId], this.UpgradeWeapon);
				}

				if (this.weaponDataDictionary[weaponDataDictionary[currentWeaponId].NextLevelId].diamondNeed == -1)
				{
					this.diamondUpgradeObj.gameObject.SetActive(false);
				}
				else
				{
					this.diamondUpgradeObj.gameObject.SetActive(true);

					this.diamondUpgradeBtn.Init(this.weaponDataDictionary[this.weaponDataDictionary[this.currentWeaponId].NextLevelId], this.UpgradeWeapon);
				}
			}
		}

		/// <summary>
		/// The current and next values must be captured before the profile id changes.
		/// ShowWeaponInfo then moves currentWeaponId to the new row, and after that the old pair
		/// can no longer be found.
		/// </summary>
		private void UpgradeWeapon()
		{
			// 值复制
			this.currentAttackValue = this.weaponDataDictionary[this.currentWeaponId].Attack;
			// For example, Attack 100 going to 120 leads AttackMoveText to float "+20" and Update
			// to ease the header from 100 to 120.
			this.nextAttackValue = this.weaponDataDictionary[this.weaponDataDictionary[this.currentWeaponId].NextLevelId].Attack;

			this.currentMpValue = this.weaponDataDictionary[this.currentWeaponId].MpRecoverSpeed;
			this.nextMpValue = this.weaponDataDictionary[this.weaponDataDictionary[this.currentWeaponId].NextLevelId].MpRecoverSpeed;

			// 执行动画
			this.AttackMoveText();
			// Set only after AttackMoveText has read both values, so the floating label and the
			// eased header use the same pair.
			this.isUpgradeWeapon = true;

			// 替换存储武器ID
			StrategyGameData.Instance.profile.WeaponId = this.weaponDataDictionary[this.currentWeaponId].NextLevelId;

			// 重新显示武器信息
			this.ShowWeaponInfo();

			// Destroy takes effect at the end of the frame, but obj is reassigned right away. The
			// coroutine started below therefore targets the new preview, which carries the new
			// weapon skin.
			Destroy(obj);
			GeneratePlayer();
			StartCoroutine(PlayerCosplayAnimation(0.0f));
		}

		/// <summary>
		/// Each label is parented under its stat text, starts 5 units up, rises 20 units over one
		/// second and then destroys itself. The difference is a float, so fractional magic gaps
		/// show decimals.
		/// </summary>
		private void AttackMoveText()
		{
			GameObject go = Resources.Load("View/HomeScene/PlayerInfoText") as GameObject;

			GameObject attackobj = GameObject.Instantiate(go);

			attackobj.transform.SetParent(this.attackText.transform);

			attackobj.transform.localScale = Vector3.one;

			attackobj.transform.localPosition = new Vector3(0, 5, 0);

			attackobj.GetComponent<Text>().text = "+" + (this.nextAttackValue - this.currentAttackValue);

			attackobj.transform.DOLocalMoveY(attackobj.transform.localPosition.y + 20, 1).OnComplete(() => { Destroy(attackobj); });

			GameObject mpobj = GameObject.Instantiate(go);

			mpobj.transform.SetParent(this.mpText.transform);

			mpobj.transform.localScale = Vector3.one;

			mpobj.transform.localPosition = new Vector3(0, 5, 0);

			mpobj.GetComponent<Text>().text = "+" + (this.nextMpValue - this.currentMpValue);

			mpobj.transform.DOLocalMoveY(mpobj.transform.localPosition.y + 20, 1).OnComplete(() => { Destroy(mpobj); });
		}

		/// <summary>
		/// Mirrors ShowWeaponInfo for equips. The differences are that icons are matched by sprite
		/// name, and payment rows are toggled through each button's parent.
		/// </summary>
		private void ShowEquipInfo()
		{
			this.currentEquipId = StrategyGameData.Instance.profile.EquipId;

			if (this.weaponDataDictionary[currentEquipId].NextLevelId == "-1")
			{
				this.fullLevelAfterEquipObj.SetActive(false);

				this.fullLevelBeforeEquipObj.transform.localPosition = new Vector3(279, this.fullLevelBeforeEquipObj.transform.localPosition.y,
					this.fullLevelBeforeEquipObj.transform.localPosition.z);

				int currentLevel = int.Parse(currentEquipId.Substring(this.currentEquipId.Length - 2)) + 1;

				this.currentEquipLevel.text = "等级." + currentLevel;

				// 装备图片
				string currentEquipSpriteName = this.weaponDataDictionary[this.currentEquipId].WeaponSpriteName;

				// The loop keeps the last sprite whose name matches. If none matches, the icon
				// keeps whatever sprite it had before.
				for (int i = 0; i < this.playerEquipSpriteArray.Length; i++)
				{
					if (currentEquipSpriteName == playerEquipSpriteArray[i].name)
					{
						this.currentEquipIcon.sprite = this.playerEquipSpriteArray[i];
					}
				}

				this.currentEquipIcon.SetNativeSize();

				this.currentEquipHp.text = this.weaponDataDictionary[currentEquipId].Blood + "";

				this.describeEquipText.text = LTLocalization.GetText(this.weaponDataDictionary[currentEquipId].DescribeId);

				// At the top level, the equip buttons are given the current row with true and are
				// not hidden one by one as the weapon buttons are.
				if (this.weaponDataDictionary[currentEquipId].goldNeed == -1)
				{
					this.goldEquipUpgradeBtn.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					this.goldEquipUpgradeBtn.transform.parent.gameObject.SetActive(true);

					this.goldEquipUpgradeBtn.Init(this.weaponDataDictionary[this.currentEquipId], this.UpgradeEquip, true);
				}

				if (this.weaponDataDictionary[this.currentEquipId].adsNeed == -1)
				{
					this.adsEquipUpgradeBtn.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					this.adsEquipUpgradeBtn.transform.parent.gameObject.SetActive(true);

					this.adsEquipUpgradeBtn.Init(this.weaponDataDictionary[this.currentEquipId], this.UpgradeEquip, true);
				}

				if (this.weaponDataDictionary[this.currentEquipId].diamondNeed == -1)
				{
					this.diamondEquipUpgradeBtn.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					this.diamondEquipUpgradeBtn.transform.parent.gameObject.SetActive(true);

					this.diamondEquipUpgradeBtn.Init(this.weaponDataDictionary[this.currentEquipId], this.UpgradeEquip, true);
				}
			}
			else
			{
				int currentLevel = int.Parse(currentEquipId.Substring(this.currentEquipId.Length - 2)) + 1;

				int nextLevel = int.Parse(this.weaponDataDictionary[currentEquipId].NextLevelId.Substring(this.weaponDataDictionary[this.currentEquipId]
				.NextLevelId.Length - 2)) + 1;

				this.currentEquipLevel.text = "等级." + currentLevel;

				this.nextEquipLevel.text = "等级." + nextLevel;

				this.describeEquipText.text = LTLocalization.GetText(this.weaponDataDictionary[currentEquipId].DescribeId);

				// 装备图片
				string currentEquipSpriteName = this.weaponDataDictionary[this.currentEquipId].WeaponSpriteName;

				for (int i = 0; i < this.playerEquipSpriteArray.Length; i++)
				{
					if (currentEquipSpriteName == playerEquipSpriteArray[i].name)
					{
						this.currentEquipIcon.sprite = this.playerEquipSpriteArray[i];
					}
				}

				this.currentEquipIcon.SetNativeSize();

				// 下一级装备图片
				string nextEquipSpriteName = this.weaponDataDictionary[this.weaponDataDictionary[this.currentEquipId].NextLevelId].WeaponSpriteName;

				// Below the top level, the next icon is matched by name in the same way, using the
				// next row's WeaponSpriteName.
				for (int i = 0; i < this.playerEquipSpriteArray.Length; i++)
				{
					if (nextEquipSpriteName == playerEquipSpriteArray[i].name)
					{
						this.nextEquipIcon.sprite = this.playerEquipSpriteArray[i];
					}
				}

				this.nextEquipIcon.SetNativeSize();

				this.currentEquipHp.text = this.weaponDataDictionary[currentEquipId].Blood + "";

				this.nextEquipHp.text = this.weaponDataDictionary[this.weaponDataDictionary[currentEquipId].NextLevelId].Blood + "";

				if (this.weaponDataDictionary[weaponDataDictionary[currentEquipId].NextLevelId].goldNeed == -1)
				{
					this.goldEquipUpgradeBtn.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					this.goldEquipUpgradeBtn.transform.parent.gameObject.SetActive(true);

					this.goldEquipUpgradeBtn.Init(this.weaponDataDictionary[this.weaponDataDictionary[this.currentEquipId].NextLevelId],
				this.UpgradeEquip);
				}

				if (this.weaponDataDictionary[weaponDataDictionary[currentEquipId].NextLevelId].adsNeed == -1)
				{
					this.adsEquipUpgradeBtn.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					this.adsEquipUpgradeBtn.transform.parent.gameObject.SetActive(true);

					this.adsEquipUpgradeBtn.Init(this.weaponDataDictionary[this.weaponDataDictionary[this.currentEquipId].NextLevelId], this.UpgradeEquip);
				}

				if (this.weaponDataDictionary[weaponDataDictionary[currentEquipId].NextLevelId].diamondNeed == -1)
				{
					this.diamondEquipUpgradeBtn.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					this.diamondEquipUpgradeBtn.transform.parent.gameObject.SetActive(true);

					this.diamondEquipUpgradeBtn.Init(this.weaponDataDictionary[this.weaponDataDictionary[this.currentEquipId].NextLevelId], this.UpgradeEquip);
				}
			}
		}

		/// <summary>
		/// Each equip upgrade also adds one to the Level of the character config entry keyed "998",
		/// in step with the profile's EquipId.
		/// </summary>
		private void UpgradeEquip()
		{
			StrategyGameData.Instance.characterDataConfig.characterDataDictionary["998"].Level += 1;

			// 值复制
			this.currentHpValue = this.weaponDataDictionary[this.currentEquipId].Blood;
			// Captured before EquipId changes, for the same reason as in UpgradeWeapon.
			this.nextHpValue = this.weaponDataDictionary[this.weaponDataDictionary[this.currentEquipId].NextLevelId].Blood;

			// 执行动画
			this.DefenceAndHpMoveText();
			this.isUpgradeEquip = true;

			// 替换存储装备ID
			StrategyGameData.Instance.profile.EquipId = this.weaponDataDictionary[this.currentEquipId].NextLevelId;

			// 重新显示装备信息
			this.ShowEquipInfo();

			// GeneratePlayer picks the skin from the weapon id, so after an equip upgrade the
			// rebuilt preview keeps the same skin and only replays the attack animation.
			Destroy(obj);
			GeneratePlayer();
			StartCoroutine(PlayerCosplayAnimation(0f));
		}

		/// <summary>
		/// Works the same way as AttackMoveText, for the hp header only.
		/// </summary>
		private void DefenceAndHpMoveText()
		{
			GameObject go = Resources.Load("View/HomeScene/PlayerInfoText") as GameObject;

			GameObject hpobj = GameObject.Instantiate(go);

			hpobj.transform.SetParent(this.hpText.transform);

			hpobj.transform.localScale = Vector3.one;

			hpobj.transform.localPosition = new Vector3(0, 5, 0);

			hpobj.GetComponent<Text>().text = "+" + (this.nextHpValue - this.currentHpValue);

			hpobj.transform.DOLocalMoveY(hpobj.transform.localPosition.y + 20, 1).OnComplete(() => { Destroy(hpobj); });
		}

		/// <summary>
		/// The skin name is set on the loaded prefab before Instantiate, so the clone starts with
		/// that skin on both the body and the bone-follow skeleton.
		/// </summary>
		private void GeneratePlayer()
		{
			string path = "Prefab/Character/Player";

			GameObject assetPlayer = Resources.Load(path) as GameObject;

			string spriteName = StrategyGameData.Instance.weaponConfig.weaponDataDictionary[currentWeaponId].WeaponSpriteName;

			assetPlayer.transform.Find("Skeleton/BoneFollow").GetComponent<SkeletonAnimation>().initialSkinName =
			spriteName;

			assetPlayer.transform.Find("Skeleton").GetComponent<SkeletonAnimation>().initialSkinName =
			spriteName;

			// 生成
			obj = GameObject.Instantiate(assetPlayer);

			// 父类
			obj.transform.SetParent(transform);

			// The scale and position are in this view's local space and place the preview on the
			// left of the screen.
			obj.transform.localScale = Vector3.one * 150;

			// 设置位置
			obj.transform.localPosition = new Vector3((-450), -120, obj.transform.localPosition.z);

			// 播放动作
			obj.transform.Find("Skeleton").GetComponent<SkeletonAnimation>().AnimationName = "IDLE0";

			// Orders 1 and 2 draw the weapon-following bone above the body and the body above UI
			// at order 0. OnPause lowers both to -1 and OnResume raises them again.
			obj.transform.Find("Skeleton").GetComponent<MeshRenderer>().sortingLayerName = "UI";

			obj.transform.Find("Skeleton").GetComponent<MeshRenderer>().sortingOrder = 1;

			obj.transform.Find("Skeleton/BoneFollow").GetComponent<MeshRenderer>().sortingLayerName = "UI";

			obj.transform.Find("Skeleton/BoneFollow").GetComponent<MeshRenderer>().sortingOrder = 2;

			// Strips the gameplay behaviours from the clone so the preview only shows the skeleton
			// and does not move, fight or think. Destroy is deferred, so these components are
			// removed at the end of this frame.
			Destroy(obj.GetComponent<Freezemovement>());

			Destroy(obj.GetComponent<DizzyMovement>());

			Destroy(obj.GetComponent<PlayerAI>());

			Destroy(obj.GetComponent<Attacks_Player>());

			Destroy(obj.GetComponent<IdleMovement_Common>());

			Destroy(obj.GetComponent<DamageMovement_Common>());

			Destroy(obj.GetComponent<PlayerSkillController>());

			Destroy(obj.GetComponent<DeathMovement_Common>());

			Destroy(obj.GetComponent<GroundMovement_Mx100>());

			Destroy(obj.GetComponent<Character>());
		}

		/// <summary>
		/// After waiting time seconds, both skeletons play ATTACK0 once. Then the coroutine waits
		/// for the length of the bone-follow animation and returns both skeletons to looping IDLE0.
		/// </summary>
		public IEnumerator PlayerCosplayAnimation(float time)
		{
			SkeletonAnimation spine;

			SkeletonAnimation spineSkeleton;

			spine = this.obj.transform.Find("Skeleton/BoneFollow").GetComponent<SkeletonAnimation>();

			spineSkeleton = this.obj.transform.Find("Skeleton").GetComponent<SkeletonAnimation>();

			yield return Yielders.GetWaitForSeconds(time);

			// 设置动作
			spine.loop = false;

			spine.AnimationName = "ATTACK0";

			spineSkeleton.loop = false;

			spineSkeleton.AnimationName = "ATTACK0";

			// Setting AnimationName has just put ATTACK0 on track 0. Its duration, taken from the
			// bone-follow skeleton alone, also decides when the body skeleton switches back.
			yield return Yielders.GetWaitForSeconds(spine.state.GetCurrent(0).animation.duration);

			spine.loop = true;

			spine.AnimationName = "IDLE0";

			spineSkeleton.loop = true;

			spineSkeleton.AnimationName = "IDLE0";
		}

		#endregion
	}
}
