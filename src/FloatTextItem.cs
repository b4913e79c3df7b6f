/*
 * A pooled floating label that jumps sideways, rises, fades and returns itself to the pool, all in
 * one coroutine lasting about time seconds. The world-space Add parents it under the top view's
 * panel beneath the object tagged UIRoot, and converts positions through the main camera's screen
 * space. The local Add parents it under a given transform and works in local units. time, color
 * and scaleFactor are read by both Adds and reset to their defaults when the animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using ZendaRa;

public class FloatTextItem : PoolObject
{
    Text text;
    Vector3 position;
    Vector3 initPosition;
    FloatDirection floatDirection;
    /// <summary>
    /// 一次表演时间
    /// </summary>
    public float time = 2f;
    /// <summary>
    /// 默认灰色
    /// </summary>
    public Color color = Color.gray;
    /// <summary>
    /// 默认缩小倍数
    /// </summary>
    float scaleFactor = 1f;

    /// <summary>
    /// 预制体路径
    /// </summary>
    public static string prefabPath = "Prefab/Gadget/FloatText";

    private void Awake()
    {
        // The Text is cached once. The Add methods' text parameter shadows this field, hence
        // this.text there.
        text = GetComponent<Text>();
    }

    public void Add(string text, Vector3 position, FloatDirection floatDirection)
    {
       
        // The name returned by PeekStackTopView is used as a child name under UIRoot; both the
        // tagged object and that child must exist.
        Transform panel = GameObject.FindWithTag("UIRoot").transform.Find(Singleton<ContextManager>.Instance.PeekStackTopView());
        transform.SetParent(panel);
        transform.position = position;
        // The start point is stored in screen pixels, so the later offsets are pixels: 60 to the
        // side and 20 up for the jump.
        initPosition = Camera.main.WorldToScreenPoint(position);
        transform.localScale = Vector3.one * scaleFactor;
        this.floatDirection = floatDirection;

        this.text.text = text;
        this.text.color = color;

        StartCoroutine(PlayAnimation(false));
    }

    /// <summary>
    /// 获取一个自定义漂浮字
    /// </summary>
    /// <param name="text"></param>
    /// <param name="parent"></param>
    /// <param name="localPosition"></param>
    /// <param name="color"></param>
    /// <param name="time"></param>
    /// <param name="scaleFactor"></param>
    public void Add(string text, Transform parent, Vector3 localPosition, Color color, float time, float scaleFactor)
    {
        // These stay on the item for this popup only; PlayAnimation puts the defaults back before
        // it returns to the pool.
        this.time = time;
        this.color = color;
        this.scaleFactor = scaleFactor;

        // Sends the custom values through the plain local Add, which reads the fields just set.
        Add(text, parent, localPosition);
    }

    public void Add(string text, Transform parent, Vector3 localPosition)
    {
        transform.SetParent(parent);
        transform.localPosition = localPosition;
        // Here initPosition is in local units, so the same 60 and 20 offsets are local units.
        initPosition = localPosition;
        floatDirection = FloatDirection.RIGHT;
        transform.localScale = Vector3.one * scaleFactor;

        this.text.text = text;
        this.text.color = color;

        StartCoroutine(PlayAnimation(true));
    }

    IEnumerator PlayAnimation(bool local)
    {
        if (local)
        {
            // The local Add jumps right from its local position, the world-space Add's default
            // direction.
            switch (floatDirection)
            {
                case FloatDirection.LEFT:
                    // Phase one jumps to the side over 33% of time, with power 30 and one bounce;
                    // with time 2 it lasts 0.66 s.
                    transform.DOLocalJump(new Vector3(initPosition.x - 60, initPosition.y + 20, 0), 30f, 1, time * 0.33f, true);
                    break;
                case FloatDirection.RIGHT:
                    transform.DOLocalJump(new Vector3(initPosition.x + 60, initPosition.y + 20, 0), 30f, 1, time * 0.33f, true);
                    break;
                case FloatDirection.CENTER:
                    transform.DOLocalJump(new Vector3(initPosition.x, initPosition.y + 20, 0), 30f, 1, time * 0.33f, true);
                    break;
            }
        }
        else
        {
            switch (floatDirection)
            {
                case FloatDirection.LEFT:
                    // ScreenToWorldPoint with z 1 turns the pixel target into a point one unit in
                    // front of the camera.
                    transform.DOJump(Camera.main.ScreenToWorldPoint(new Vector3(initPosition.x - 60, initPosition.y + 20, 1))
                        , 0.3f, 1, time * 0.33f, false);
                    break;
                case FloatDirection.RIGHT:
                    transform.DOJump(Camera.main.ScreenToWorldPoint(new Vector3(initPosition.x + 60, initPosition.y + 20, 1))
                        , 0.3f, 1, time * 0.33f, false);
                    break;
                case FloatDirection.CENTER:
                    transform.DOJump(Camera.main.ScreenToWorldPoint(new Vector3(initPosition.x, initPosition.y + 20, 1))
                        , 0.3f, 1, time * 0.33f, false);
                    break;
            }
            transform.position = new Vector3(transform.position.x, transform.position.y, 1);
        }


        // Waiting 34% lets the 33% jump finish before the rise starts.
        yield return Yielders.GetWaitForSeconds(time * 0.34f);
        if (local)
        {
            // Moves to local Y 60 absolute, not relative to the start: a label starting at y 0
            // jumps to 20, then rises to 60.
            transform.DOLocalMoveY(60, time * 0.67f, true);
        }
        else
        {
            // The world-space rise aims 100 pixels above the start's screen point.
            transform.DOMoveY(Camera.main.ScreenToWorldPoint(new Vector3(initPosition.x, initPosition.y + 100, 1)).y,
                time * 0.67f, false);
            transform.position = new Vector3(transform.position.x, transform.position.y, 1);
        }

        // The phases overlap. With time 2: jump 0–0.66 s, rise 0.68–2.02 s, fade 1.02–2.02 s, then
        // return to the pool at 2.02 s.
        yield return Yielders.GetWaitForSeconds(time * 0.17f);
        text.DOColor(Color.clear, time * 0.5f);
        yield return Yielders.GetWaitForSeconds(time * 0.5f);

        // Defaults are restored before pooling, so the next user gets grey, 2 s and scale 1 unless
        // it passes its own values.
        time = 2f;
        color = Color.gray;
        scaleFactor = 1f;
        ResourceManager.Instance.ReturnObjectToPool(gameObject);
    }
}
