using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks the CanvasScaler match mode once at start from the screen aspect against a 1370x768
/// reference.
/// </summary>
public class ScreenAdaptation : MonoBehaviour
{
    public ScreenAdaptation()
    {
    }

    private void Start()
    {
        float num = 1370f;
        float num2 = 768f;
        float num3 = 0f;
        float num4 = 0f;
        float num5 = 0f;
        num3 = (float)Screen.width;
        num4 = (float)Screen.height;
        float num6 = num / num2;
        float num7 = num3 / num4;
        // Screens narrower than the reference ratio (about 1.78) match width so nothing is cropped
        // sideways; wider or equal ones match height.
        if (num7 < num6)
        {
            num5 = num6 / num7;
        }
        CanvasScaler component = base.transform.GetComponent<CanvasScaler>();
        if (num5 == 0f)
        {
            component.matchWidthOrHeight = 1f;
        }
        else
        {
            component.matchWidthOrHeight = 0f;
        }
    }
}
