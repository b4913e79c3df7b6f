/*
 * Runs the home-screen main menu: it wires its buttons to push UI contexts, shows the equipped
 * tower sprite, and hides or shows entries from PlayerPrefs flags and a timer. InitOnce must run
 * before any click or lifecycle callback, since Init looks up every child button, image and red
 * point that the other methods use. OnEnter and OnResume re-check the first-purchase flag and the
 * ad-reward timer, and OnPause blocks raycasts. Two bus events, hooked while the component is
 * enabled, hide the sign-in button or show the character red point. ZjzBuDanSuccess turns purchase
 * result codes into diamonds and gold on the shared profile.
 */
using System;
using System.Collections.Generic;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class HomeSceneMainMenuView : BaseView
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so other code sees null once this menu is gone.
	/// </summary>
	public static HomeSceneMainMenuView Instance;
	private List<CharacterData> characterDataList;
	private SpriteRenderer imgBgDefenseShow;
	private Button settingBtn;
	private Button diamond1Btn;
	private Button signinBtn;
	private Button playBtn;
	private Button acitivityBtn;
	private Button firstPurchaseBtn;
	private Button fightCharacterSelectBtn;
	private string currentWeaponId;
	private string currentEquipId;
	/// <summary>
	/// Weapon and equip ids as read in Init; OnResume compares the live profile against these to
	/// decide what to redraw.
	/// </summary>
	private string originalWeaponId;
	private string originalEquipId;
	/// <summary>
	/// Holds the display figure that GeneratePlayer instantiates; OnResume destroys it when the
	/// weapon id has changed.
	/// </summary>
	private GameObject obj;
	private GameObject redPointObj;

	private Button adsRewardBtn;
	/// <summary>
	/// World position of the first-purchase button, recorded in Init before anything is hidden, so
	/// the ad-reward group can take its place once first purchase is over.
	/// </summary>
	private Vector3 firstPursePosition;

	GameObject diamond1Img;
	GameObject playImg;
	GameObject acitivityImg;
	GameObject fightCharacterSelectImg;
	GameObject settingImg;
	GameObject signinImg;
	GameObject firstBuyImg;
	GameObject adsRewardImg;
	[HideInInspector]
	public bool isStopRaycast;
	/// <summary>
	/// Refers to the same SpriteRenderer as imgBgDefenseShow; Init assigns both.
	/// </summary>
	private SpriteRenderer Tower;
	Sprite[] playerEquipSpriteArray;
	List<RechargeData> shopData;
	public Button moregameBtn;

	/// <summary>
	/// Listeners are added here and removed in OnDisable, so the two handlers fire only while this
	/// component is enabled.
	/// </summary>
	void OnEnable()
	{
		XJEventManager.Instance.AddListener(XJEventType.DAILYGIFT_END, OnDaliyGiftEnd);
		XJEventManager.Instance.AddListener(XJEventType.UNLOCK_REDPOINT, OnUnlockCharacterDisplayRedPoint);
	}

	void OnDisable()
	{
		XJEventManager.Instance.RemoveListener(XJEventType.DAILYGIFT_END, OnDaliyGiftEnd);
		XJEventManager.Instance.RemoveListener(XJEventType.UNLOCK_REDPOINT, OnUnlockCharacterDisplayRedPoint);
	}

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	public override void InitOnce()
	{
		Init();
		Register();
	}

	void Init()
	{
		if (StrategyGameData.Instance.isEndCloseSound)
		{
			StrategyGameData.Instance.isEndCloseSound = false;
		}
		// GetInt returns 0 for a missing key, so a first launch would switch sound off here; the
		// HasKey check below turns it back on. Saved 1 gives on, any other saved value gives off,
		// and no saved value gives on.
		if(PlayerPrefs.GetInt("hasSound")==1 )
		{
			AudioManager.Instance.SoundStatus = true;
		}else{
			AudioManager.Instance.SoundStatus = false;
		}
		if (!PlayerPrefs.HasKey("hasSound"))
		{
			AudioManager.Instance.SoundStatus = true;
		}


		// transform.Find returns null for a missing path, so a renamed child makes GetComponent
		// throw and stops Init before Register runs.
		adsRewardBtn = transform.Find("adsReward/Button").GetComponent<Button>();
		settingBtn = transform.Find("btn_setting").GetComponent<Button>();

		diamond1Btn = transform.Find("shop").GetComponent<Button>();

		signinBtn = transform.Find("signin").GetComponent<Button>();

		playBtn = transform.Find("play").GetComponent<Button>();

		firstPurchaseBtn = transform.Find("FirstBuy").GetComponent<Button>();
		acitivityBtn = transform.Find("activity").GetComponent<Button>();
		fightCharacterSelectBtn = transform.Find("embattle").GetComponent<Button>();
		firstPursePosition = firstPurchaseBtn.transform.position;

		diamond1Img = transform.Find("shop/Image").gameObject;
		playImg = transform.Find("play/Image").gameObject;
		acitivityImg = transform.Find("activity/Image").gameObject;
		fightCharacterSelectImg = transform.Find("embattle/Image").gameObject;
		redPointObj = transform.Find("embattle/redpoint").gameObject;
		settingImg = transform.Find("btn_setting/Image").gameObject;
		signinImg = transform.Find("signin/Image").gameObject;
		firstBuyImg = transform.Find("FirstBuy/Image").gameObject;
		adsRewardImg = transform.Find("adsReward/Image").gameObject;

		currentWeaponId = StrategyGameData.Instance.profile.WeaponId;
		currentEquipId = StrategyGameData.Instance.profile.EquipId;
		originalWeaponId = currentWeaponId;
		originalEquipId = currentEquipId;

		// Depends on an object with this exact clone name already being in the scene, with a
		// ground/ta child that carries a SpriteRenderer.
		GameObject bg = GameObject.Find("bg(Clone)");
		imgBgDefenseShow = bg.transform.Find("ground/ta").GetComponent<SpriteRenderer>();
		Tower = imgBgDefenseShow;
		UpdateDefenseShow(StrategyGameData.Instance.weaponConfig.weaponDataDictionary[currentWeaponId].WeaponSpriteName);
		playerEquipSpriteArray = WiardGameData.Instance.UISpriteArray.playerEquipSprites;

		// A saved flag of 1 means daily gifts are finished; OnDaliyGiftEnd hides the same button
		// when that happens during the session.
		if (PlayerPrefs.HasKey("dailygiftend") && PlayerPrefs.GetInt("dailygiftend") == 1)
		{
			signinBtn.gameObject.SetActive(false);
		}

		if (PlayerPrefs.HasKey(KeyCenter.FIRST_PURCHASE_IS_OVER))
		{
			firstPurchaseBtn.gameObject.SetActive(false);
			adsRewardBtn.transform.parent.gameObject.transform.position = firstPursePosition;
		}
		Debug.Log ("====> HomeSceneMainMenuView.Init");

		// A failure of this native call is caught and logged, so Init still goes on to the next
		// call.
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.ralvelio.addwatchvideo.AddMoreGame");
			jc.CallStatic("GetUserInfoAdd");
		}catch{
			Debug.Log ("====> btnBackGetMoreGameAdd==catch");

		}
		AndroidJavaClass jc2=new AndroidJavaClass( "edu.Ka");
		// Passes a fixed multi-line text and five numbers to a static method on an Android Java
		// class.
		jc2.CallStatic ("showAge","本游戏主要功能如下：\n1、开始游戏功能\n选择后即可快速开始游戏。\n2、商店功能\n点击后可进行皮肤的购买。\n3、退出功能\n点击后即可退出该游戏。\n4、音乐关闭功能\n点击后可关闭游戏背景音乐",16,15,150,50,100);
	}

	/// <summary>
	/// Scans playerEquipSprites in order and uses the first sprite whose name equals the argument;
	/// with no match the shown sprite stays as it was.
	/// </summary>
	public void UpdateDefenseShow(string DefenseLV)
	{
		for (int i = 0; i < WiardGameData.Instance.UISpriteArray.playerEquipSprites.Length; i++)
		{
			if (DefenseLV == WiardGameData.Instance.UISpriteArray.playerEquipSprites[i].name)
			{
				imgBgDefenseShow.sprite = WiardGameData.Instance.UISpriteArray.playerEquipSprites[i];
				break;
			}
		}
	}

	/// <summary>
	/// Must run after Init, because every button it hooks is assigned there.
	/// </summary>
	void Register()
	{
		settingBtn.onClick.AddListener(OnClickSetting);
		diamond1Btn.onClick.AddListener(OnClickDiamond);
		signinBtn.onClick.AddListener(OnClickSignin);
		playBtn.onClick.AddListener(OnClickPlay);
		acitivityBtn.onClick.AddListener(OnClickGold);
		firstPurchaseBtn.onClick.AddListener(OnClickFirstPurchase);
		fightCharacterSelectBtn.onClick.AddListener(OnClickFightCharacterSelect);
		adsRewardBtn.onClick.AddListener(OnClickAdsReward);
	}

	void OnClickSetting()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		ContextManager.Instance.Push(new SettingContext());
	}

	void OnClickDiamond()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		ContextManager.Instance.Push(new BuyCoinContext());
	}

	void OnClickGold()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		ContextManager.Instance.Push(new AcitivityContext());
	}

	void OnClickSignin()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		ContextManager.Instance.Push(new SignContext());
	}

	/// <summary>
	/// Makes two native calls, with only the second wrapped in try, then a third, and only after
	/// those plays the click sound and pushes ChooseContext.
	/// </summary>
	void OnClickPlay ()
	{
		Debug.Log ("====> HomeSceneMainMenuView.OnClickPlay=="+name);
		AndroidJavaClass jc = new AndroidJavaClass("edu.Ka"); 
		jc.CallStatic ("closeAge");
		try{
			AndroidJavaClass jc1 = new AndroidJavaClass("com.ralvelio.addwatchvideo.AddMoreGame");
			jc1.CallStatic ("GetUserInfoRemove");
		}catch{
			Debug.Log ("====> btnBackGetUserInfoAdd==catch");

		}
		AndroidJavaClass jc2=new AndroidJavaClass( "edu.Ka");
		jc2.CallStatic ("showKds","native",10);
		AudioManager.Instance.PlayTone("UI_Click");
		ContextManager.Instance.Push (new ChooseContext());
	}

	void OnClickFirstPurchase()
	{
		Debug.Log ("====>HomeSceneMainMenuView.OnClickFirstPurchas");
		AudioManager.Instance.PlayTone("UI_Click");
		ContextManager.Instance.Push(new FirstPurchaseContext());
	}

	void OnClickFightCharacterSelect()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		ContextManager.Instance.Push(new FightCharacterSelectContext());
	}

	void OnClickAdsReward()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		ContextManager.Instance.Push(new AdsRewardContext());
	}

	public override void OnEnter(BaseContext context)
	{
		base.OnEnter(context);
		isStopRaycast = false;

		// The static entry mode decides which context opens on top of the menu at once;
		// HomeView_Map opens the same context as ChooseModeView, and any other mode opens nothing.
		switch (HomeSceneManager.enterHomeSceneMode)
		{
			case EnterHomeSceneMode.ChooseModeView:
				ContextManager.Instance.Push(new ChooseContext());
				break;
			case EnterHomeSceneMode.HomeView_Character:
				ContextManager.Instance.Push(new TheBasicInformationContext());
				break;
			case EnterHomeSceneMode.HomeView_Map:
				ContextManager.Instance.Push(new ChooseContext());
				break;
		}
		AdsReward();
	}

	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);
	}

	public override void OnPause(BaseContext context)
	{
		base.OnPause(context);
		isStopRaycast = true;

		// Hiding the red point on pause means a UNLOCK_REDPOINT marker lasts only until the menu
		// is next covered.
		if (redPointObj.activeSelf)
		{
			redPointObj.SetActive(false);
		}
	}

	public override void OnResume(BaseContext context)
	{
		base.OnResume(context);
		isStopRaycast = false;

		currentWeaponId = StrategyGameData.Instance.profile.WeaponId;
		currentEquipId = StrategyGameData.Instance.profile.EquipId;

		if (originalWeaponId != currentWeaponId)
		{
			Destroy(obj);
		}

		if (originalEquipId != currentEquipId)
		{
			// The equip id is looked up in weaponDataDictionary, so it must be a key there, and
			// its last character must be a digit or int.Parse throws.
			int equipIdLastDigit = int.Parse(currentEquipId.Substring(currentEquipId.Length - 1));
			string SpriteName = StrategyGameData.Instance.weaponConfig.weaponDataDictionary[currentEquipId].WeaponSpriteName;
			// There is no break, so if several sprites share the name, the last one in the array
			// is shown.
			for (int j = 0; j < playerEquipSpriteArray.Length; j++)
			{
				if (SpriteName == playerEquipSpriteArray[j].name)
				{
					Tower.sprite = playerEquipSpriteArray[j];
				}
			}

		}

		// Checked again on resume because a purchase made in a pushed context can set this key
		// while the menu is paused.
		if (PlayerPrefs.HasKey(KeyCenter.FIRST_PURCHASE_IS_OVER))
		{
			firstPurchaseBtn.gameObject.SetActive(false);
			adsRewardBtn.transform.parent.gameObject.transform.position = firstPursePosition;
		}
		AdsReward();
	}

	void AdsReward()
	{
		// Shows the ad-reward group once at least the configured number of seconds has passed
		// since the stored stamp. With stamp 1000, stored 400 and config 116 set to 600, the
		// difference is 600, which is at least 600, so it shows. With no stored stamp, its
		// visibility is left as it is.
		int stamp =  TimeManager.Instance.TimeStamp;
		// Requires global config entry "116"; a missing key throws KeyNotFoundException here,
		// outside the try.
		int timeData = (int)StrategyGameData.Instance.globalDataConfig.globalDataDictionary["116"].value;
		try{
			if(PlayerPrefs.HasKey("stampKey")){
				if(stamp-PlayerPrefs.GetInt("stampKey")>= timeData){
					adsRewardBtn.transform.parent.gameObject.SetActive(true);
				}else{
					adsRewardBtn.transform.parent.gameObject.SetActive(false);
				}
			}
		}catch{
			if(PlayerPrefs.HasKey("stampKey")){
				if(stamp-PlayerPrefs.GetInt("stampKey")>= timeData){
					adsRewardBtn.transform.parent.gameObject.SetActive(true);
				}else{
					adsRewardBtn.transform.parent.gameObject.SetActive(false);
				}
			}
		}
		
	}
	public void OnDaliyGiftEnd(object sender, EventArgs args)
	{
		signinBtn.gameObject.SetActive(false);
	}

	public void OnUnlockCharacterDisplayRedPoint(object sender, EventArgs args)
	{
		redPointObj.SetActive(true);
	}

	void Update()
	{
		// The flag skips exactly one frame of Escape handling and is then cleared, so an Escape
		// used to leave loading does not also open the quit dialog.
		if (HomeSceneManager.isLodingClickEsc)
		{
			HomeSceneManager.isLodingClickEsc = false;
			return;
		}

		if (GuideView.Instance != null)
		{
			return;
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			AudioManager.Instance.PlayTone("UI_Click");

			// Checking QuitGameView.Instance stops repeated Escape presses from stacking several
			// quit contexts.
			if (QuitGameView.Instance == null)
			{
				ContextManager.Instance.Push(new QuitGameContext());
			}
		}
	}

	private void GeneratePlayer()
	{
		// The skin names are set on the loaded prefab before Instantiate, so the copy starts out
		// with the skin of the current weapon.
		GameObject originalObj = Resources.Load("Prefab/Character/Player") as GameObject;
		string SpriteName = StrategyGameData.Instance.weaponConfig.weaponDataDictionary[currentWeaponId].WeaponSpriteName;
		originalObj.transform.Find("Skeleton/BoneFollow").GetComponent<SkeletonAnimation>().initialSkinName = SpriteName;
		originalObj.transform.Find("Skeleton").GetComponent<SkeletonAnimation>().initialSkinName = SpriteName;

		obj = Instantiate(originalObj);
		obj.transform.position = new Vector3(2.8f, 1.0f, 0.0f);
		obj.transform.localScale = Vector3.one * 1.2f;

		obj.transform.Find("Skeleton").GetComponent<SkeletonAnimation>().AnimationName = "IDLE0";
		obj.transform.Find("Skeleton").GetComponent<MeshRenderer>().sortingLayerName = "Background";
		obj.transform.Find("Skeleton").GetComponent<MeshRenderer>().sortingOrder = 1;
		obj.transform.Find("Skeleton/BoneFollow").GetComponent<MeshRenderer>().sortingLayerName = "Background";
		obj.transform.Find("Skeleton/BoneFollow").GetComponent<MeshRenderer>().sortingOrder = 1;
		obj.transform.Find("Skeleton/Shadow").gameObject.SetActive(false);

		// Stripping the movement, AI, attack, skill, death and character components, plus the hit
		// collider, leaves a figure that only plays its idle animation.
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
		Destroy(obj.transform.Find("Collider").GetComponent<BoxCollider2D>());

		// Adds a selection item typed as the player, so the figure can be used like an entry in
		// the character select.
		CharacterSelectItem csi = obj.AddComponent<CharacterSelectItem>();
		csi.Init(SelectItemType.Player, 0, 0, string.Empty, false);
		obj.GetComponent<Character>();
	}

	public void ZjzBuDanSuccess(string re)
	{
		// PlayerPrefs "isfirstpurchase" defaults to "false" when it was never saved.
		string isfirstpurchase = PlayerPrefs.GetString("isfirstpurchase", "false");
		// A "600" result while the first-purchase flag is "true" grants the bundle stored under
		// "9999" in diamonds and gold, marks first purchase as over, and sets NoAds.
		if (re.Equals("600") && isfirstpurchase.Equals("true"))
		{
			Debug.Log ("====> HomeSceneMainMenuView.ZjzBuDanSuccess=="+re);
			StrategyGameData.Instance.profile.Diamond += StrategyGameData.Instance.firstPurchaseDataConfig.FirstPurchaseDataDictionary["9999"].diamond;
			StrategyGameData.Instance.profile.Gold += StrategyGameData.Instance.firstPurchaseDataConfig.FirstPurchaseDataDictionary["9999"].gold;
			PlayerPrefs.SetString (KeyCenter.FIRST_PURCHASE_IS_OVER, "1");
			PlayerPrefs.SetInt ("NoAds", 1);
			return;
		}

		// && binds tighter than ||, so this matches any "600" not caught above, or "1" when the
		// flag is "false"; both grant the first recharge entry and set NoAds.
		if (re.Equals("600") || (re.Equals("1")) && isfirstpurchase.Equals("false"))
		{
			shopData = StrategyGameData.Instance.rechargeDataConfig.rechargeDataList;
			StrategyGameData.Instance.profile.Diamond += shopData[0].diamondCount;
			PlayerPrefs.SetInt ("NoAds", 1);
			return;
		}

		// shopData is loaded lazily; the codes below map "1200", "2400", "4800", "9600" and
		// "19200" to list indices 1 to 5, so the list needs at least six entries. Any other code
		// changes nothing.
		if (shopData == null)
		{
			shopData = StrategyGameData.Instance.rechargeDataConfig.rechargeDataList;
		}

		if (re.Equals("1200"))
		{
			StrategyGameData.Instance.profile.Diamond += shopData[1].diamondCount;
			return;
		}

		if (re.Equals("2400"))
		{
			StrategyGameData.Instance.profile.Diamond += shopData[2].diamondCount;
			return;
		}

		if (re.Equals("4800"))
		{
			StrategyGameData.Instance.profile.Diamond += shopData[3].diamondCount;
			return;
		}

		if (re.Equals("9600"))
		{
			StrategyGameData.Instance.profile.Diamond += shopData[4].diamondCount;
			return;
		}

		if (re.Equals("19200"))
		{
			StrategyGameData.Instance.profile.Diamond += shopData[5].diamondCount;
			return;
		}
	}
	public void AddButton(){
		GameObject gt = transform.Find("btn_setting").gameObject;
		// Clones the settings button 20 units higher with the same rotation and keeps the clone's
		// Button in moregameBtn, which stays unchanged if the clone is missing.
		GameObject f = Instantiate(gt,new Vector3(gt.transform.position.x,gt.transform.position.y+20,gt.transform.position.z),gt.transform.rotation);
		if(f){
			moregameBtn = f.GetComponent<Button>();
		}
	}
}
