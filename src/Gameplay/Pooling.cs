using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Keeps unused objects, by their resource path (SpawnResource names every object after its
    /// path), so they can be used again instead of loading a new one.
    /// </summary>
    public class Pooling : MonoBehaviour
    {
        private Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();

        // put an object away, inactive and under the pool
        public bool AddObjectToPool(GameObject o)
        {
            if (o == null) return false;

            if (!this.pool.ContainsKey(o.name))
            {
                this.pool.Add(o.name, new List<GameObject>());
            }
            if (!this.pool[o.name].Contains(o))
            {
                this.pool[o.name].Add(o);
            }

            o.SetActive(false);
            o.transform.parent = this.transform;
            return true;
        }

        // a kept object of that path, null if there is none
        public GameObject jx(string path)
        {
            if (!this.pool.ContainsKey(path)) return null;

            List<GameObject> objects = this.pool[path];
            // Objects destroyed while kept are dropped.
            objects.RemoveAll(o => o == null);
            if (objects.Count <= 0) return null;

            return objects[0];
        }

        // take an object out of the pool
        public void jz(GameObject o)
        {
            if (this.pool.ContainsKey(o.name))
            {
                this.pool[o.name].Remove(o);
            }
            o.transform.parent = null;
            // A reused shot, unit or AI starts over: their Reset restores what the last use
            // changed.
            o.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
        }
    }
}
