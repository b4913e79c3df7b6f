/*
 * Drives a health bar and floating damage or heal numbers. Init sets the starting values and the
 * bar fill. ChangeBlood stores new values and starts a coroutine; after an optional delay, that
 * coroutine compares the new value with the last shown one, pops a number, then updates the
 * baseline and the fill.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ZendaRa.StrategyGameKit;

public class BloodPanel : MonoBehaviour
{
    public HUDText hudText;
    public Image bloodBar;
    /// <summary>
    /// Baseline value from the previous update; the popup number is the difference from it.
    /// </summary>
    private float lastTimeBlood;
    private float currentBlood;
    private float bloodMax;
    private float lerp_fillAmount;
    Character character;
    void OnEnable() {
    }
    void OnDisable() {
    }

    public void Init(Character character,float currentBlood, float bloodMax) {
        this.currentBlood = currentBlood;
        this.bloodMax = bloodMax;
        lastTimeBlood = currentBlood;
        bloodBar.fillAmount = currentBlood / bloodMax;
        this.character = character;
    }

    public void ChangeBlood(float currentBlood, float bloodMax, float delayTime = 0f)
    {
        this.currentBlood = currentBlood;
        this.bloodMax = bloodMax;
        StartCoroutine(ShowChangeBloodUI(delayTime));
    }

    IEnumerator ShowChangeBloodUI(float delayTime) {                     
        yield return Yielders.GetWaitForSeconds(delayTime);            
        // Example: baseline 100, new 73.5 pops "-26", because the cast truncates 26.5. Gains of 1
        // or less pop nothing but still update the fill.
        if (currentBlood < lastTimeBlood) {

            hudText.Add("-" + (int)(lastTimeBlood-currentBlood), 0, 0, 3);
        } else if (currentBlood - lastTimeBlood > 1)
        {

            hudText.Add("+" + (int)(currentBlood - lastTimeBlood), 1, 0, 3);
        }
        // Moving the baseline only after the delay means the popup shows the change from the last
        // displayed value.
        lastTimeBlood = currentBlood;
        bloodBar.fillAmount = this.currentBlood / this.bloodMax;
    }


}
