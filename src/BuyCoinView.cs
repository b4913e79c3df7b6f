/*
 * Shows a six-item diamond shop and credits purchases to the player's profile. InitOnce finds each
 * box's count Text and Button, labels the counts from the first six recharge entries, and wires
 * the buttons. The first button grants a free reward up to three times a day, either at once or
 * after a video requested through edu.Ka. The other buttons start a paid purchase through
 * edu.vivo.Comm. Both routes hand over this GameObject's name and the method name Success, and
 * Success maps the returned id to a recharge entry, adds its diamonds and pops the view; the daily
 * limit lives in the PlayerPrefs keys freetimes and zjzgettime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using ZendaRa.StrategyGameKit;
using Spine;
using Spine.Unity;
public class BuyCoinView : BaseView
{
	/// <summary>
	/// Recharge entries from the game config. Indexes 0 to 5 back boxes 1 to 6, so the list needs
	/// at least six entries or InitOnce and Success throw ArgumentOutOfRangeException.
	/// </summary>
	private List<RechargeData> shopData;
	private Button close;
	private Text goldCount1;
	private Text goldCount2;
	private Text goldCount3;
	private Text goldCount4;
	private Text goldCount5;
	private Text goldCount6;
	private Button Goods1;
	private Button Goods2;
	private Button Goods3;
	private Button Goods4;
	private Button Goods5;
	private Button Goods6;
	/// <summary>
	/// When true, InitOnce stores a price of 1 for every box instead of the normal price table.
	/// </summary>
	public bool test;
	/// <summary>
	/// Prices filled by InitOnce; boxes 2 to 6 pass theirs as the second argument of payWithSuc.
	/// </summary>
	public int pricegood1;
	public int pricegood2;
	public int pricegood3;
	public int pricegood4;
	public int pricegood5;
	public int pricegood6;
	private void OnEnable()
	{
		// Builds today's key as year:month:day without zero padding, the same format Success
		// stores. When it differs from the last free claim, freetimes is cleared so the
		// three-claim limit restarts. The check runs only when the view is enabled, so a view left
		// open across midnight keeps the old count.
		int year = DateTime.Today.Year;
		int month = DateTime.Today.Month;
		int day = DateTime.Today.Day;
		string today = year + ":" + month + ":" + day;
		string lastGetTime = PlayerPrefs.GetString("zjzgettime", string.Empty);
		if (today != lastGetTime)
		{
			PlayerPrefs.SetInt("freetimes", 0);
		}
	}
	private void OnDisable()
	{
	}
	public override void OnEnter(BaseContext context)
	{
		base.OnEnter(context);
		this.gameObject.SetActive(true);
	}
	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);
		// Destroys the GameObject instead of hiding it, so the listeners added in InitOnce go with
		// it.
		UnityEngine.Object.Destroy(this.gameObject);
	}
	public override void OnPause(BaseContext context)
	{
		base.OnPause(context);
	}
	public override void OnResume(BaseContext context)
	{
		base.OnResume(context);
	}
	public override void InitOnce()
	{
		base.InitOnce();
		this.shopData = StrategyGameData.Instance.rechargeDataConfig.rechargeDataList;
		this.goldCount1 = base.transform.Find("box1/Text").GetComponent<Text>();
		this.Goods1 = base.transform.Find("box1/Button").GetComponent<Button>();
		this.test = false;
		// test has just been set false, so the else branch runs and stores the doubling prices,
		// 600 through 19200.
		if (this.test)
		{
			this.pricegood1 = 1;
			this.pricegood2 = 1;
			this.pricegood3 = 1;
			this.pricegood4 = 1;
			this.pricegood5 = 1;
			this.pricegood6 = 1;
		}
		else
		{
			this.pricegood1 = 600;
			this.pricegood2 = 1200;
			this.pricegood3 = 2400;
			this.pricegood4 = 4800;
			this.pricegood5 = 9600;
			this.pricegood6 = 19200;
		}
        Goods1.onClick.AddListener(delegate
        {
            AudioManager.Instance.PlayTone("UI_Click");
            // Calls b() on com.garrara.scjsdld1.vivo.a. A result of 0 or 3 grants the diamonds at
            // once; any other result requests a video first. Both routes require freetimes below
            // 3: counts 0, 1 and 2 pass. After the third credited claim Success has raised the
            // count to 3, and the toast is shown instead.
            if (new AndroidJavaClass("com.garrara.scjsdld1.vivo.a").CallStatic<int>("b", new object[0]) == 0 || new AndroidJavaClass("com.garrara.scjsdld1.vivo.a").CallStatic<int>("b", new object[0]) == 3)
            {
                if (PlayerPrefs.GetInt("freetimes", 0) < 3)
                {
                    this.Success("30钻石");
                    return;
                }
                new AndroidJavaClass("edu.Ka").CallStatic("toast", new object[]
                {
                
                    "今天机会已用完，请明天再来"
                
                });
                return;
            }
            else
            {
                if (PlayerPrefs.GetInt("freetimes", 0) < 3)
                {
                    
                    // Passes the object name, the callback method name and the reward label as one
                    // comma-separated string; the label matches the first branch of Success.
                    new AndroidJavaClass("edu.Ka").CallStatic("showKds", new object[]
                    {
                        "video",
                        12, this.name + ",Success,30钻石"
                    });
                    return;
                }

                new AndroidJavaClass("edu.Ka").CallStatic("toast", new object[]
                {
                    "今天机会已用完，请明天再来"
                });
                return;
            }
        });
		this.goldCount2 = base.transform.Find("box1 (1)/Text").GetComponent<Text>();
		this.Goods2 = base.transform.Find("box1 (1)/Button").GetComponent<Button>();
		this.Goods2.onClick.AddListener(delegate
		{
			AudioManager.Instance.PlayTone("UI_Click");
			// Sends the label twice, the price from pricegood2, this object's name and the method
			// name Success. Boxes 3 to 6 follow the same pattern with their own label and price.
			new AndroidJavaClass("edu.vivo.Comm").CallStatic("payWithSuc", new object[]
			{
				"165钻石",
				this.pricegood2,
				"165钻石",
				this.name,
				"Success"
			});
		});
		this.goldCount3 = base.transform.Find("box1 (2)/Text").GetComponent<Text>();
		this.Goods3 = base.transform.Find("box1 (2)/Button").GetComponent<Button>();
		this.Goods3.onClick.AddListener(delegate
		{
			AudioManager.Instance.PlayTone("UI_Click");
			new AndroidJavaClass("edu.vivo.Comm").CallStatic("payWithSuc", new object[]
			{
				"345钻石",
				this.pricegood3,
				"345钻石",
				this.name,
				"Success"
			});
		});
		// Box 4 is the child "box1 (5)", box 5 is "box1 (4)" and box 6 is "box1 (3)", so the scene
		// names do not follow the box order.
		this.goldCount4 = base.transform.Find("box1 (5)/Text").GetComponent<Text>();
		this.Goods4 = base.transform.Find("box1 (5)/Button").GetComponent<Button>();
		this.Goods4.onClick.AddListener(delegate
		{
			AudioManager.Instance.PlayTone("UI_Click");
			new AndroidJavaClass("edu.vivo.Comm").CallStatic("payWithSuc", new object[]
			{
				"750钻石",
				this.pricegood4,
				"750钻石",
				this.name,
				"Success"
			});
		});
		this.goldCount5 = base.transform.Find("box1 (4)/Text").GetComponent<Text>();
		this.Goods5 = base.transform.Find("box1 (4)/Button").GetComponent<Button>();
		this.Goods5.onClick.AddListener(delegate
		{
			AudioManager.Instance.PlayTone("UI_Click");
			new AndroidJavaClass("edu.vivo.Comm").CallStatic("payWithSuc", new object[]
			{
				"1650钻石",
				this.pricegood5,
				"1650钻石",
				this.name,
				"Success"
			});
		});
		this.goldCount6 = base.transform.Find("box1 (3)/Text").GetComponent<Text>();
		this.Goods6 = base.transform.Find("box1 (3)/Button").GetComponent<Button>();
		this.Goods6.onClick.AddListener(delegate
		{
			AudioManager.Instance.PlayTone("UI_Click");
			new AndroidJavaClass("edu.vivo.Comm").CallStatic("payWithSuc", new object[]
			{
				"3450钻石",
				this.pricegood6,
				"3450钻石",
				this.name,
				"Success"
			});
		});
		// The shown counts come from shopData, the same entries Success credits, not from the
		// labels sent with the payment calls.
		this.goldCount1.text = "x" + this.shopData[0].diamondCount;
		this.goldCount2.text = "x" + this.shopData[1].diamondCount;
		this.goldCount3.text = "x" + this.shopData[2].diamondCount;
		this.goldCount4.text = "x" + this.shopData[3].diamondCount;
		this.goldCount5.text = "x" + this.shopData[4].diamondCount;
		this.goldCount6.text = "x" + this.shopData[5].diamondCount;
		this.close = base.transform.Find("Button_close").GetComponent<Button>();
        this.close.onClick.AddListener(delegate
        {
            AudioManager.Instance.PlayTone("UI_Click");
            Singleton<ContextManager>.Instance.Pop();
        });
	}
	public void Success(string id)
	{
		Debug.Log("====>BuyCoinView.Success==" + id);
		// A "payfail" id credits nothing and calls showKds with "native" and 11. It returns before
		// Pop, so the shop stays open.
		if (id.Equals("payfail"))
		{
			new AndroidJavaClass("edu.Ka").CallStatic("showKds", new object[]
			{
				"native",
				11
			});
			return;
		}

		// The list is fetched again here, so the credit uses the config's current list.
		this.shopData = StrategyGameData.Instance.rechargeDataConfig.rechargeDataList;
        // Each branch accepts either the label or the price as a string. For example, "1200" or
        // "165钻石" both add shopData[1].diamondCount. The first branch also accepts "1".
        if (id == "30钻石" || id == "600" || id == "1")
        {
            StrategyGameData.Instance.profile.Diamond += this.shopData[0].diamondCount;
            // Crediting the free item also sets NoAds to 1, stamps today's key in zjzgettime and
            // raises freetimes by one. This is the only place where that count grows.
            PlayerPrefs.SetInt("NoAds", 1);
            int year = DateTime.Today.Year;
			int month = DateTime.Today.Month;
			int day = DateTime.Today.Day;
			string value = year + ":" + month + ":" + day;
			PlayerPrefs.SetString("zjzgettime", value);
			int num = PlayerPrefs.GetInt("freetimes", 0);
			num++;
			PlayerPrefs.SetInt("freetimes", num);
            
        }
        else if (id == "165钻石" || id == "1200")
        {
            StrategyGameData.Instance.profile.Diamond += this.shopData[1].diamondCount;
        }
        else if (id == "345钻石" || id == "2400")
        {
            StrategyGameData.Instance.profile.Diamond += this.shopData[2].diamondCount;
        }
        else if (id == "750钻石" || id == "4800")
        {
            StrategyGameData.Instance.profile.Diamond += this.shopData[3].diamondCount;
        }
        else if (id == "1650钻石" || id == "9600")
        {
            StrategyGameData.Instance.profile.Diamond += this.shopData[4].diamondCount;
        }
        else if (id == "3450钻石" || id == "19200")
        {
            StrategyGameData.Instance.profile.Diamond += this.shopData[5].diamondCount;
        }
        // Runs for every id except "payfail", including one that matched no branch, which closes
        // the shop without crediting anything.
        Singleton<ContextManager>.Instance.Pop();

    }
	private void OnClickGoods1()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		// Same flow as the first button's listener, except that only a b() result of 0 grants
		// without a video.
		if (new AndroidJavaClass("com.garrara.scjsdld1.vivo.a").CallStatic<int>("b", new object[0]) == 0)
		{
			if (PlayerPrefs.GetInt("freetimes", 0) < 3)
			{
				this.Success("30钻石");
				return;
			}
			new AndroidJavaClass("edu.Ka").CallStatic("toast", new object[]
			{
				"今天机会已用完，请明天再来"
			});
			return;
		}
		else
		{
			if (PlayerPrefs.GetInt("freetimes", 0) < 3)
			{
				
				new AndroidJavaClass("edu.Ka").CallStatic("showKds", new object[]
				{
					"video",
					12,
					this.name + ",Success,30钻石"
				});
				return;
			}
			new AndroidJavaClass("edu.Ka").CallStatic("toast", new object[]
			{
				"今天机会已用完，请明天再来"
			});
			return;
		}
	}
	private void OnClickGoods2()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		new AndroidJavaClass("edu.vivo.Comm").CallStatic("payWithSuc", new object[]
		{
			"165钻石",
			this.pricegood2,
			"165钻石",
			this.name,
			"Success"
		});
	}
	private void OnClickGoods3()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		new AndroidJavaClass("edu.vivo.Comm").CallStatic("payWithSuc", new object[]
		{
			"345钻石",
			this.pricegood3,
			"345钻石",
			this.name,
			"Success"
		});
	}
	private void OnClickGoods4()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		new AndroidJavaClass("edu.vivo.Comm").CallStatic("payWithSuc", new object[]
		{
			"750钻石",
			this.pricegood4,
			"750钻石",
			this.name,
			"Success"
		});
	}
	private void OnClickGoods5()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		new AndroidJavaClass("edu.vivo.Comm").CallStatic("payWithSuc", new object[]
		{
			"1650钻石",
			this.pricegood5,
			"1650钻石",
			this.name,
			"Success"
		});
	}
	private void OnClickGoods6()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		new AndroidJavaClass("edu.vivo.Comm").CallStatic("payWithSuc", new object[]
		{
			"3450钻石",
			this.pricegood6,
			"3450钻石",
			this.name,
			"Success"
		});
	}
}
