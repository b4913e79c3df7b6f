/*
 * A pooled coin or diamond pickup that flies to the matching UI counter and then credits the
 * player. Init places and activates it. Ground drops jump to endPosition and wait flyWaitTime
 * before homing; sky drops wait 0.05 s and home from where they are. Both paths call GiveMoney,
 * deactivate the object and return it to the pool, so Init must run every time an instance is
 * reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;

/// <summary>
/// 掉落金币道具
/// </summary>
public class GoldItem : PoolObject
{

    /// <summary>
    /// Delay before a ground drop starts homing; the sky path ignores it.
    /// </summary>
    private float flyWaitTime;

    private GameCashType cashType;

    private DropItem dropItem;

    /// <summary>
    /// When false, the pickup still flies and returns to the pool, but nothing is credited.
    /// </summary>
    private bool giveMoney;

    /// <summary>
    /// Current position carried between frames of the homing loop.
    /// </summary>
    private Vector3 lerpPosition;

    public override void InitOnce()
    {
        base.InitOnce();
    }


    public void Init(Vector3 startPosition, Vector3 endPosition, float flyWaitTime, GameCashType cashType, CharacterType characterType,
                     DropItem dropItem, bool giveMoney)
    {
        this.flyWaitTime = flyWaitTime;
        this.cashType = cashType;
        this.dropItem = dropItem;
        this.giveMoney = giveMoney;

        gameObject.SetActive(true);
        transform.position = startPosition;

        if (characterType != CharacterType.Sky)
        {
            // Jump of height 0.3 with one bounce over 0.5 s; the homing coroutine starts after
            // flyWaitTime whether or not the tween has finished.
            transform.DOJump(endPosition, 0.3f, 1, 0.5f);
            StartCoroutine(Fly_Ground());
        }
        else
        {
            StartCoroutine(Fly_Sky());
        }


    }

  
    /// <summary>
    ///飞入空中怪物的回滚.
    /// </summary>
    IEnumerator Fly_Sky()
    {
        {
            lerpPosition = transform.position;

            yield return Yielders.GetWaitForSeconds(0.05f);


            // The UI target follows the cashType argument, while the currency credited in
            // GiveMoney follows dropItem.cashType.
            if (cashType == GameCashType.DIAMOND)
            {
                // Each frame moves 15% of the remaining distance toward a target re-read every
                // frame, so the motion slows as it nears. From 10 units away it goes to 8.5, then
                // 7.225, and stops once within 2 units.
                while ((lerpPosition - DropPackManager.Instance.UI_diamond.position).magnitude > 2f)
                {
                    lerpPosition = Vector3.Lerp(lerpPosition, DropPackManager.Instance.UI_diamond.position, 0.15f);
                    transform.position = lerpPosition;
                    yield return null;
                }
            }
            else
            {
                while ((lerpPosition - DropPackManager.Instance.UI_gold.position).magnitude > 2f)
                {
                    lerpPosition = Vector3.Lerp(lerpPosition, DropPackManager.Instance.UI_gold.position, 0.15f);
                    transform.position = lerpPosition;
                    yield return null;
                }

            }

            // Credit is given only on arrival, just before the object is pooled.
            GiveMoney();

            gameObject.SetActive(false);
            ResourceManager.Instance.ReturnObjectToPool(gameObject);

        }

    }


    /// <summary>
    /// 飞入地上怪物的回滚.
    /// </summary>
    IEnumerator Fly_Ground()
    {
        {
            yield return Yielders.GetWaitForSeconds(flyWaitTime);
            lerpPosition = transform.position;


            if (cashType == GameCashType.DIAMOND)
            {
                while ((lerpPosition - DropPackManager.Instance.UI_diamond.position).magnitude > 2f)
                {
                    lerpPosition = Vector3.Lerp(lerpPosition, DropPackManager.Instance.UI_diamond.position, 0.15f);
                    transform.position = lerpPosition;
                    yield return null;
                }
            }
            else
            {
                while ((lerpPosition - DropPackManager.Instance.UI_gold.position).magnitude > 2f)
                {
                    lerpPosition = Vector3.Lerp(lerpPosition, DropPackManager.Instance.UI_gold.position, 0.15f);
                    transform.position = lerpPosition;
                    yield return null;
                }

            }

            GiveMoney();
            gameObject.SetActive(false);
            ResourceManager.Instance.ReturnObjectToPool(gameObject);
           
        }
    }



    /// <summary>
    /// Returns the object to the pool after 0.8 s without moving it or crediting anything.
    /// </summary>
    IEnumerator Hide()
    {
        yield return Yielders.GetWaitForSeconds(0.8f);
        gameObject.SetActive(false);
        ResourceManager.Instance.ReturnObjectToPool(gameObject);
    }

    /// <summary>
    /// Give Player money.
    /// </summary>
    private void GiveMoney()
    {
        if (giveMoney)
        {
            // Each currency is checked separately: it is added to the saved profile and to
            // DropPackManager's running total, then a change event is posted so listeners can
            // refresh. Other cash types credit nothing.
            if (dropItem.cashType == GameCashType.DIAMOND)
            {
                StrategyGameData.Instance.profile.Diamond += dropItem.currency;

                DropPackManager.Instance.TotalDiamond += dropItem.currency;

                Singleton<XJEventManager>.Instance.PostNotification(XJEventType.CHANGE_DIAMOND, this, EventArgs.Empty);

            }

            if (dropItem.cashType == GameCashType.GOLD)
            {
                Debug.Log(dropItem.currency);

                StrategyGameData.Instance.profile.Gold += dropItem.currency;

                DropPackManager.Instance.TotalGold += dropItem.currency;


                Singleton<XJEventManager>.Instance.PostNotification(XJEventType.CHANGE_GOLD, this, EventArgs.Empty);

            }

        }
    }

}
