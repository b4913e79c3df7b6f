/*
 * Keeps named pools of GameObjects keyed by resource path. GetObjectFromPool finds or builds a
 * pool, reuses the last free object or creates one, and activates it. ReturnObjectToPool looks the
 * object up in owners to find its pool, then hides it and stores it. owners is shared by all pools
 * and is the only link from an object back to its pool, so an object it doesn't know is destroyed
 * on return. ClearPool empties both maps, after which objects created earlier are no longer
 * recognized.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ZendaRa
{
    /// <summary>
    /// 对象池管理。池以资源路径命名，池里的对象由Resources.Load(poolName)的预制体实例化；
    /// 没有预制体时新建空物体。取出的对象是激活的，回收的对象隐藏后留待下次取用（不改父节点）。
    /// </summary>
    public class ResourceManager
    {
        /// <summary>
        /// size is both the number of objects prebuilt and, when autoResize is false, the most free
        /// objects kept.
        /// </summary>
        private class Pool
        {
            public string name;
            public GameObject prefab;
            public Type poolObjectType;
            public int size;
            public bool autoResize;
            public List<GameObject> freeObjects = new List<GameObject>();
        }

        public static ResourceManager Instance
        {
            // Created on first access through Singleton, so every caller shares one instance.
            get { return Singleton<ResourceManager>.Instance; }
        }

        private Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

        /// <summary>
        /// 每个由池子创建的对象属于哪个池
        /// </summary>
        private Dictionary<GameObject, Pool> owners = new Dictionary<GameObject, Pool>();

        /// <summary>
        /// 从池里取一个对象。池不存在且autoCreate时建池并预先创建initialPoolSize个；
        /// poolObjectType是对象必须带的组件，预制体上没有就加上；
        /// 池空了就再创建一个。autoResize为假时池最多保留initialPoolSize个回收的对象，多出的回收时销毁。
        /// </summary>
        public GameObject GetObjectFromPool(string poolName, bool autoCreate, int initialPoolSize = 1, Type poolObjectType = null, bool autoResize = true)
        {
            Pool pool;
            // When the pool already exists, autoCreate, initialPoolSize, poolObjectType and
            // autoResize are all ignored.
            if (!pools.TryGetValue(poolName, out pool))
            {
                if (!autoCreate)
                {
                    Debug.LogWarning("对象池不存在 -- " + poolName);
                    return null;
                }
                pool = CreatePool(poolName, initialPoolSize, poolObjectType, autoResize);
                if (pool == null)
                {
                    return null;
                }
            }

            // An extra object is created when the free list is empty or holds only destroyed
            // entries. That object is registered in owners like the prebuilt ones.
            GameObject go = TakeFreeObject(pool);
            if (go == null)
            {
                go = CreateObject(pool);
            }
            // isPooled is cleared before SetActive(true), so components' OnEnable, which runs
            // during SetActive, already sees false.
            SetPooled(go, false);
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// 回收对象：隐藏后放回它的池。不是池里创建的对象直接销毁。
        /// </summary>
        public void ReturnObjectToPool(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            Pool pool;
            // Objects created before the last ClearPool are also unknown here and get destroyed.
            if (!owners.TryGetValue(go, out pool))
            {
                Debug.LogWarning("不是对象池创建的对象，直接销毁 -- " + go.name);
                Object.Destroy(go);
                return;
            }
            // 已经回收过的不再重复放入
            if (pool.freeObjects.Contains(go))
            {
                return;
            }
            // Example: size 3, autoResize false and three objects already free, so a fourth return
            // is destroyed and dropped from owners. With autoResize true, the free list has no
            // cap.
            if (!pool.autoResize && pool.freeObjects.Count >= pool.size)
            {
                owners.Remove(go);
                Object.Destroy(go);
                return;
            }
            SetPooled(go, true);
            go.SetActive(false);
            pool.freeObjects.Add(go);
        }

        /// <summary>
        /// 清空所有池：销毁池里闲置的对象，忘掉所有池（换场景时调用）
        /// </summary>
        public void ClearPool()
        {
            // Only free objects are destroyed. Objects still handed out survive, and since owners
            // is cleared, returning them later destroys them.
            foreach (Pool pool in pools.Values)
            {
                for (int i = 0; i < pool.freeObjects.Count; i++)
                {
                    if (pool.freeObjects[i] != null)
                    {
                        Object.Destroy(pool.freeObjects[i]);
                    }
                }
            }
            pools.Clear();
            owners.Clear();
        }

        private Pool CreatePool(string poolName, int initialPoolSize, Type poolObjectType, bool autoResize)
        {
            GameObject prefab = Resources.Load(poolName) as GameObject;
            // A missing prefab is allowed only when poolObjectType is given. Objects are then
            // empty GameObjects carrying that component.
            if (prefab == null && poolObjectType == null)
            {
                Debug.LogError("对象池资源不存在 -- " + poolName);
                return null;
            }
            Pool pool = new Pool();
            pool.name = poolName;
            pool.prefab = prefab;
            pool.poolObjectType = poolObjectType;
            // An initialPoolSize of 0 or less becomes 1, so at least one object is prebuilt.
            pool.size = Mathf.Max(initialPoolSize, 1);
            pool.autoResize = autoResize;
            // Dictionary.Add throws on a duplicate name. GetObjectFromPool only calls this after
            // its lookup missed.
            pools.Add(poolName, pool);

            for (int i = 0; i < pool.size; i++)
            {
                GameObject go = CreateObject(pool);
                SetPooled(go, true);
                go.SetActive(false);
                pool.freeObjects.Add(go);
            }
            return pool;
        }

        private GameObject CreateObject(Pool pool)
        {
            GameObject go;
            if (pool.prefab != null)
            {
                go = Object.Instantiate(pool.prefab);
                go.name = pool.prefab.name;
            }
            else
            {
                // Uses the text after the last '/'. "Units/Archer" gives "Archer"; with no '/',
                // LastIndexOf returns -1 and the whole name is kept.
                go = new GameObject(pool.name.Substring(pool.name.LastIndexOf('/') + 1));
            }
            if (pool.poolObjectType != null && go.GetComponent(pool.poolObjectType) == null)
            {
                go.AddComponent(pool.poolObjectType);
            }
            // Every created object is registered here, both prebuilt and extra, so it can be
            // returned to this pool.
            owners[go] = pool;
            // InitOnce runs once per created object. This includes the component just added, when
            // that type derives from PoolObject.
            PoolObject[] poolObjects = go.GetComponents<PoolObject>();
            for (int i = 0; i < poolObjects.Length; i++)
            {
                poolObjects[i].InitOnce();
            }
            return go;
        }

        /// <summary>
        /// 取出池里闲置的对象，已被销毁的（比如随场景一起销毁）直接丢掉
        /// </summary>
        private GameObject TakeFreeObject(Pool pool)
        {
            while (pool.freeObjects.Count > 0)
            {
                // Taking from the end makes reuse last-in, first-out and removal cheap.
                int last = pool.freeObjects.Count - 1;
                GameObject go = pool.freeObjects[last];
                pool.freeObjects.RemoveAt(last);
                // A destroyed GameObject compares equal to null here, so it is skipped and the
                // loop tries the next one.
                if (go != null)
                {
                    return go;
                }
            }
            return null;
        }

        private void SetPooled(GameObject go, bool value)
        {
            PoolObject[] poolObjects = go.GetComponents<PoolObject>();
            for (int i = 0; i < poolObjects.Length; i++)
            {
                poolObjects[i].isPooled = value;
            }
        }
    }
}
