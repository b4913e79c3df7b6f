/*
 * Keeps one WaitForSeconds per distinct duration so repeated waits reuse the same object; float
 * keys match only on exact equality, so 0.5f and 0.50001f get separate entries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 缓存等待对象，避免每次new
/// </summary>
public static class Yielders
{
    private static Dictionary<float, WaitForSeconds> waitForSeconds = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds GetWaitForSeconds(float seconds)
    {
        WaitForSeconds wait;
        if (!waitForSeconds.TryGetValue(seconds, out wait))
        {
            wait = new WaitForSeconds(seconds);
            waitForSeconds.Add(seconds, wait);
        }
        return wait;
    }
}
