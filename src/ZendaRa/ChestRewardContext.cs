/*
 * Holds a chapter number and chest state for ChestRewardView. The two-argument constructor stores
 * itself in the static Instance the view reads; the parameterless one leaves Instance unchanged.
 */
namespace ZendaRa
{
    /// <summary>
    /// 宝箱奖励Context
    /// </summary>
    public class ChestRewardContext : BaseContext
    {
        public int chapter;                                                 //章节
        public ChestState chestState;                                       //宝箱状态
        public static ChestRewardContext Instance;                          //静态实例

        public ChestRewardContext() : base(new UIType("View/HomeScene/ChestRewardView"))
        { }

        public ChestRewardContext(int chapter, ChestState chestState) : base(new UIType("View/HomeScene/ChestRewardView"))
        {
            Instance = this;
            this.chapter = chapter;
            this.chestState = chestState;
        }
    }
}
