/*
 * Runs one step of an in-game tutorial. On Start it caches its child mask, hand and dialog
 * objects, copies the step's settings from guideData, and finds a target object by its scene path.
 * It then lifts that target above a dimming mask so the player's click lands on it. For button
 * targets it raises a Canvas and hooks ClickToEnd onto the object's own Button or onto a child
 * Button. For other targets it lays a copy of transparentButton over them and raises their Canvas
 * or renderers. The original sorting, and which components were added, are kept in fields so
 * ClickToEnd can undo them, post the end events and destroy this object.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;

/// <summary>
/// 引导状态类
/// </summary>
public class GuideView : MonoBehaviour
{
    /// <summary>
    /// Spine skeleton under the dialog image, looked up in GetAllElements; RandomAnim and
    /// changeAnim change which animation it plays by name.
    /// </summary>
    private SkeletonAnimation converstationSkeketon;

    /// <summary>
    /// Prefab that DoGuide instantiates in place of the whole normal flow when the step ID is
    /// "11005".
    /// </summary>
    public GameObject elfGameObj;
    /// <summary>
    /// Set in Awake. OnDestroy clears it only while it still points here, so destroying an older
    /// guide does not wipe out a newer one.
    /// </summary>
    public static GuideView Instance;

    /// <summary>
    /// 覆盖主界面的透明按钮
    /// </summary>
    public GameObject transparentButton;
    /// <summary>
    /// 主camera
    /// </summary>
    public Camera mainCamera;
    /// <summary>
    /// UI容器
    /// </summary>
    public Transform uiRoot;

    /// <summary>
    /// 引导数据类
    /// </summary>
    public GuideData guideData;

    /// <summary>
    /// 需要的手指游戏物体
    /// </summary>
    public GameObject handGameObj;
    /// <summary>
    /// 需要的passthrough遮罩
    /// </summary>
    public GameObject personalMaskObj;
    /// <summary>
    /// 需要的对话框
    /// </summary>
    public GameObject converstationImageGameObj;
    /// <summary>
    /// 对话框文字
    /// </summary>
    public GameObject converstationTextGameObj;
    /// <summary>
    /// 对话框Root
    /// </summary>
    public GameObject ConverstationRootGameObj;
    /// <summary>
    /// 需要高亮显示的按钮
    /// </summary>
    public GameObject hightLightButtonGameObj;

    /// <summary>
    /// 下一引导ID
    /// </summary>
    public string NextID;
    /// <summary>
    /// 手指是否需要显示
    /// </summary>
    public bool haveAHand;
    /// <summary>
    /// 手指旋转角度
    /// </summary>
    public float handRotate;
    /// <summary>
    /// 手指水平偏移
    /// </summary>
    public float offsetHand_X;
    /// <summary>
    /// 手指垂直偏移
    /// </summary>
    public float offsetHand_Y;
    /// <summary>
    /// 对话框是否需要显示
    /// </summary>
    public bool haveAConverstation;
    /// <summary>
    /// 对话框水平偏移
    /// </summary>
    public float offsetConverstation_X;
    /// <summary>
    /// 对话框垂直偏移
    /// </summary>
    public float offsetConverstation_Y;
    /// <summary>
    /// 对话框旋转角度
    /// </summary>
    public float converstationRotate;
    /// <summary>
    /// 对话框文字ID
    /// </summary>
    public string converstationContext;
    /// <summary>
    /// 遮罩是否需要
    /// </summary>
    public bool haveMask;
    /// <summary>
    /// 遮罩是否透明
    /// </summary>
    public bool isOpaque;

    /// <summary>
    /// 触发的是不是按钮
    /// </summary>
    public bool touchButton;
    /// <summary>
    /// 按钮路径
    /// </summary>
    public string buttonPath;

    /// <summary>
    /// 原先按钮有无canvas
    /// </summary>
    public bool originalButtonHaveCanvas;
    /// <summary>
    /// 图片引导方式下 - 图片是否改变
    /// </summary>
    public bool imageHadBeenChanged;
    /// <summary>
    /// 按钮事件是子组件触发的 
    /// </summary>
    public bool childButtonHasMyListener;

    /// <summary>
    /// 被触发的区域名称
    /// </summary>
    public string areaName;

    /// <summary>
    /// 按钮或图片原来的父级canvas名称
    /// </summary>
    public string originalNameOfCanva;
    /// <summary>
    /// 按钮或图片原来的父级canvassort = - > 11
    /// </summary>
    public int originalSortOfCanva;

    /// <summary>
    /// 按钮或图片原来的父级Canvas是否复写
    /// </summary>
    public bool originalOverrideSort;
    /// <summary>
    /// 按钮是否originalButtonHasGraphicRaycast - > 12
    /// </summary>
    public bool originalButtonHasGraphicRaycast;


    /// <summary>
    /// 取得 遮罩 手指  对话框Root 对话框Image 对话框文字 的组件
    /// </summary>
    void GetAllElements()
    {
        // These paths are relative to this object and must exist in the prefab. If a child is
        // missing, Find returns null and the chained call throws, so Start stops before DoGuide
        // runs.
        personalMaskObj = transform.Find("Mask").gameObject;
        handGameObj = transform.Find("Hand").gameObject;
        ConverstationRootGameObj = transform.Find("Converstation").gameObject;
        converstationImageGameObj = transform.Find("Converstation/Image").gameObject;
        converstationSkeketon = transform.Find("Converstation/Image/Spine GameObject (player)").GetComponent<SkeletonAnimation>();
        converstationTextGameObj = transform.Find("Converstation/Text").gameObject;
    }

    /// <summary>
    /// 从引导类得到属性
    /// </summary>
    void GetProperties()
    {
        // Copies guideData into this component's fields. This must run before the Deal* methods,
        // which read only these copies.
        NextID = guideData.NextID;

        haveAHand = guideData.haveAHand;
        handRotate = guideData.handRotate;
        offsetHand_X = guideData.handOffset_X;
        offsetHand_Y = guideData.handOffset_Y;

        // Decides which lift method DoGuide calls, and ClickToEnd reads it again to pick the
        // matching restore, so the two always pair up.
        touchButton = guideData.touchButton;

        haveAConverstation = guideData.haveAConverstation;
        offsetConverstation_X = guideData.converstationOffset_X;
        offsetConverstation_Y = guideData.converstationOffset_Y;
        converstationRotate = guideData.converstationRotate;

        haveMask = guideData.haveAMask;
        isOpaque = guideData.isMaskOpaque;

        buttonPath = guideData.buttonPath;

        converstationContext = guideData.converstationContext;

        areaName = guideData.AreaName;
    }

    /// <summary>
    /// 设置遮罩关闭/打开/透明
    /// </summary>
    void DealWithMask()
    {
        // Both colours are black and differ only in alpha: 0.7 dims the screen when isOpaque is
        // true, and 0 makes the mask invisible while it stays active.
        Color black = new Color(0.0f, 0.0f, 0.0f, 0.7f);
        Color white = new Color(0.0f, 0.0f, 0.0f, 0.0f);

        // With haveMask false the mask is hidden whatever isOpaque holds.
        personalMaskObj.SetActive(haveMask);
        personalMaskObj.GetComponent<Image>().color = isOpaque ? black : white;
    }

    /// <summary>
    /// 设置对话框的朝向、位置和文字
    /// </summary>
    void DealWithConverStation()
    {
        Vector3 flippedAngles = new Vector3(0, 180, 0);
        Vector3 normalAngles = new Vector3(0, 0, 0);

        Transform rootTransform = ConverstationRootGameObj.GetComponent<Transform>();
        Transform imageTransform = converstationImageGameObj.GetComponent<Transform>();
        Transform buttonTransform = hightLightButtonGameObj.GetComponent<Transform>();

        // Only a strictly positive converstationRotate keeps the image unrotated. Zero or a
        // negative value turns it 180 degrees about Y and mirrors it; for example, 0 gives the
        // flipped form.
        imageTransform.eulerAngles = converstationRotate > 0 ? normalAngles : flippedAngles;

        // The root is first snapped to the target's world position, and then the offsets are added
        // in anchored UI units. Snapping after the offset would overwrite it. Example: anchored
        // (120, 40) after the snap plus offset (-50, 80) gives (70, 120).
        rootTransform.position = buttonTransform.position;

        Vector3 converstationPosition = rootTransform.GetComponent<RectTransform>().anchoredPosition;

        converstationPosition.x += offsetConverstation_X;
        converstationPosition.y += offsetConverstation_Y;

        rootTransform.GetComponent<RectTransform>().anchoredPosition = converstationPosition;

        // converstationContext must hold integer text. int.Parse throws on an empty or non-numeric
        // value, and the text is then never set.
        converstationTextGameObj.GetComponent<XJText>().textKey = int.Parse(converstationContext);

        converstationTextGameObj.GetComponent<XJText>().SetValue();
    }

    /// <summary>
    /// 设置手指的旋转和位置
    /// </summary>
    void DealWithHand()
    {
        Transform buttonTransform = hightLightButtonGameObj.GetComponent<Transform>();
        Transform handTransform = handGameObj.GetComponent<Transform>();

        // Only the Z angle is replaced by handRotate; X and Y keep their current values.
        handTransform.eulerAngles = new Vector3(handTransform.eulerAngles.x, handTransform.eulerAngles.y, handRotate);

        // The hand uses the same snap-then-offset order as the dialog root.
        handTransform.position = buttonTransform.position;

        Vector3 handPosition = handTransform.GetComponent<RectTransform>().anchoredPosition;

        handPosition.x += offsetHand_X;
        handPosition.y += offsetHand_Y;

        handTransform.GetComponent<RectTransform>().anchoredPosition = handPosition;
    }

    /// <summary>
    /// 设置按钮的状态
    /// </summary>
    /// <param name="LiftUpOrRemove">Lift = true Remove = false</param>
    void DealWithButton(bool LiftUpOrRemove)
    {
        // Lifting records what the target already had before changing it. The restore branch
        // relies on those fields, so a call with false is only meaningful after a call with true
        // on the same hightLightButtonGameObj.
        if (LiftUpOrRemove)
        {
            if (hightLightButtonGameObj.HasComponent<Canvas>())
            {
                originalButtonHaveCanvas = true;

                // The sorting layer and order are recorded in both branches below. When the
                // existing Canvas did not override sorting, originalOverrideSort stays false, so
                // restoring turns the override off again.
                originalOverrideSort = hightLightButtonGameObj.GetComponent<Canvas>().overrideSorting;

                //Yse - sort
                if (originalOverrideSort)
                {
                    originalNameOfCanva = hightLightButtonGameObj.GetComponent<Canvas>().sortingLayerName;
                    originalSortOfCanva = hightLightButtonGameObj.GetComponent<Canvas>().sortingOrder;
                }
                else
                {
                    hightLightButtonGameObj.GetComponent<Canvas>().overrideSorting = true;

                    originalNameOfCanva = hightLightButtonGameObj.GetComponent<Canvas>().sortingLayerName;
                    originalSortOfCanva = hightLightButtonGameObj.GetComponent<Canvas>().sortingOrder;
                }

                // Layer "UI" with order 100 puts the target above the mask. DealWithImage uses 101
                // for UI-layer targets.
                hightLightButtonGameObj.GetComponent<Canvas>().sortingLayerName = "UI";

                hightLightButtonGameObj.GetComponent<Canvas>().sortingOrder = 100;

                // A Button on the object itself gets the listener, and a GraphicRaycaster is added
                // if it has none, so its own Canvas can receive clicks. Otherwise the first Button
                // found by GetComponentInChildren gets the listener, so a target with no Button
                // anywhere makes that call throw.
                if (hightLightButtonGameObj.HasComponent<Button>())
                {
                    childButtonHasMyListener = false;

                    hightLightButtonGameObj.GetComponent<Button>().onClick.AddListener(ClickToEnd);

                    originalButtonHasGraphicRaycast = hightLightButtonGameObj.HasComponent<GraphicRaycaster>();

                    if (!originalButtonHasGraphicRaycast)
                    {
                        hightLightButtonGameObj.AddComponent<GraphicRaycaster>();
                    }
                }
                else
                {
                    childButtonHasMyListener = true;

                    hightLightButtonGameObj.transform.GetComponentInChildren<Button>().onClick.AddListener(ClickToEnd);
                }
            }
            else
            {
                // With no Canvas of its own, one is added here and destroyed again on restore.
                originalButtonHaveCanvas = false;

                //No Canvas

                hightLightButtonGameObj.AddComponent<Canvas>();

                if (hightLightButtonGameObj.HasComponent<Button>())
                {
                    childButtonHasMyListener = false;

                    // The raycaster added here is flagged as not original, so the restore branch
                    // destroys it.
                    hightLightButtonGameObj.AddComponent<GraphicRaycaster>();

                    hightLightButtonGameObj.GetComponent<Button>().onClick.AddListener(ClickToEnd);

                    originalButtonHasGraphicRaycast = false;
                }
                else
                {
                    // Nothing is added to the target in this branch, so the flag is set true to
                    // keep the restore branch from destroying a raycaster.
                    originalButtonHasGraphicRaycast = true;
                    childButtonHasMyListener = true;

                    // The child Button's own object must already carry a GraphicRaycaster.
                    // Otherwise the added Canvas is removed and the whole guide is destroyed
                    // without posting any event. The return leaves only this method, and DoGuide's
                    // later steps still run in this frame, since Destroy takes effect at the end
                    // of the frame.
                    if (!hightLightButtonGameObj.GetComponentInChildren<Button>().gameObject.HasComponent<GraphicRaycaster>())
                    {
                        Debug.LogError("改游戏物体.");
                        Destroy(hightLightButtonGameObj.GetComponent<Canvas>());
                        Destroy(gameObject);
                        return;
                    }

                    hightLightButtonGameObj.GetComponentInChildren<Button>().onClick.AddListener(ClickToEnd);
                }

                // A nested Canvas applies its own layer and order only while overrideSorting is
                // true.
                hightLightButtonGameObj.GetComponent<Canvas>().overrideSorting = true;

                hightLightButtonGameObj.GetComponent<Canvas>().sortingLayerName = "UI";

                hightLightButtonGameObj.GetComponent<Canvas>().sortingOrder = 100;
            }
        }
        else
        {

            // Writes back the three recorded Canvas values and then removes ClickToEnd from the
            // same Button it was added to, chosen by childButtonHasMyListener.
            if (originalButtonHaveCanvas)
            {
                // Reset MyRoot to origin
                hightLightButtonGameObj.GetComponent<Canvas>().sortingLayerName = originalNameOfCanva;

                hightLightButtonGameObj.GetComponent<Canvas>().sortingOrder = originalSortOfCanva;

                hightLightButtonGameObj.GetComponent<Canvas>().overrideSorting = originalOverrideSort;

                if (childButtonHasMyListener)
                {
                    hightLightButtonGameObj.GetComponentInChildren<Button>().onClick.RemoveListener(ClickToEnd);
                }
                else
                {
                    hightLightButtonGameObj.GetComponent<Button>().onClick.RemoveListener(ClickToEnd);

                    // The raycaster is removed only when the lift added it.
                    if (!originalButtonHasGraphicRaycast)
                    {
                        Destroy(hightLightButtonGameObj.GetComponent<GraphicRaycaster>());
                    }

                }
            }
            else
            {
                //Delete MyRoot

                if (childButtonHasMyListener)
                {
                    hightLightButtonGameObj.GetComponentInChildren<Button>().onClick.RemoveListener(ClickToEnd);
                }
                else
                {
                    hightLightButtonGameObj.GetComponent<Button>().onClick.RemoveListener(ClickToEnd);
                }

                if (!originalButtonHasGraphicRaycast)
                {
                    Destroy(hightLightButtonGameObj.GetComponent<GraphicRaycaster>());
                }

                Destroy(hightLightButtonGameObj.GetComponent<Canvas>());
            }
        }
    }

    /// <summary>
    /// Image引导方式
    /// </summary> 
    /// <param name="LiftUpOrRemove"></param>
    void DealWithImage(bool LiftUpOrRemove)
    {
        if (LiftUpOrRemove)
        {
            // Looks the target up again by buttonPath; DoGuide has already done this once.
            hightLightButtonGameObj = GameObject.Find(buttonPath);

            if (!hightLightButtonGameObj)
            {
                Debug.LogError("Can't find your button");
                return;
            }

            // The transparent copy sits under this object at the target's world position with unit
            // scale. Its click, not the target's, ends the step, so the target's own handlers are
            // not used.
            GameObject goButton = Instantiate(transparentButton);

            goButton.transform.SetParent(transform);

            goButton.transform.localScale = new Vector3(1, 1, 1);

            goButton.transform.position = hightLightButtonGameObj.transform.position;

            goButton.GetComponent<Button>().onClick.AddListener(ClickToEnd);

            // Layer 5 is Unity's built-in UI layer. Such targets get a Canvas or raycaster lift;
            // every other target is treated as a world object with renderers.
            if (hightLightButtonGameObj.layer == 5)
            {
                Canvas myCanvs = null;

                myCanvs = hightLightButtonGameObj.GetComponent<Canvas>();

                // A Canvas or raycaster the target already had is kept, with its sorting recorded
                // so that restoring writes it back; only what is added here is destroyed.
                originalButtonHaveCanvas = myCanvs;

                if (!myCanvs)
                {
                    myCanvs = hightLightButtonGameObj.AddComponent<Canvas>();
                }
                else
                {
                    originalOverrideSort = myCanvs.overrideSorting;
                    originalNameOfCanva = myCanvs.sortingLayerName;
                    originalSortOfCanva = myCanvs.sortingOrder;
                }

                originalButtonHasGraphicRaycast = hightLightButtonGameObj.HasComponent<GraphicRaycaster>();

                if (!originalButtonHasGraphicRaycast)
                {
                    hightLightButtonGameObj.AddComponent<GraphicRaycaster>();
                }
                // Order 101 is one above the order DealWithButton uses.
                myCanvs.overrideSorting = true;
                myCanvs.sortingLayerName = "UI";
                myCanvs.sortingOrder = 101;

                // False marks the UI case, so restoring writes back the recorded Canvas values
                // instead of fixed ones.
                imageHadBeenChanged = false;
            }
            else
            {
                // Expects children named "Canvas", "Skeleton" and "Tombstone". A missing one makes
                // Find return null and the chained call throw, which jumps to the catch. Any
                // changes made before the throw, such as the Canvas order, are kept.
                try
                {
                    Canvas myCanvas = hightLightButtonGameObj.transform.Find("Canvas").GetComponent<Canvas>();
                    myCanvas.sortingLayerName = "UI";
                    myCanvas.sortingOrder = 100;

                    hightLightButtonGameObj.transform.Find("Skeleton").GetComponent<MeshRenderer>().sortingLayerName = "UI";
                    hightLightButtonGameObj.transform.Find("Skeleton").GetComponent<MeshRenderer>().sortingOrder = 101;

                    hightLightButtonGameObj.transform.Find("Tombstone").GetComponent<MeshRenderer>().sortingLayerName = "UI";
                    hightLightButtonGameObj.transform.Find("Tombstone").GetComponent<MeshRenderer>().sortingOrder = 101;

                    imageHadBeenChanged = true;
                }
                catch
                {
                    // The fallback needs a SpriteRenderer on the target itself.
                    // GetComponentsInChildren also returns the target's own renderer, so all
                    // sprites in the hierarchy end up on "UI" with order 100.
                    hightLightButtonGameObj.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
                    hightLightButtonGameObj.GetComponent<SpriteRenderer>().sortingOrder = 100;

                    SpriteRenderer[] spriteRenderers = hightLightButtonGameObj.transform.GetComponentsInChildren<SpriteRenderer>();

                    foreach (var item in spriteRenderers)
                    {
                        item.sortingLayerName = "UI";
                        item.sortingOrder = 100;
                    }

                    imageHadBeenChanged = true;
                }
            }
        }
        else
        {
            // Restoring a non-UI target writes fixed layers and orders ("Character" or "BackGround")
            // instead of values saved before lifting.
            if (imageHadBeenChanged)
            {
                // Uses the same try/catch shape as the lift, so the catch is reached exactly when
                // the named children are missing.
                try
                {
                    hightLightButtonGameObj.transform.Find("Skeleton").GetComponent<MeshRenderer>().sortingLayerName = "Character";
                    hightLightButtonGameObj.transform.Find("Skeleton").GetComponent<MeshRenderer>().sortingOrder = 0;

                    hightLightButtonGameObj.transform.Find("Tombstone").GetComponent<MeshRenderer>().sortingLayerName = "Character";
                    hightLightButtonGameObj.transform.Find("Tombstone").GetComponent<MeshRenderer>().sortingOrder = 0;

                    Canvas myCanvas = hightLightButtonGameObj.transform.Find("Canvas").GetComponent<Canvas>();
                    myCanvas.sortingLayerName = "Character";
                    myCanvas.sortingOrder = -1;
                }
                catch
                {
                    hightLightButtonGameObj.GetComponent<SpriteRenderer>().sortingLayerName = "BackGround";
                    hightLightButtonGameObj.GetComponent<SpriteRenderer>().sortingOrder = 2;

                    SpriteRenderer[] spriteRenderers = hightLightButtonGameObj.transform.GetComponentsInChildren<SpriteRenderer>();

                    foreach (var item in spriteRenderers)
                    {
                        item.sortingLayerName = "BackGround";
                        item.sortingOrder = 1;
                    }
                }
            }
            else
            {
                // This is the UI-layer case: added components are destroyed and a pre-existing
                // Canvas gets its recorded values back.
                if (!originalButtonHasGraphicRaycast)
                {
                    Destroy(hightLightButtonGameObj.GetComponent<GraphicRaycaster>());
                }

                if (originalButtonHaveCanvas)
                {
                    hightLightButtonGameObj.GetComponent<Canvas>().sortingLayerName = originalNameOfCanva;
                    hightLightButtonGameObj.GetComponent<Canvas>().sortingOrder = originalSortOfCanva;
                    hightLightButtonGameObj.GetComponent<Canvas>().overrideSorting = originalOverrideSort;
                }
                else
                {
                    Destroy(hightLightButtonGameObj.GetComponent<Canvas>());
                }

                // Sets the target's Image to opaque white, so the target must have an Image
                // component.
                hightLightButtonGameObj.GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
            }
        }
    }

    /// <summary>
    /// Click按钮时刻 CallBack
    /// </summary>
    public void ClickToEnd()
    {
        // Non-button steps post GUIDE_EVENT_BLOCK with the step ID and areaName before undoing the
        // lift. Both paths then post GUIDE_EVENT_END with the full guideData.
        if (!touchButton)
        {
            Debug.Log("blockEvent");
            Singleton<XJEventManager>.Instance.PostNotification(XJEventType.GUIDE_EVENT_BLOCK, this, new GuideEvent(guideData.ID, areaName));

            DealWithImage(false);
        }
        else
        {
            DealWithButton(false);
        }

        Singleton<XJEventManager>.Instance.PostNotification(XJEventType.GUIDE_EVENT_END, this, new GuideEvent(guideData));

        Debug.Log("GuidePartEnd");

        // The short delay lets the events and the deferred Destroy calls in the restore methods
        // run before the guide object goes away.
        Destroy(this.gameObject, 0.05f);
    }

    /// <summary>
    /// 引导执行函数
    /// </summary>
    public void DoGuide()
    {
        // For this ID only, the elf prefab is placed at the centre of this object. Properties,
        // mask, target lookup, hand, dialog and the coroutine are all skipped, so those children
        // stay as the prefab left them.
        if (guideData.ID == "11005")
        {
            GameObject go = Instantiate(elfGameObj);

            go.transform.SetParent(transform);

            go.transform.localScale = new Vector3(1, 1, 1);

            go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
            return;
        }
        GetProperties();

        DealWithMask();

        // GameObject.Find matches only active objects; a path containing "/" is matched through
        // the hierarchy. If no target is found, the guide is destroyed without posting any event.
        hightLightButtonGameObj = GameObject.Find(buttonPath);
        if (!hightLightButtonGameObj)
        {
            Debug.LogError("ID " + guideData.ID + " Can't find your button  " + buttonPath);

            Destroy(this.gameObject);
            return;
        }

        if (touchButton)
        {

            Debug.Log(Instance);
            Debug.Log("DealWithButton");
            DealWithButton(true);
        }
        else
        {
            Debug.Log("DealWithImage");
            DealWithImage(true);
        }



        // The hand and the dialog are placed now and placed again by stillGet after a short delay.
        if (haveAHand)
        {
            handGameObj.SetActive(true);
            DealWithHand();
        }
        else
        {
            handGameObj.SetActive(false);
        }
        if (haveAConverstation)
        {
            ConverstationRootGameObj.SetActive(true);
            DealWithConverStation();
        }
        else
        {
            ConverstationRootGameObj.SetActive(false);
        }

        StartCoroutine(stillGet());
    }


    void Update()
    {
        // Pressing Space snaps the hand to the target's position without reapplying the offsets or
        // the rotation.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            handGameObj.transform.position = hightLightButtonGameObj.transform.position;
        }
    }

    void Start()
    {
        // Awake has already parented this object under the UI root. GetAllElements must fill the
        // child references before DoGuide reads them.
        GetAllElements();

        DoGuide();
    }

    /// <summary>
    /// 异步 帧间 Update 有时 帧间出现不一致性 
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    IEnumerator changeAnim(float time)
    {
        //先等待一会儿，在执行下一句话  
        yield return Yielders.GetWaitForSeconds(time);

        // Called after the intro clip chosen in RandomAnim has had time to play, and switches to
        // the follow-up animation.
        converstationSkeketon.AnimationName = "player2";
    }

    void Awake()
    {
        // Needs objects tagged "UIRoot" and "MainCamera" in the scene; FindGameObjectWithTag
        // returns null for a missing tag and the next access throws.
        Instance = this;

        uiRoot = GameObject.FindGameObjectWithTag("UIRoot").transform;

        // worldPositionStays is false, so the local transform is kept relative to the UI root, and
        // the position is then zeroed.
        transform.SetParent(uiRoot, false);

        transform.localPosition = new Vector3(0, 0, 0);

        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }

        StopCoroutine("stillGet");
    }

    /// <summary>
    /// Next(1, 4) returns 1, 2 or 3, so one of the three cases is always chosen. Each case starts
    /// an intro animation and schedules the switch to "player2" after that clip's length in
    /// seconds.
    /// </summary>
    void RandomAnim()
    {
        System.Random random = new System.Random();

        int RanNumber = random.Next(1, 4);

        switch (RanNumber)
        {
            case 1:
                {
                    converstationSkeketon.AnimationName = "player";
                    StartCoroutine(changeAnim(1.667f));
                }
                break;
            case 2:
                {
                    converstationSkeketon.AnimationName = "player3";
                    StartCoroutine(changeAnim(1.667f));
                }
                break;
            case 3:
                {
                    converstationSkeketon.AnimationName = "player4";
                    StartCoroutine(changeAnim(1.5f));
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Waits Time.deltaTime seconds and then until the target exists. It then repeats the hand and
    /// dialog placement of DealWithHand and DealWithConverStation. The placement runs whatever
    /// haveAHand and haveAConverstation hold, but the text is only set when a dialog is shown.
    /// </summary>
    IEnumerator stillGet()
    {
        yield return new WaitForSeconds(Time.deltaTime);

        while (!hightLightButtonGameObj)
        {
            yield return null;
        }

        handGameObj.transform.position = hightLightButtonGameObj.transform.position;

        Transform handTransform = handGameObj.GetComponent<Transform>();

        // The Z angle becomes handRotate again, keeping X and Y, just as in DealWithHand.
        handTransform.eulerAngles = new Vector3(handTransform.eulerAngles.x, handTransform.eulerAngles.y, handRotate);

        Vector3 handGameobjectPosition = handTransform.GetComponent<RectTransform>().anchoredPosition;

        handGameobjectPosition.x += offsetHand_X;
        handGameobjectPosition.y += offsetHand_Y;

        handTransform.GetComponent<RectTransform>().anchoredPosition = handGameobjectPosition;

        //======================================================


        Vector3 flippedAngles = new Vector3(0, 180, 0);
        Vector3 normalAngles = new Vector3(0, 0, 0);

        Transform rootTransform = ConverstationRootGameObj.GetComponent<Transform>();
        Transform imageTransform = converstationImageGameObj.GetComponent<Transform>();
        Transform buttonTransform = hightLightButtonGameObj.GetComponent<Transform>();

        // The same rule as DealWithConverStation: a value of zero or below flips the image 180
        // degrees about Y.
        imageTransform.eulerAngles = converstationRotate > 0 ? normalAngles : flippedAngles;

        rootTransform.position = buttonTransform.position;

        Vector3 converstationGameobjectPosition = rootTransform.GetComponent<RectTransform>().anchoredPosition;

        converstationGameobjectPosition.x += offsetConverstation_X;
        converstationGameobjectPosition.y += offsetConverstation_Y;

        rootTransform.GetComponent<RectTransform>().anchoredPosition = converstationGameobjectPosition;

        //===================================
        if (haveAConverstation)
        {
            // Same parse as in DealWithConverStation; non-numeric text throws here and ends the
            // coroutine.
            converstationTextGameObj.GetComponent<XJText>().textKey = int.Parse(converstationContext);

            converstationTextGameObj.GetComponent<XJText>().SetValue();
        }

        StopCoroutine("stillGet");
    }

}
