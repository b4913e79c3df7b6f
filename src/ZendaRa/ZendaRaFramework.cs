/*
 * Boots the game framework as a persistent component. On Start a coroutine loads each asset in
 * gameDataToLoad in order and calls its Init. It can also fetch a server timestamp under a
 * 20-second limit, falling back to local time when the server reports an invalid value. It then
 * adds the manager components. Results go out through loadEvent as NETWORK_TIMEOUT, SERVER_ERROR
 * or SUCCESS, and the two failure paths stop before any manager is added. On SUCCESS,
 * LoadEventSuccess runs InitGlobalValue, which reads the rate-us and notification flags from
 * PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace ZendaRa
{
    public class ZendaRaFramework : MonoBehaviour
    {
	    /// <summary>
	    /// In seconds, compared with the sum of Time.deltaTime over the frames spent waiting.
	    /// </summary>
	    private const int NETWORK_TIMEOUT = 20;
        public static ZendaRaFramework Instance;
        [HideInInspector]
        public float progress;
        [Tooltip("使用服务器时间，发布的时候选中")]
        public bool useServerTime;

        WWW wwwTime;
        public string[] gameDataToLoad;

        private bool allowRateusPopup;
        /// <summary>
        /// PlayerPrefs key shared by the AllowRateusPopup setter and InitGlobalValue.
        /// </summary>
        public static string KEY_ALLOW_RATE_US = "allow_rate_us";
        private bool notificationSwitch;

        /// <summary>
        /// 加载成功就初始化全局数值
        /// 加载失败则重试或者显示提示
        /// </summary>
        public Action<LoadEvenetType> loadEvent;
        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
            // 设置全局帧率
            Application.targetFrameRate = 45;
        }

        //矛盾：如果调用Create方法了，但是加载Instance后又销毁新的Instance，此时Instance是个已经被销毁的对象，但是判断不为空又返回了原来的对象。
        public static ZendaRaFramework Create(string path)
        {
            if (Instance != null)
            {
                // Destroy takes effect at the end of the frame, while Instance is cleared at once.
                Destroy(Instance.gameObject);
                Instance = null;
            }
            GameObject bundle = Resources.Load<GameObject>(path);
            // Instantiating an active prefab runs the new component's Awake, which assigns
            // Instance to it; GetComponent returns null if the prefab lacks this component.
            GameObject obj = Instantiate(bundle);
            DontDestroyOnLoad(obj);
            return obj.GetComponent<ZendaRaFramework>();
        }

        //对于是否允许弹出评价框的变量
        public bool AllowRateusPopup
        {
            get
            {
                return allowRateusPopup;
            }
            set
            {
                // The setter stores the choice in PlayerPrefs as well as the field, while
                // InitGlobalValue only sets the field.
                if (value)
                {
                    PlayerPrefs.SetInt(KEY_ALLOW_RATE_US , 1);
                }
                else
                {
                    PlayerPrefs.SetInt(KEY_ALLOW_RATE_US , 0);
                }
                allowRateusPopup = value;
            }
        }

        void Start()
        {
            StartCoroutine(DoInitFramework());

            // The float cast avoids integer division: 1920x1080 gives 1.777… rather than 1.
            Utility.DeviceAspect = Screen.width / (float)Screen.height;
            // DoInitFramework runs synchronously inside StartCoroutine up to its first yield. This
            // subscription is therefore in place for every loadEvent call made after that yield,
            // including SUCCESS, which comes after a WaitForEndOfFrame.
            loadEvent += LoadEventSuccess;
        }

        private void LoadEventSuccess(LoadEvenetType type)
        {
            if(type == LoadEvenetType.SUCCESS)
            {
                // This goes through the static Instance rather than this object; the two differ
                // only after Create has replaced it.
                Instance.InitGlobalValue();
                
            }
            else if(type == LoadEvenetType.NETWORK_TIMEOUT)
            {

            }
        }

        /// <summary>
        /// 游戏再次启动时初始化部分数值
        /// </summary>
        public void InitGlobalValue()
        {
            // A missing key counts as allowed, so a first launch stores 1.
            if (!PlayerPrefs.HasKey(KEY_ALLOW_RATE_US))
            {
                PlayerPrefs.SetInt(KEY_ALLOW_RATE_US, 1);
            }

            int allowRate = PlayerPrefs.GetInt(KEY_ALLOW_RATE_US);
            if (allowRate == 0)
            {
                allowRateusPopup = false;
            }
            else
            {
                // When allowed, the popup is enabled only once the DailyGift timer reports 4 or
                // more continued periods; with 3 the field keeps its current value, false by
                // default.
                ClaimTimerObject obj = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);
                //连续登陆4天进行评价
                if (obj.ContinuePeriods >= 4)
                {
                    allowRateusPopup = true;
                }
            }
            InitNotificationStatus();
        }

        public bool NotificationSwitch
        {
            set
            {
                notificationSwitch = value;
                if (notificationSwitch)
                {
                    PlayerPrefs.SetInt("notification", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("notification",0);
                }
            }
            get
            {
                return notificationSwitch;
            }
        }
        void InitNotificationStatus()
        {
            if(!PlayerPrefs.HasKey("notification"))
            {
                PlayerPrefs.SetInt("notification", 1);
                notificationSwitch = true;
            }
            else
            {
                // Any non-zero stored value counts as on.
                notificationSwitch =  (PlayerPrefs.GetInt("notification") == 0 ? false : true);
            }
        }

        IEnumerator GetLoadProgress()
        {
            while (!wwwTime.isDone)
            {
                // This mirrors the request's progress into the public field once per frame until
                // the request is done.
                progress = wwwTime.progress;
                yield return null;
            }
        }
        /// <summary>
        /// 判断www时间服务器是否下载完成返回是否
        /// </summary>
        public bool WWWTimeIsDown()
        {
            // Returns false both when no request exists, as when server time is off or not yet
            // requested, and while one is still in flight.
            if (wwwTime != null && wwwTime.isDone)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 加载配置
        /// </summary>
        IEnumerator DoInitFramework()
        {
            //加载配置，游戏核心各种类型的数据
            foreach (string assetPath in gameDataToLoad)
            {
                // Each path must name an XJScriptableObject resource. A missing asset or another
                // type makes the cast null, the Init call throws, and the coroutine ends without
                // raising loadEvent.
                ResourceRequest request = Resources.LoadAsync( assetPath );
                yield return request;
                ( request.asset as XJScriptableObject ).Init( );
            }

            // 释放无用内存资源
            Resources.UnloadUnusedAssets( );

            //加载管理类
            TimeManager timeManager = gameObject.AddComponent<TimeManager>();
            if (useServerTime)
            {
                //等待加载成功或者20秒超时
                float timeOut = 0;
                bool isTimeOut = false;
                wwwTime = Singleton<WebServerConnecter>.Instance.GetTimeStamp();
                StartCoroutine(GetLoadProgress());
                while (!wwwTime.isDone)
                {
                    // timeOut grows by one frame's deltaTime per pass; at 60 fps that is about
                    // 1200 frames before it exceeds 20.
                    if(timeOut > NETWORK_TIMEOUT)
                    {
                        isTimeOut = true;
                        break;
                    }
                    timeOut += Time.deltaTime;
                    yield return null;
                }
                // 超时
                if (isTimeOut)
                {
                    wwwTime.Dispose();
                    loadEvent(LoadEvenetType.NETWORK_TIMEOUT);
                    //这里返回了，就不走success逻辑了
                    yield break;
                }
                else if (string.IsNullOrEmpty(wwwTime.error) == false 
                    || string.IsNullOrEmpty(wwwTime.text))
                {
                    wwwTime.Dispose();
                    loadEvent(LoadEvenetType.SERVER_ERROR);
                    //这里返回了，就不走success逻辑了
                    yield break;
                }
                else
                {//加载成功后装载时间戳

                    WebDataModel.TimestampModel timestampModel = JsonUtility.FromJson<WebDataModel.TimestampModel>(wwwTime.text);
                    // When status is false the timestamp falls back to local time, the same as
                    // with server time off.
                    if (timestampModel.status)
                    { timeManager.TimeStamp = timestampModel.time; }
                    else
                    { // 返回的是无效值，那就采用本地时间 
                        // This counts the seconds since TimeManager.TimeZeroPoint. Convert.ToInt32
                        // rounds the double to the nearest integer and throws OverflowException if
                        // the result is outside the int range.
                        timeManager.TimeStamp = Convert.ToInt32((DateTime.Now - TimeManager.TimeZeroPoint).TotalSeconds);
                    }
                }
            }
            else
            {
                timeManager.TimeStamp = Convert.ToInt32((DateTime.Now - TimeManager.TimeZeroPoint).TotalSeconds);
            }   
            // These are added only after TimeStamp is set; both failure branches leave with yield
            // break first.
            gameObject.AddComponent<AudioManager>();
            gameObject.AddComponent<ParticleManager>();
            gameObject.AddComponent<ClaimTimerHelper>();
            gameObject.AddComponent<SMSceneManager>();
            gameObject.AddComponent<AdsManager>();
            gameObject.AddComponent<LoginManager>();
            gameObject.AddComponent<GuideManager>();
            yield return new WaitForEndOfFrame();
            if(loadEvent!=null)
            {
                loadEvent(LoadEvenetType.SUCCESS);
                Debug.Log("SUCCESS");
            }
        }
    }
}
