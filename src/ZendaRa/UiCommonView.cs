/*
 * Shows a one- or two-button dialog whose text keys, callbacks and layout come from the static
 * UiCommonViewContext.Instance. InitOnce copies the callbacks and layout, clears the text fields
 * that the layout does not use and wires only that layout's buttons. OnEnter and OnResume then
 * choose one-line or two-line text depending on whether describe is empty, and activate that
 * layout's buttons. Both pausing and exiting destroy the dialog's GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ZendaRa
{
    public class UiCommonView : BaseView
    {
        private Text describe;
        private Text describe1;
        private Text describe2;
        private Button confirmButton;
        private Button cancelButton;
        private Button tConfirmButton;
        private Button tCancelButton;
        private Button dCancelButton;
        /// <summary>
        /// Copied from the context in InitOnce; only the two-button layouts wire a button to
        /// confirmEvent, while every layout wires one to cancelEvent.
        /// </summary>
        public UnityAction confirmEvent;
        public UnityAction cancelEvent;
        private UiLayoutType uType;

        public UiCommonView()
        {
        }

        public override void InitOnce()
        {
            base.InitOnce();
            describe = base.transform.Find("background/describe").GetComponent<Text>();
            describe1 = base.transform.Find("background/describe1").GetComponent<Text>();
            describe2 = base.transform.Find("background/describe2").GetComponent<Text>();
            confirmButton = base.transform.Find("background/confirm").GetComponent<Button>();
            cancelButton = base.transform.Find("background/cancel").GetComponent<Button>();
            tConfirmButton = base.transform.Find("background/tconfirm").GetComponent<Button>();
            tCancelButton = base.transform.Find("background/tcancel").GetComponent<Button>();
            dCancelButton = base.transform.Find("background/dcancel").GetComponent<Button>();
            // Reads whichever context was constructed most recently, because every
            // UiCommonViewContext constructor overwrites Instance.
            confirmEvent = UiCommonViewContext.Instance.confirmEvent;
            cancelEvent = UiCommonViewContext.Instance.cancelEvent;
            uType = UiCommonViewContext.Instance.uType;
            // The fields cleared here steer OnEnter. The normal layouts blank describe1 and
            // describe2 and keep the single describe key, while the special layouts blank describe
            // so OnEnter takes the two-line branch. Each layout binds listeners only to its own
            // buttons, and both one-button layouts share dcancel.
            switch (uType)
            {
                case UiLayoutType.normal_twoBtn:
                    UiCommonViewContext.Instance.describe1 = string.Empty;
                    UiCommonViewContext.Instance.describe2 = string.Empty;
                    confirmButton.onClick.AddListener(new UnityAction(confirmBtnCallBack));
                    cancelButton.onClick.AddListener(new UnityAction(CancelBtnCallBack));
                    break;
                case UiLayoutType.special_twoBtn:
                    UiCommonViewContext.Instance.describe = string.Empty;
                    tConfirmButton.onClick.AddListener(new UnityAction(confirmBtnCallBack));
                    tCancelButton.onClick.AddListener(new UnityAction(CancelBtnCallBack));
                    break;
                case UiLayoutType.normal_oneBtn:
                    UiCommonViewContext.Instance.describe1 = string.Empty;
                    UiCommonViewContext.Instance.describe2 = string.Empty;
                    dCancelButton.onClick.AddListener(new UnityAction(CancelBtnCallBack));
                    break;
                case UiLayoutType.special_oneBtn:
                    UiCommonViewContext.Instance.describe = string.Empty;
                    dCancelButton.onClick.AddListener(new UnityAction(CancelBtnCallBack));
                    break;
                // Any other layout wires no button and clears no text field.
                default:
                    break;
            }
        }

        /// <summary>
        /// Plays the click tone and then runs the stored confirm callback; this method itself does
        /// not close the dialog.
        /// </summary>
        private void confirmBtnCallBack()
        {
            AudioManager.Instance.PlayTone("UI_Click");
            confirmEvent();
        }

        private void CancelBtnCallBack()
        {
            AudioManager.Instance.PlayTone("UI_Click");
            cancelEvent();
        }

        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            // When describe equals string.Empty, the two-line text is used: describe1 goes through
            // NewLine and describe2 is localized unchanged.
            if (UiCommonViewContext.Instance.describe == string.Empty)
            {
                describe1.gameObject.SetActive(true);
                describe2.gameObject.SetActive(true);
                NewLine();
                describe2.text = LTLocalization.GetText(UiCommonViewContext.Instance.describe2);
            }
            else
            {
                describe.gameObject.SetActive(true);
                describe.text = LTLocalization.GetText(UiCommonViewContext.Instance.describe);
            }
            // Only the buttons of the current layout are activated here; none are deactivated.
            switch (uType)
            {
                case UiLayoutType.normal_twoBtn:
                    confirmButton.gameObject.SetActive(true);
                    cancelButton.gameObject.SetActive(true);
                    break;
                case UiLayoutType.special_twoBtn:
                    tConfirmButton.gameObject.SetActive(true);
                    tCancelButton.gameObject.SetActive(true);
                    break;
                case UiLayoutType.normal_oneBtn:
                    dCancelButton.gameObject.SetActive(true);
                    break;
                case UiLayoutType.special_oneBtn:
                    dCancelButton.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            // Exit and pause both destroy this GameObject; Unity carries out Destroy after the
            // current frame's update.
            UnityEngine.Object.Destroy(gameObject);
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
            UnityEngine.Object.Destroy(gameObject);
        }

        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
            // After pause destroyed the previous object, resume calls InitOnce again to look up
            // children and re-add listeners, from this dialog's own context, not the newest one.
            UiCommonViewContext.Instance = (UiCommonViewContext)context;
            InitOnce();
            // Repeats the text and button setup from OnEnter, now against the context passed to
            // OnResume.
            if (UiCommonViewContext.Instance.describe == string.Empty)
            {
                describe1.gameObject.SetActive(true);
                describe2.gameObject.SetActive(true);
                NewLine();
                describe2.text = LTLocalization.GetText(UiCommonViewContext.Instance.describe2);
            }
            else
            {
                describe.gameObject.SetActive(true);
                describe.text = LTLocalization.GetText(UiCommonViewContext.Instance.describe);
            }
            switch (uType)
            {
                case UiLayoutType.normal_twoBtn:
                    confirmButton.gameObject.SetActive(true);
                    cancelButton.gameObject.SetActive(true);
                    break;
                case UiLayoutType.special_twoBtn:
                    tConfirmButton.gameObject.SetActive(true);
                    tCancelButton.gameObject.SetActive(true);
                    break;
                case UiLayoutType.normal_oneBtn:
                    dCancelButton.gameObject.SetActive(true);
                    break;
                case UiLayoutType.special_oneBtn:
                    dCancelButton.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Localizes describe1 and turns every literal backslash-n pair into a real line break, so
        /// text typed as "Line A\nLine B" with a real backslash shows as two lines.
        /// </summary>
        private void NewLine()
        {
            string text = LTLocalization.GetText(UiCommonViewContext.Instance.describe1);
            string oldValue = "\\n";
            string newValue = "\n";
            int index = text.IndexOf(oldValue);
            text = text.Replace(oldValue, newValue);
            describe1.text = text;
        }
    }
}
