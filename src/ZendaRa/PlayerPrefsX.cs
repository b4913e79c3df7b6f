/*
 * Stores int and string arrays in PlayerPrefs as one string with '|' between the elements, and
 * rebuilds them by splitting on '|'. Each setter writes and saves at once and returns true.
 */
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 用PlayerPrefs存数组：元素用'|'连接成一个字符串
    /// </summary>
    public static class PlayerPrefsX
    {
        public static bool SetIntArray(string key, int[] intArray)
        {
            PlayerPrefs.SetString(key, string.Join("|", intArray));
            PlayerPrefs.Save();
            return true;
        }

        public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
        {
            // When nothing is saved under the key, returns defaultSize copies of defaultValue. For
            // example, (0, 3) gives {0,0,0}.
            if (!PlayerPrefs.HasKey(key))
            {
                int[] defaultArray = new int[defaultSize];
                for (int i = 0; i < defaultSize; i++)
                {
                    defaultArray[i] = defaultValue;
                }
                return defaultArray;
            }
            string value = PlayerPrefs.GetString(key, "");
            // A saved empty string gives an empty array. Any other value is split, and each piece
            // goes through int.Parse, so a piece that isn't a number throws. For example, "3|0|7"
            // gives {3,0,7}.
            return value.Length == 0 ? new int[0] : System.Array.ConvertAll(value.Split('|'), int.Parse);
        }

        /// <summary>
        /// Elements must not contain '|', or they come back as several elements.
        /// </summary>
        public static bool SetStringArray(string key, string[] stringArray)
        {
            PlayerPrefs.SetString(key, string.Join("|", stringArray));
            PlayerPrefs.Save();
            return true;
        }

        /// <summary>
        /// 没有保存过时返回只有一个空串的数组（调用方以第一个元素为空判断没有内容）
        /// </summary>
        public static string[] GetStringArray(string key)
        {
            return PlayerPrefs.GetString(key, "").Split('|');
        }
    }
}
