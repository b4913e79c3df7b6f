/*
 * Spawns pooled "BloodText" labels under targetPoint, styled with a font, colour and animator
 * controller from the lists, and recycles each after lifeCycle seconds. The overloads store style
 * choices in fields that persist, so an index or colour set by one Add carries over to later Adds
 * that don't pass it. With singleton true, labels already shown are returned first.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;

public class HUDText : MonoBehaviour
{
    public Transform targetPoint; //目标点
    public List<RuntimeAnimatorController> controllers; //动画控制器列表
    public List<Font> fonts; //字体列表
    public int fontSize = 14; //字体大小
    private int fontIndex; //字体列表的索引
    private GameObject hudText; //生成的文本物体
    private Color color = Color.white; //字体颜色

    private int controllerIndex = 0;

    private Text txt; //文本组件

    private bool singleton;

    private float lifeCycle;

    /// <summary>
    /// 在对应的点创建文本
    /// </summary>
    public void Add(string text, int fontIndex, int controllerIndex, float lifeCycle = 3f, bool singleton = false)
    {
        this.controllerIndex = controllerIndex;
        this.fontIndex = fontIndex;
        this.lifeCycle = lifeCycle;
        this.singleton = singleton;
        Add(text, lifeCycle, singleton);
    }

    /// <summary>
    /// 在对应的点创建不同颜色的文本
    /// </summary>
    public void Add(string text, Color color, float lifeCycle = 3f, bool singleton = false)
    {
        this.color = color;
        this.lifeCycle = lifeCycle;
        this.singleton = singleton;
        Add(text, lifeCycle, singleton);
    }

    public void Add(string text, int fontIndex, float lifeCycle = 3f, bool singleton = false)
    {
        this.fontIndex = fontIndex;
        this.lifeCycle = lifeCycle;
        this.singleton = singleton;
        Add(text, lifeCycle, singleton);
    }

    public void Add(string text, float lifeCycle = 3f, bool singleton = false)
    {
        if (singleton) //singleton为真
        {
            DestroyAll();
        }
        Animator animator = null; //动画控制器
        hudText = ResourceManager.Instance.GetObjectFromPool("BloodText", true, 20, typeof(PoolObject), true);
        //如果没有Text组件，添加字体
        if (!hudText.transform.HasComponent<Text>())
        {
            txt = hudText.AddComponent<Text>(); //添加Text组件
            // fontIndex and controllerIndex must be inside fonts and controllers, or the list
            // indexer throws.
            txt.font = fonts[fontIndex];
            txt.fontSize = fontSize;
            txt.color = color;
            animator = hudText.AddComponent<Animator>(); //添加animator组件
            animator.runtimeAnimatorController = controllers[controllerIndex];
        }
        else
        {
            txt = hudText.GetComponent<Text>();
            txt.font = fonts[fontIndex];
            txt.fontSize = fontSize;
            txt.color = color;
            animator = hudText.GetComponent<Animator>();
            animator.runtimeAnimatorController = controllers[controllerIndex];
        }
        //将没有组件的游戏物体加入文本
        txt.text = text;
        hudText.name = "HUDText_" + text;
        hudText.transform.SetParent(targetPoint);
        hudText.transform.localPosition = Vector3.zero;
        hudText.transform.localRotation = Quaternion.identity;

        var rectTransform = txt.GetComponent<RectTransform>();
        // Zero anchors and offsets stretch the label to fill targetPoint's rect.
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMin = Vector2.zero;
        rectTransform.offsetMax = Vector2.zero;

        txt.alignment = TextAnchor.MiddleCenter;

        // The label goes back to the pool after lifeCycle unless DestroyAll returned it first.
        StartCoroutine(Recycle(lifeCycle, hudText));
    }

    IEnumerator Recycle(float lifeCycle, GameObject text)
    {
        yield return Yielders.GetWaitForSeconds(lifeCycle);
        ResourceManager.Instance.ReturnObjectToPool(text);
    }

    /// <summary>
    /// Returns the active labels under targetPoint and stops their pending recycles.
    /// </summary>
    public void DestroyAll()
    {
        // Stopping every pending Recycle keeps them from later returning objects this loop already
        // returned. Inactive children are skipped.
        StopAllCoroutines();
        for (int i = 0; i < targetPoint.childCount; i++)
        {
            if (targetPoint.GetChild(i).gameObject.activeSelf)
                ResourceManager.Instance.ReturnObjectToPool(targetPoint.GetChild(i).gameObject);
        }
    }
}
