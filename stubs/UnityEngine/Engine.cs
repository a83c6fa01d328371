// Stand-in for the Unity player loop: the objects of the scene, the life-cycle messages, the frame
// step that the host calls, coroutines, box contacts, deferred destruction and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(int, int)> s_Contacts = new HashSet<(int, int)>();
        private static Func<IEnumerable<GameObject>> s_SceneBuilder;
        private static bool s_LoadPending;

        /// <summary>The host's part of a scene load: builds the scene's roots, inactive, and returns them.</summary>
        public static void SetSceneBuilder(Func<IEnumerable<GameObject>> builder) => s_SceneBuilder = builder;

        /// <summary>Takes a GameObject out of the scene, as a prefab asset is: it is never woken, found or touched.</summary>
        public static GameObject MakeAsset(GameObject prefab)
        {
            prefab.transform.Subtree(true).ToList().ForEach(t => t.gameObject.m_InScene = false);
            return prefab;
        }

        internal static void Register(GameObject go) => s_Objects.Add(go);

        internal static IEnumerable<T> Components<T>()
            => s_Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.m_Components.OfType<T>()).ToList();

        private static List<MonoBehaviour> Behaviours()
            => s_Objects.Where(go => go.activeInHierarchy && !go.m_PendingDestroy)
                .SelectMany(go => go.m_Components.OfType<MonoBehaviour>()).ToList();

        internal static void Send(MonoBehaviour behaviour, string message, object argument = null)
        {
            var key = (behaviour.GetType(), message);
            if (!s_Messages.TryGetValue(key, out var method))
            {
                for (var type = behaviour.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                }
                s_Messages[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                // A message that returns IEnumerator, such as a coroutine Start, is only called,
                // and its enumerator is dropped. Unity would run it as a coroutine.
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour mb && component.gameObject.activeInHierarchy)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
                if (mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    Send(mb, "OnEnable");
                }
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value)
            {
                return;
            }
            var subtree = go.transform.Subtree(true).Select(t => t.gameObject).ToList();
            var before = subtree.Select(g => g.activeInHierarchy).ToArray();
            go.m_ActiveSelf = value;
            Notify(subtree, before);
        }

        /// <summary>Activates the roots of a newly built scene together, as a scene load does: every
        /// object is active before the first Awake.</summary>
        public static void ActivateScene(IEnumerable<GameObject> roots)
        {
            var subtree = roots.SelectMany(r => r.transform.Subtree(true)).Select(t => t.gameObject).ToList();
            var before = subtree.Select(g => g.activeInHierarchy).ToArray();
            roots.ToList().ForEach(r => r.m_ActiveSelf = true);
            Notify(subtree, before);
        }

        internal static void Notify(List<GameObject> objects, bool[] before)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                var go = objects[i];
                if (go.activeInHierarchy == before[i])
                {
                    continue;
                }
                foreach (var mb in go.m_Components.OfType<MonoBehaviour>().ToList())
                {
                    if (before[i])
                    {
                        if (mb.m_Awoken && mb.enabled)
                        {
                            Send(mb, "OnDisable");
                        }
                        mb.StopAllCoroutines();
                    }
                    else if (go.activeInHierarchy && !mb.m_Destroyed)
                    {
                        if (!mb.m_Awoken)
                        {
                            mb.m_Awoken = true;
                            Send(mb, "Awake");
                        }
                        if (mb.enabled && go.activeInHierarchy && !mb.m_Destroyed)
                        {
                            Send(mb, "OnEnable");
                        }
                    }
                }
            }
        }

        internal static void Step(MonoBehaviour owner, Coroutine coroutine)
        {
            try
            {
                if (!coroutine.m_Routine.MoveNext())
                {
                    owner.m_Coroutines.Remove(coroutine);
                    return;
                }
            }
            catch (Exception e)
            {
                owner.m_Coroutines.Remove(coroutine);
                Debug.LogException(e);
                return;
            }
            coroutine.m_WakeFrame = Time.frameCount + 1;
            // Any yielded value other than WaitForSeconds waits exactly one frame. That includes a
            // nested coroutine and WaitForEndOfFrame, which in Unity wait for the nested routine
            // or for the end of the frame.
            coroutine.m_WakeTime = coroutine.m_Routine.Current is WaitForSeconds wait ? Time.time + wait.m_Seconds : 0;
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj == null)
            {
                return;
            }
            if (!immediate)
            {
                obj.m_PendingDestroy = true;
                s_PendingDestroy.Add(obj);
                return;
            }
            if (obj is GameObject go)
            {
                var subtree = go.transform.Subtree(true).Select(t => t.gameObject).ToList();
                var before = subtree.Select(g => g.activeInHierarchy).ToArray();
                subtree.ForEach(g => g.m_InScene = false);
                Notify(subtree, before);
                foreach (var g in subtree)
                {
                    g.m_Components.ToList().ForEach(c => DestroyComponent(c));
                    g.m_Destroyed = true;
                    s_Objects.Remove(g);
                }
                go.transform.parent?.m_Children.Remove(go.transform);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour mb && mb.m_Awoken && mb.isActiveAndEnabled)
                {
                    Send(mb, "OnDisable");
                }
                DestroyComponent(component);
                component.gameObject.m_Components.Remove(component);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
            {
                mb.StopAllCoroutines();
                Send(mb, "OnDestroy");
            }
            component.m_Destroyed = true;
        }

        /// <summary>SceneManager.LoadScene: carried out at the start of the next frame.</summary>
        internal static void RequestLoad() => s_LoadPending = true;

        private static void LoadScene()
        {
            s_LoadPending = false;
            foreach (var root in s_Objects.Where(go => go.m_InScene && go.transform.parent == null && !go.m_KeepOnLoad).ToList())
            {
                Destroy(root, true);
            }
            s_Contacts.Clear();
            if (s_SceneBuilder != null)
            {
                ActivateScene(s_SceneBuilder().ToList());
            }
        }

        /// <summary>One frame of Time.deltaTime: Start, Update, coroutines, animation and audio,
        /// LateUpdate, contacts, OnGUI, then the destructions asked for during the frame.</summary>
        public static void Frame()
        {
            if (s_LoadPending)
            {
                LoadScene();
            }
            // Objects made during Start are started in the same frame; one that an earlier Start
            // deactivated is not.
            for (var fresh = Behaviours().Where(NeedsStart).ToList(); fresh.Count > 0; fresh = Behaviours().Where(NeedsStart).ToList())
            {
                foreach (var mb in fresh.Where(NeedsStart))
                {
                    mb.m_Started = true;
                    Send(mb, "Start");
                }
            }
            Run("Update");
            foreach (var mb in Behaviours())
            {
                foreach (var coroutine in mb.m_Coroutines.ToList())
                {
                    if (mb.m_Coroutines.Contains(coroutine) && Time.frameCount >= coroutine.m_WakeFrame && Time.time >= coroutine.m_WakeTime)
                    {
                        Step(mb, coroutine);
                    }
                }
            }
            foreach (var component in Components<Component>().Where(c => !(c is Behaviour b) || b.enabled))
            {
                component.Tick(Time.deltaTime);
            }
            Run("LateUpdate");
            // There is no FixedUpdate, and contacts are found only after LateUpdate. Unity steps
            // physics and sends OnTriggerEnter and OnCollisionEnter before Update.
            Contacts();
            GUI.s_Labels.Clear();
            Run("OnGUI");
            foreach (var obj in s_PendingDestroy.ToList())
            {
                Destroy(obj, true);
            }
            s_PendingDestroy.Clear();
            Input.EndFrame();
            Time.frameCount++;
            Time.time += Time.deltaTime;
        }

        private static bool NeedsStart(MonoBehaviour mb) => !mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled && !mb.m_Destroyed;

        private static void Run(string message)
        {
            foreach (var mb in Behaviours())
            {
                if (mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed)
                {
                    Send(mb, message);
                }
            }
        }

        /// <summary>
        /// Only enabled BoxColliders are tested, and only Enter messages are sent. Unlike Unity,
        /// there are no Stay or Exit messages for triggers or collisions. A pair that separates and
        /// touches again sends Enter again.
        /// </summary>
        private static void Contacts()
        {
            var colliders = Components<BoxCollider>().Where(c => c.enabled).ToList();
            var current = new HashSet<(int, int)>();
            var entered = new List<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if ((bodyA == null && bodyB == null) || bodyA == bodyB || !a.Overlaps(b))
                    {
                        continue;
                    }
                    var key = a.m_InstanceID < b.m_InstanceID ? (a.m_InstanceID, b.m_InstanceID) : (b.m_InstanceID, a.m_InstanceID);
                    current.Add(key);
                    if (!s_Contacts.Contains(key))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            s_Contacts = current;
            foreach (var (a, b) in entered)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                SendContact(a.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : new Collision(b));
                SendContact(b.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? a : new Collision(a));
            }
        }

        private static void SendContact(GameObject go, string message, object argument)
        {
            foreach (var mb in go.m_Components.OfType<MonoBehaviour>().ToList())
            {
                if (go.activeInHierarchy && !mb.m_Destroyed)
                {
                    Send(mb, message, argument);
                }
            }
        }
    }

    /// <summary>Instantiate: copies a GameObject with its children and components, field by field as
    /// Unity serializes them, pointing references inside the copied hierarchy at their copies.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            var all = copy.transform.Subtree(true).Select(t => t.gameObject).ToList();
            all.ForEach(go =>
            {
                go.m_InScene = parent == null || parent.gameObject.m_InScene;
                Engine.Register(go);
            });
            var transform = copy.transform;
            // When a position is given, the copy is not attached to parent. Unity's Instantiate
            // with position, rotation and parent puts the copy under parent.
            if (position.HasValue)
            {
                transform.position = position.Value;
                transform.rotation = rotation.Value;
            }
            else if (parent != null)
            {
                transform.AttachRaw(parent);
                if (worldPositionStays)
                {
                    transform.position = source.transform.position;
                    transform.rotation = source.transform.rotation;
                }
            }
            Engine.Notify(all, new bool[all.Count]);
            return original is GameObject ? copy : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform)
            {
                m_ActiveSelf = source.m_ActiveSelf,
                layer = source.layer,
            };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.m_Components.Skip(1))
            {
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            }
            foreach (var child in source.transform.m_Children)
            {
                CloneTree(child.gameObject, map).transform.AttachRaw(copy.transform);
            }
            return copy;
        }

        internal static bool IsSerialized(FieldInfo field)
            => !field.IsStatic && !field.IsInitOnly && !field.IsNotSerialized
               && (field.IsPublic || field.IsDefined(typeof(SerializeField))) && IsSerializable(field.FieldType);

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            // Any struct passes this test. Unity serializes a custom struct only when it carries
            // [Serializable], so such a struct field is copied here but would be reset in Unity.
            return type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                   || (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                       && !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly);
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null field stays null in the copy. Unity serializes a field of a
                // [Serializable] class as a fresh instance, never null.
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var copy) ? copy : obj;
                case string _:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(CopyValue(item, map));
                    }
                    return newList;
            }
            var type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }
            var instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, instance, map);
            return instance;
        }
    }
}
