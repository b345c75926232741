// Replacement for the spawn-pool library: pools register under their object's name; despawned
// copies are kept and handed back before a new copy is made.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
    public static Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
}

public class SpawnPool : MonoBehaviour
{
    Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
    List<Transform> despawned = new List<Transform>();

    void Awake()
    {
        PoolManager.Pools[gameObject.name] = this;
    }

    public Transform Spawn(Transform prefab)
    {
        Transform t = despawned.Find(d => prefabOf[d] == prefab);
        if (t != null)
        {
            despawned.Remove(t);
        }
        else
        {
            t = (Transform)Instantiate(prefab);
            prefabOf[t] = prefab;
        }
        t.parent = transform;
        t.gameObject.SetActive(true);
        return t;
    }

    public void Despawn(Transform t)
    {
        t.gameObject.SetActive(false);
        if (!despawned.Contains(t))
        {
            despawned.Add(t);
        }
    }
}
