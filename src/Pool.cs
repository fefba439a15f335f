/*
 * Recycles MonoBehaviour instances of one prefab, using a dictionary that flags whether each one
 * is in use. A pool must come from CreatePool, because a pool made any other way stays
 * uninitialized and GetObject returns null. GetObject hands out a free instance, or a newly
 * instantiated one, and marks it used, but does not activate it. DeactiveFromPool only marks the
 * instance free again, so showing and hiding the GameObject is up to the caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool<T> where T : MonoBehaviour
{
    private Dictionary<T, bool> m_objects = new Dictionary<T, bool>();

    private GameObject m_prefab;

    private Transform m_parent;

    private bool m_initialized;

    public static Pool<T> CreatePool(List<T> preInstanciated,
                                     GameObject prefab, Transform parent)
    {
        Pool<T> pool = new Pool<T>();

        pool.m_parent = parent;
        pool.m_prefab = prefab;

        foreach (var item in preInstanciated)
        {
            pool.m_objects[item] = false;

            item.gameObject.SetActive(false);
        }
        pool.m_initialized = true;

        return pool;
    }

    public T GetObject()
    {
        if (!m_initialized)
        {
            Debug.Log("POOL NOT INITIALIZED");
            return null;
        }

        T obj = null;
        foreach (var item in m_objects.Keys)
        {
            if (!m_objects[item])
            {
                obj = item;
                // The loop stops right after this write, so the key enumeration is never advanced
                // after the dictionary has changed.
                m_objects[item] = true;
                break;
            }
        }

        if (obj == null)
        {
            GameObject go = GameObject.Instantiate(m_prefab);
            obj = go.GetComponent<T>();
            // Passing false keeps the prefab's local position, rotation and scale under the new
            // parent.
            go.transform.SetParent(m_parent, false);

            m_objects[obj] = true;
        }

        return obj;
    }

    public void DeactiveFromPool(T obj)
    {
        if (!m_initialized)
        {
            Debug.Log("POOL NOT INITIALIZED");
        }

        if (m_objects.ContainsKey(obj))
        {
            m_objects[obj] = false;
        }
    }

    public void DeactivateWholePool()
    {
        // The keys are copied first so the flag writes below never happen while the dictionary
        // itself is being enumerated.
        List<T> list = new List<T>();

        list.AddRange(m_objects.Keys);

        foreach (var obj in list)
        {
            m_objects[obj] = false;
            obj.gameObject.SetActive(false);
        }
    }
}
