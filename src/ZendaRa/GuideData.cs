/*
 * Serializable record for one tutorial step, plus the EventArgs type that carries a step id, an
 * area name or a whole step through guide events. Steps link by NextID, and GuideManager stops the
 * chain at "-1".
 */
using System;

namespace ZendaRa
{
    /// <summary>
    /// 新手引导的一步
    /// </summary>
    [Serializable]
    public class GuideData
    {
        public string ID;
        public string NextID = "-1";
        public string AreaName;
        /// <summary>
        /// GuideManager passes this to GameObject.Find and waits until an object is found before
        /// showing the step.
        /// </summary>
        public string buttonPath;
        public string converstationContext;
        public bool haveAHand;
        public bool touchButton;
        public bool haveAConverstation;
        public bool haveAMask;
        public bool isMaskOpaque;
        public float handRotate;
        public float handOffset_X;
        public float handOffset_Y;
        public float converstationOffset_X;
        public float converstationOffset_Y;
        public float converstationRotate;
    }

    /// <summary>
    /// 引导事件的参数
    /// </summary>
    public class GuideEvent : EventArgs
    {
        public string GuideId { get; private set; }
        public string AreaName { get; private set; }
        public GuideData GuideData { get; private set; }

        /// <summary>
        /// Only GuideId is set; AreaName and GuideData stay null.
        /// </summary>
        public GuideEvent(string guideId)
        {
            GuideId = guideId;
        }

        /// <summary>
        /// GuideData stays null with this constructor.
        /// </summary>
        public GuideEvent(string guideId, string areaName)
        {
            GuideId = guideId;
            AreaName = areaName;
        }

        /// <summary>
        /// GuideId comes from the step, so it always equals GuideData.ID for this constructor.
        /// </summary>
        public GuideEvent(GuideData guideData)
        {
            GuideData = guideData;
            GuideId = guideData.ID;
        }
    }
}
