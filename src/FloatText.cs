/*
 * A lazily created singleton front for floating text. Each Add takes a FloatTextItem from the pool
 * at FloatTextItem.prefabPath and forwards its arguments. The item then animates itself and goes
 * back to the pool, so nothing here tracks it afterwards.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using ZendaRa;


public class FloatText
{

    private static FloatText Instance;

    private FloatText()
    {
    }

    public static FloatText getInstance()
    {
        // Created on first call; the constructor is private, so getInstance is the only way to get
        // the instance.
        if (Instance == null)
        {
            Instance = new FloatText();
        }
        return Instance;
    }

    /// <summary>
    /// 给指定位置添加漂浮字
    /// </summary>
    public void Add(string text, Vector3 position, FloatDirection floatDirection = FloatDirection.RIGHT)
    {
        GameObject go = ResourceManager.Instance.GetObjectFromPool(FloatTextItem.prefabPath, true);
        // The pooled object must carry a FloatTextItem, or GetComponent returns null and the next
        // call fails.
        FloatTextItem floatText = go.GetComponent<FloatTextItem>();
        floatText.Add(text, position, floatDirection);
    }

    public void Add(string text, Transform parent, Vector3 localPosition)
    {
        GameObject go = ResourceManager.Instance.GetObjectFromPool(FloatTextItem.prefabPath, true);
        FloatTextItem floatText = go.GetComponent<FloatTextItem>();
        // Places the text relative to a parent, in local coordinates; this path always floats
        // right.
        floatText.Add(text, parent, localPosition);
    }

    /// <summary>
    /// 给指定位置添加自定义漂浮字
    /// </summary>
    /// <param name="text"></param>
    /// <param name="parent"></param>
    /// <param name="localPosition"></param>
    /// <param name="color"></param>
    /// <param name="time"></param>
    /// <param name="scaleFactor"></param>
    public void Add(string text, Transform parent, Vector3 localPosition, Color color, float time = 2f, float scaleFactor = 1f)
    {
        GameObject go = ResourceManager.Instance.GetObjectFromPool(FloatTextItem.prefabPath, true);
        FloatTextItem floatText = go.GetComponent<FloatTextItem>();
        // The custom colour, time and scale apply to this one popup only.
        floatText.Add(text, parent, localPosition, color, time, scaleFactor);
    }

}
