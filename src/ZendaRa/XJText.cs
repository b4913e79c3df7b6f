/*
 * Shows localized text on the Text component of the same object. Start looks up the decimal string
 * of textKey, and Reset swaps in a new key and refreshes the text at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZendaRa
{
    /// <summary>
    /// 多语言文字：按textKey从文本表取字显示在同物体的Text上
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class XJText : MonoBehaviour
    {
        public int textKey;

        void Start()
        {
            SetValue();
        }

        public void SetValue()
        {
            GetComponent<Text>().text = LTLocalization.GetText(textKey.ToString());
        }

        public void Reset(int key)
        {
            textKey = key;
            SetValue();
        }
    }
}
