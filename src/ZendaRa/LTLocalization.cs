/*
 * Text lookup that loads one JSON object mapping keys to texts for the current language on first
 * use and keeps it for the rest of the run. LanguageType always returns CN, so the file read is
 * Data/Language_CN.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace ZendaRa
{
    public enum LanguageType
    {
        CN,
        EN
    }

    /// <summary>
    /// 多语言文本：按键取当前语言的文本表（Resources/Data/Language_语言.json）
    /// </summary>
    public static class LTLocalization
    {
        private static Dictionary<string, string> texts;

        public static LanguageType LanguageType
        {
            get { return LanguageType.CN; }
        }

        public static string GetText(string key)
        {
            if (texts == null)
            {
                TextAsset asset = Resources.Load<TextAsset>("Data/Language_" + LanguageType);
                texts = JsonMapper.ToObject<Dictionary<string, string>>(asset.text);
            }
            string text;
            if (!texts.TryGetValue(key, out text))
            {
                Debug.LogWarning("文本表里没有 " + key);
                // Returning the key lets a missing text show on screen instead of failing.
                return key;
            }
            return text;
        }
    }
}
