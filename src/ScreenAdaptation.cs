/*
 * Once at Start, picks how the CanvasScaler on this object matches its reference size. Screens
 * narrower than 1370x768 match width, and all other screens match height.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenAdaptation : MonoBehaviour
{
    public ScreenAdaptation()
    {
    }

    private void Start()
    {
        float referenceWidth = 1370f;
        float referenceHeight = 768f;
        float screenWidth = 0f;
        float screenHeight = 0f;
        float narrowFactor = 0f;
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        float referenceAspect = referenceWidth / referenceHeight;
        float screenAspect = screenWidth / screenHeight;
        if (screenAspect < referenceAspect)
        {
            // A 1024x768 screen has an aspect of 1.333, below 1.784, so narrowFactor becomes 1.338
            // and matching uses width. A 2340x1080 screen (2.167) leaves narrowFactor at 0, which
            // only signals matching by height.
            narrowFactor = referenceAspect / screenAspect;
        }
        CanvasScaler canvasScaler = base.transform.GetComponent<CanvasScaler>();
        if (narrowFactor == 0f)
        {
            canvasScaler.matchWidthOrHeight = 1f;
        }
        else
        {
            canvasScaler.matchWidthOrHeight = 0f;
        }
    }
}
