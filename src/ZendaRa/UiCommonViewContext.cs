/*
 * Holds the data UiCommonView reads for one dialog, with four constructors covering one or two
 * text keys and one or two callbacks.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ZendaRa
{
    /// <summary>
    /// Carries the text keys, callbacks and layout for the one- or two-button dialog; the latest
    /// constructed context is the one the view reads, until a resumed dialog points it back at its own.
    /// </summary>
    public class UiCommonViewContext : BaseContext
    {
        /// <summary>
        /// Overwritten by every constructor, so if a second context is created before the first
        /// dialog's InitOnce runs, that dialog reads the second context's data.
        /// </summary>
        public static UiCommonViewContext Instance;
        /// <summary>
        /// describe holds a single text key, and describe1 and describe2 hold a two-line pair. Each
        /// constructor sets only one of these forms and leaves the other null.
        /// </summary>
        public string describe;
        public string describe1;
        public string describe2;
        public UnityAction confirmEvent;
        public UnityAction cancelEvent;
        public UiLayoutType uType;

        public UiCommonViewContext(string describeKey, UnityAction confirmEvent, UnityAction cancelEvent, UiLayoutType uType) : 
            base(Singleton<UIManager>.Instance.GetUIType("UiCommonView"))
        {
            Instance = this;
            describe = describeKey;
            this.confirmEvent = confirmEvent;
            this.cancelEvent = cancelEvent;
            this.uType = uType;
        }

        /// <summary>
        /// Two-key form; the special layouts blank describe, so these two keys are the ones shown.
        /// </summary>
        public UiCommonViewContext(string describe1Key, string describe2Key, UnityAction confirmEvent, UnityAction cancelEvent, UiLayoutType uType) : 
            base(Singleton<UIManager>.Instance.GetUIType("UiCommonView"))
        {
            Instance = this;
            describe1 = describe1Key;
            describe2 = describe2Key;
            this.confirmEvent = confirmEvent;
            this.cancelEvent = cancelEvent;
            this.uType = uType;
        }

        /// <summary>
        /// The two cancel-only constructors leave confirmEvent null, so they suit the one-button
        /// layouts, which wire no confirm button.
        /// </summary>
        public UiCommonViewContext(string describeKey, UnityAction cancelEvent, UiLayoutType uType) : 
            base(Singleton<UIManager>.Instance.GetUIType("UiCommonView"))
        {
            Instance = this;
            describe = describeKey;
            this.cancelEvent = cancelEvent;
            this.uType = uType;
        }

        public UiCommonViewContext(string describe1Key, string describe2Key, UnityAction cancelEvent, UiLayoutType uType) : 
            base(Singleton<UIManager>.Instance.GetUIType("UiCommonView"))
        {
            Instance = this;
            describe1 = describe1Key;
            describe2 = describe2Key;
            this.cancelEvent = cancelEvent;
            this.uType = uType;
        }
    }
}
