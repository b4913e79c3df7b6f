/*
 * Builds the home scene's unit strip from the character data and pages it one unit at a time with
 * a one-finger swipe. Start clones the template for each eligible unit at local x = index *
 * itemSpace, showing its skeleton when unlocked and its tombstone otherwise. Select tweens the
 * content left by itemSpace per index and shifts the background models by the same number of steps
 * the other way. currentIndex is the state Update and Select share.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using ZendaRa.StrategyGameKit;

/// <summary>
/// 主场景的角色栏：为每个兵种生成一个CharacterSelectItem，左右滑动切换当前角色，当前角色显示解锁按钮
/// </summary>
public class CharacterScroll : MonoBehaviour
{
    public CharacterSelectItem itemTemplate;
    public Transform content;
    //角色间距，与背景模型的间距相同
    public float itemSpace = 3.5f;
    //滑动超过这个距离（屏幕点）才切换
    public float swipeDistance = 50f;

    private List<CharacterSelectItem> items = new List<CharacterSelectItem>();
    private int currentIndex;
    private float touchBeganX;

    void Start()
    {
        List<CharacterData> characterDataList = StrategyGameData.Instance.characterDataConfig.characterDataList;
        foreach (CharacterData characterData in characterDataList)
        {
            //只有兵种可以解锁，主角模板、基地、默认皮肤不在角色栏里
            if (characterData.selfType != CharacterType.Ground && characterData.selfType != CharacterType.Sky || characterData.Id == "999")
            {
                continue;
            }
            CharacterSelectItem item = Instantiate(itemTemplate, content, false);
            item.name = characterData.Id;
            item.transform.localPosition = new Vector3(items.Count * itemSpace, 0, 0);
            item.gameObject.SetActive(true);
            bool isUnlock = characterData.Unlock;
            item.transform.Find("Skeleton").gameObject.SetActive(isUnlock);
            item.transform.Find("Tombstone").gameObject.SetActive(!isUnlock);
            item.Init(SelectItemType.Character, items.Count, items.Count, characterData.Id, isUnlock);
            items.Add(item);
        }
        // With currentIndex still 0 the step is 0, so the background models do not move on start.
        Select(0);
    }

    void Update()
    {
        // No touch or several touches are ignored; a swipe is measured from one touch's Began to
        // its Ended.
        if (Input.touchCount != 1)
        {
            return;
        }
        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            touchBeganX = touch.position.x;
        }
        else if (touch.phase == TouchPhase.Ended)
        {
            float distance = touch.position.x - touchBeganX;
            // Example: began at 400, ended at 330 gives -70, past 50, so the next unit to the
            // right is selected.
            if (Mathf.Abs(distance) >= swipeDistance)
            {
                //向左滑看右边的角色
                Select(currentIndex + (distance < 0 ? 1 : -1));
            }
        }
    }

    /// <summary>
    /// 切换当前角色，角色栏和背景模型一起移动
    /// </summary>
    public void Select(int index)
    {
        if (items.Count == 0)
        {
            return;
        }
        // Clamping makes a swipe past either end reselect the edge item, e.g. index -1 becomes 0
        // with a step of 0.
        index = Mathf.Clamp(index, 0, items.Count - 1);
        int step = index - currentIndex;
        // The old item's UI is hidden before currentIndex changes, since that call takes the old
        // index.
        items[currentIndex].HideOtherCharacterUi(currentIndex);
        currentIndex = index;
        content.DOMoveX(transform.position.x - currentIndex * itemSpace, 0.5f);
        if (step != 0 && BgModelMove.Instance != null)
        {
            // The models move opposite to the index change: going from 2 to 3 moves them by -1.
            BgModelMove.Instance.ModelMove(-step);
        }
        items[currentIndex].DisplayCurrentCharacterUi(currentIndex);
    }
}
