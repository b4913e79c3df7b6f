/*
 * Lays seven child models out in a row and keeps them cycling like a carousel as the parent moves.
 * Start places them one spacing apart and computes the wrap bounds. Each Update moves any model
 * past a bound to the opposite end of the row, next to its list neighbour, and raises each model
 * by how close its world x is to zero. ModelMove tweens the parent sideways, which is what carries
 * the models past the bounds.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BgModelMove : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable.
    /// </summary>
    public static BgModelMove Instance;

    /// <summary>
    /// List order is the cyclic order of the row; wrapping relies on list neighbours staying one
    /// spacing apart.
    /// </summary>
    private List<GameObject> bgModelList;

    private float minShift;
    private float maxShift;

    private float itemHorizontalSpace = 3.5f;
    private float itemHorizontalSpaceOffset = 0.6f;
    private float maxScaleDistance = 15f;

    private GameObject bgModel0;
    private GameObject bgModel1;
    private GameObject bgModel2;
    private GameObject bgModel3;
    private GameObject bgModel4;
    private GameObject bgModel5;
    private GameObject bgModel6;

    private void OnEnable()
    {
        Instance = this;
    }

    private void OnDisable()
    {
        Instance = null;
    }

    private void Start()
    {       
        bgModelList = new List<GameObject>();
        this.bgModel0 = base.transform.Find("ren").gameObject;
        this.bgModel1 = base.transform.Find("ren (1)").gameObject;
        this.bgModel2 = base.transform.Find("ren (2)").gameObject;
        this.bgModel3 = base.transform.Find("ren (3)").gameObject;
        this.bgModel4 = base.transform.Find("ren (4)").gameObject;
        this.bgModel5 = base.transform.Find("ren (5)").gameObject;
        this.bgModel6 = base.transform.Find("ren (6)").gameObject;
        this.bgModelList.Add(this.bgModel0);
        this.bgModelList.Add(this.bgModel1);
        this.bgModelList.Add(this.bgModel2);
        this.bgModelList.Add(this.bgModel3);
        this.bgModelList.Add(this.bgModel4);
        this.bgModelList.Add(this.bgModel5);
        this.bgModelList.Add(this.bgModel6);
        for (int i = 0; i < this.bgModelList.Count; i++)
        {
            // Gives world x values 0.6, 4.1 and so on up to 21.6, at z 3.6. Update later folds the
            // ones beyond maxShift back to the left.
            this.bgModelList[i].transform.position = new Vector3(i * this.itemHorizontalSpace + this.itemHorizontalSpaceOffset, 0f, 3.6f);
        }
        // With 7 models the bounds are -12.25 and 12.25, as far apart as the seven spacings of the
        // cycle, so a wrapped model lands inside them; C# integer division makes 7 / 2 give 3.
        if (this.bgModelList.Count % 2 == 0)
        {
            this.minShift = (-this.bgModelList.Count / 2) * this.itemHorizontalSpace;
            this.maxShift = (this.bgModelList.Count / 2 - 1) * this.itemHorizontalSpace;
        }
        else
        {
            this.minShift = (-this.bgModelList.Count / 2) * this.itemHorizontalSpace - this.itemHorizontalSpace / 2f;
            this.maxShift = (this.bgModelList.Count / 2) * this.itemHorizontalSpace + this.itemHorizontalSpace / 2f;
        }
    }

    private void Update()
    {
        // With the parent at x 0, the first frame moves model 6 from 21.6 to 0.6 - 3.5 = -2.9.
        // Because the loop reads neighbours that were already moved, models 5 and 4 follow on the
        // next two frames, giving -9.9 up to 11.1.
        for (int i = 0; i < this.bgModelList.Count; i++)
        {
            if (this.bgModelList[i].transform.position.x < this.minShift)
            {
                int neighbourIndex;
                // Model 0's left neighbour is the last model, which closes the cycle.
                if (i == 0)
                {
                    neighbourIndex = this.bgModelList.Count - 1;
                }
                else
                {
                    neighbourIndex = i - 1;
                }
                this.bgModelList[i].transform.position = new Vector3(this.bgModelList[neighbourIndex].transform.position.x + this.itemHorizontalSpace, this.bgModelList[i].transform.position.y, this.bgModelList[i].transform.position.z);
            }
            else
            {
                if (this.bgModelList[i].transform.position.x > this.maxShift)
                {
                    int neighbourIndex;
                    // The last model's right neighbour is model 0.
                    if (i == this.bgModelList.Count - 1)
                    {
                        neighbourIndex = 0;
                    }
                    else
                    {
                        neighbourIndex = i + 1;
                    }
                    this.bgModelList[i].transform.position = new Vector3(this.bgModelList[neighbourIndex].transform.position.x - this.itemHorizontalSpace, this.bgModelList[i].transform.position.y, this.bgModelList[i].transform.position.z);
                }
            }
        }
        for (int j = 0; j < this.bgModelList.Count; j++)
        {
            float distance = Mathf.Abs(this.bgModelList[j].transform.position.x);
            if (distance < this.maxScaleDistance)
            {
                // The result is written to the local y position, not to a scale: x 0 gives 1, x
                // 7.5 gives 0.5, and models at a distance of 15 or more keep their last y.
                float y = Mathf.Clamp(1f - distance / this.maxScaleDistance, 0f, 1f);
                this.bgModelList[j].transform.localPosition = new Vector3(this.bgModelList[j].transform.localPosition.x, y, 3.6f);
            }
        }
    }

    /// <summary>
    /// Moves the parent by moveSize spacings over 0.5 s, then snaps x to the nearest multiple of the spacing.
    /// </summary>
    public void ModelMove(int moveSize)
    {
        // A call made during a running tween starts from the mid-tween x. The snap then rounds the
        // result, so 7.2 / 3.5 ≈ 2.06 rounds to 2 and gives 7.0.
        base.transform.DOMoveX(base.transform.position.x + moveSize * itemHorizontalSpace, 0.5f, false).OnComplete(delegate {
            base.transform.position = new Vector3(Mathf.Round(base.transform.position.x / itemHorizontalSpace) * itemHorizontalSpace, base.transform.position.y, base.transform.position.z);
        });
    }
}
