/*
 * Spawns effect prefabs from Resources at a world position, optionally parented, mirrored and
 * scaled, and schedules their destruction. The type-based overload looks up a path and a keep flag
 * in ZendaRaData's particle array, falling back to RootPath plus the enum name, then calls the
 * path-based overload that does the work. A missing prefab is replaced by an empty object with a
 * ParticleSystem, so both overloads return an object.
 */
using System;
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 粒子管理：按类型（ZendaRaData.particleObjectArray）或路径播放特效，播完销毁
    /// </summary>
    public class ParticleManager : MonoBehaviour
    {
        public static ParticleManager Instance;
        public static string RootPath = "Particle/Prefab/";

        private void Awake()
        {
            Instance = this;
        }

        public GameObject PlayEffect(ParticleType particleType, Vector3 position, Transform parent = null, float scale = 1)
        {
            ParticleObject particleObject = Array.Find(ZendaRaData.Instance.particleObjectArray, p => p.particleType == particleType);
            string path = particleObject != null ? particleObject.path : RootPath + particleType;
            GameObject go = PlayEffect(path, Quaternion.identity, position, parent, 1, particleObject != null && particleObject.notDestroy);
            // Applied after the path overload has set x to its absolute value, so a scale of 2
            // doubles the prefab's size.
            go.transform.localScale = go.transform.localScale * scale;
            return go;
        }

        /// <summary>
        /// direction为-1时特效左右翻转；duration为0时按粒子时长销毁
        /// </summary>
        public GameObject PlayEffect(string path, Quaternion rotation, Vector3 position, Transform parent, int direction, bool notDestroy = false, float duration = 0)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            GameObject go;
            if (prefab != null)
            {
                go = Instantiate(prefab);
            }
            else
            {
                //特效美术没有打包时用空特效代替
                go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                go.AddComponent<ParticleSystem>();
            }
            // SetParent keeps the world position, and position is set right after, so the effect
            // lands on the given world point with or without a parent.
            go.transform.SetParent(parent);
            go.transform.position = position;
            go.transform.rotation = rotation;
            Vector3 scale = go.transform.localScale;
            // Example: prefab x scale 0.5 with direction -1 gives -0.5; with 1 it becomes 0.5 even
            // if the prefab was mirrored.
            go.transform.localScale = new Vector3(Mathf.Abs(scale.x) * direction, scale.y, scale.z);
            if (!notDestroy)
            {
                ParticleSystem particleSystem = go.GetComponent<ParticleSystem>();
                // A positive duration wins; with duration 0 the particle system's main duration is
                // used, and an object without a ParticleSystem is destroyed with zero delay.
                Destroy(go, duration > 0 || particleSystem == null ? duration : particleSystem.main.duration);
            }
            return go;
        }
    }
}
