/*
 * Sets up the home scene. Awake publishes the static Instance, clears the resource pool and makes
 * a guarded Java call. Start runs Init, which spawns the background and character-scroll prefabs,
 * initialises the context and UI managers, clears the pool again and pushes the main menu context
 * a frame later. Enabling plays the home music unless it is already current, disabling stops the
 * music, and OnDestroy clears Instance.
 */
using ZendaRa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZendaRa.Admanager;
using ZendaRa.StrategyGameKit;
using Admanager;

namespace ZendaRa
{
   public class HomeSceneManager : MonoBehaviour
    {
        public static HomeSceneManager Instance;
        public static EnterHomeSceneMode enterHomeSceneMode;

        public static bool isLodingClickEsc = false;

        void Awake()

        {
            Debug.Log("====> HomeSceneManager.Awake=="+name);
            Instance = this;
            ResourceManager.Instance.ClearPool();
            
            // Any exception from the Java interop is discarded, so Awake still completes when the
            // call fails.
            try {
            	AndroidJavaObject ka = new AndroidJavaClass("edu.Ka");
                ka.CallStatic("showKds", "banner",2);

            } catch {

            }
        }

        void LoadEventSuccess(LoadEvenetType obj)
        {
            // Only the data-load success event re-runs Init; every other event is ignored.
            if (obj == LoadEvenetType.STRATEGYGAMEDATA_LOAD_SUCCESS)
            {
                Init();
            }
            else
            {
                return;
            }
        }
        void OnDestroy()
        {
            // Clearing the static reference keeps callers from reaching a destroyed manager.
            Instance = null;
        }
       

        void Start()
        {
            Init();          
        }

        public void Init()
        {
            GenerateBackGround();
            AddCharacterSelectObject();

            Singleton<ContextManager>.Instance.Init();
            Singleton<UIManager>.Instance.Init();

            ResourceManager.Instance.ClearPool();
            StartCoroutine(PushHomeScene());			

        }
		
		IEnumerator PushHomeScene(){
		    // Waiting one frame defers the push until the rest of this frame's startup has run.
		    yield return null;
		    Singleton<ContextManager>.Instance.Push(new HomeSceneMainMenuContext());
		}

        void OnEnable()
        {
            // The check keeps the track from restarting when the object is re-enabled while it is
            // already playing.
            if (AudioManager.Instance.GetCurrentMusic() != "homebg") {
                AudioManager.Instance.PlayMusic("homebg");
            }
        }
        void OnDisable()
        {
            AudioManager.Instance.StopMusic();
        }


        void AddCharacterSelectObject()
        {
            GameObject obj = Instantiate(Resources.Load("Prefab/HomeScene/PlayerScroll")) as GameObject;
            obj.transform.localPosition = new Vector3(0, -0.15f, 0);
            obj.transform.localScale = Vector3.one;
        }

        void GenerateBackGround()
        {
            GameObject obj = Instantiate(Resources.Load("Prefab/HomeScene/bg")) as GameObject;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = Vector3.one;
            // The canvas is switched to camera space on the main camera and the Background sorting
            // layer, so it renders through that camera on that layer.
            obj.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            obj.GetComponent<Canvas>().worldCamera = Camera.main;
            obj.GetComponent<Canvas>().sortingLayerName = "Background";
        }
        public void ZjzInitStart(string re)
        {

            Debug.Log("====> HomeSceneManager.ZjzInitStart==="+re);

        }
    }
}
