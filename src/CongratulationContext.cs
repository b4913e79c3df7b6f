/*
 * Carries a gold amount and image name to CongratulationView. The constructor stores itself in the
 * static Instance that the view reads.
 */
using UnityEngine;
using ZendaRa;

public class CongratulationContext : BaseContext {
    public static CongratulationContext Instance;
    public int goldNum;
    public string imageName;
    public CongratulationContext(int goldNum, string imageName) : base(Singleton<UIManager>.Instance.GetUIType("CongratulationView"))
    {
        Instance = this;
        this.goldNum = goldNum;
        this.imageName = imageName;
    }
}
