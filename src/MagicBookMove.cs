/*
 * Bobs the object up and down forever by 0.1 local units. Two one-second DOTween moves start each
 * other on completion, beginning from the position held at Start.
 */
using UnityEngine;
using DG.Tweening;

public class MagicBookMove : MonoBehaviour
{
    /// <summary>
    ///初始Y
    /// </summary>
    float originalPosY;

    /// <summary>
    /// 终点Y
    /// </summary>
    float targetPosY;

	// Use this for initialization
	void Start ()
    {
        originalPosY = transform.localPosition.y;
        // The target is fixed once, 0.1 above the start, so the motion can't drift.
        targetPosY = transform.localPosition.y + 0.1f;
        MoveToTargetPos();
	}
	
   void MoveToTargetPos()
    {
        transform.DOLocalMoveY(targetPosY, 1f).OnComplete(() => {
            MoveToOriginalPos();
        });
    }

    void MoveToOriginalPos()
    {
        transform.DOLocalMoveY(originalPosY, 1f).OnComplete(() => {
            MoveToTargetPos();
        });
    }
}
