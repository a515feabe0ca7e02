/*
 * Object pool for one prefab, backed by a stack of inactive instances under a shared parent. Get
 * pops an instance or, by default, instantiates a new one, and always returns it active. Free
 * deactivates an instance and pushes it back. Destroy empties the pool; after it, Free destroys
 * what it is given, and Get must not be called.
 */
namespace UnityGame.Utility
{
    using System.Collections;
    using UnityEngine;

    public class Pooler
    {
        /// <summary>
        /// Pre-creates num inactive instances so later Get calls avoid instantiating.
        /// </summary>
        public Pooler(GameObject original, Transform parent, int num)
        {
            _Original = original;
            _Parent = parent;

            for (int i = 0; i < num; i++)
            {
                var go = GameObject.Instantiate(_Original);
                go.transform.SetParent(_Parent, false);
                go.SetActive(false);
                _Stack.Push(go);
            }
        }

        /// <summary>
        /// With noCreate true and an empty pool this returns null instead of growing the pool.
        /// </summary>
        public GameObject Get(bool noCreate = false)
        {
            GameObject go = null;

            if (_Stack.Count > 0)
            {
                go = _Stack.Pop() as GameObject;
            }
            else if (!noCreate)
            {
                go = GameObject.Instantiate(_Original);
                go.transform.SetParent(_Parent, false);
            }

            if (go == null)
            {
                return go;
            }

            go.SetActive(true);

            return go;
        }

        public void Free(GameObject go)
        {
            // After Destroy has nulled the stack, returned objects are destroyed instead of
            // pooled.
            if (this._Stack == null)
            {
                GameObject.Destroy(go);
                return;
            }

            go.SetActive(false);
            // Re-parenting lets objects that were moved elsewhere while in use return under the
            // pool's parent.
            go.transform.SetParent(this._Parent, false);
            this._Stack.Push(go);
        }

        /// <summary>
        /// Only the instances currently in the pool are destroyed; objects handed out by Get stay
        /// alive until freed.
        /// </summary>
        public void Destroy()
        {
            while(_Stack.Count > 0)
            {
                GameObject.Destroy(_Stack.Pop() as GameObject);
            }

            _Stack = null;
            _Parent = null;
            _Original = null;
        }

        private Stack _Stack = new Stack();
        private Transform _Parent;
        private GameObject _Original;
    }
}
