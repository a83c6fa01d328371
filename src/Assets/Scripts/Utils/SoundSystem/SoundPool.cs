/*
 * Keeps a stack of inactive SoundContainer copies of one prefab under this object. GeneratePool
 * must run first, because it sets the prefab that CreateContainer copies; it prebuilds count
 * containers by passing them through ReturnToPool. GetFormPool pops a free container, or builds a
 * new one when the stack is empty, and moves it under the caller's parent before activating it.
 * ReturnToPool deactivates it and moves it back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Utils.SoundSystem
{
    /// <summary>
    /// Inactive SoundContainers kept under this object; a new one is made when none is free.
    /// </summary>
    public sealed class SoundPool : MonoBehaviour
    {
        private readonly Stack<SoundContainer> m_freeContainers = new Stack<SoundContainer>();

        private GameObject m_prefab;

        public void GeneratePool(int count, GameObject prefab)
        {
            m_prefab = prefab;
            for (int i = 0; i < count; i++)
            {
                ReturnToPool(CreateContainer());
            }
        }

        public SoundContainer GetFormPool(Transform parent)
        {
            // The pool has no upper bound: a container built here joins the stack only once it is
            // returned.
            var container = m_freeContainers.Count > 0 ? m_freeContainers.Pop() : CreateContainer().GetComponent<SoundContainer>();
            container.transform.SetParent(parent, false);
            container.gameObject.SetActive(true);
            return container;
        }

        public void ReturnToPool(GameObject container)
        {
            container.SetActive(false);
            // Moving a returned container back under the pool means destroying its former parent
            // no longer takes the container with it.
            container.transform.SetParent(transform, false);
            m_freeContainers.Push(container.GetComponent<SoundContainer>());
        }

        private GameObject CreateContainer()
        {
            var container = Instantiate(m_prefab, transform);
            container.SetActive(false);
            return container;
        }
    }
}
