using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utils.Pools
{
    /// <summary>
    /// Inactive copies of several prefabs, handed out from a randomly chosen prefab and taken back
    /// for reuse.
    /// </summary>
    public abstract class RandomPool<T> : MonoBehaviour where T : MonoBehaviour, IRandomPoolable
    {
        private readonly List<GameObject> _prefabs = new List<GameObject>();

        private readonly List<Stack<T>> _freeObjects = new List<Stack<T>>();

        public void GeneratePool(int count, List<GameObject> prefabs)
        {
            foreach (var prefab in prefabs)
            {
                _prefabs.Add(prefab);
                _freeObjects.Add(new Stack<T>());
                for (int i = 0; i < count; i++)
                {
                    _freeObjects[_prefabs.Count - 1].Push(CreateObject(_prefabs.Count - 1));
                }
            }
        }

        /// <summary>
        /// A new copy is made when every copy of the chosen prefab is in use.
        /// </summary>
        public T GetFormPool(Transform parent)
        {
            var index = Random.Range(0, _prefabs.Count);
            var poolObject = _freeObjects[index].Count > 0 ? _freeObjects[index].Pop() : CreateObject(index);
            poolObject.transform.SetParent(parent, false);
            poolObject.transform.position = parent.position;
            poolObject.gameObject.SetActive(true);
            return poolObject;
        }

        public void ReturnToPool(GameObject poolObject, int index)
        {
            poolObject.SetActive(false);
            _freeObjects[index].Push(poolObject.GetComponent<T>());
        }

        private T CreateObject(int index)
        {
            var poolObject = Instantiate(_prefabs[index], transform);
            poolObject.SetActive(false);
            var component = poolObject.GetComponent<T>();
            component.Index = index;
            return component;
        }
    }
}
