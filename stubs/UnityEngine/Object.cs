// Stand-in for the engine (not on these machines): Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with just the members the game's scripts call, plus
// FindObjectsOfType and Transform.SetParent for the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        /// <summary>False when null or destroyed.</summary>
        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        /// <summary>
        /// The object is destroyed at once, so later code in the same frame already sees it as
        /// destroyed; Unity delays Destroy until after the current frame's update.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    Destroy(child.gameObject);
                foreach (Component component in go.components)
                    component.destroyed = true;
                SceneManager.objects.Remove(go);
            }
            else if (obj is Component component)
                component.gameObject.components.Remove(component);
            obj.destroyed = true;
        }

        /// <summary>Every component of type T on an active object, oldest object first.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            SceneManager.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();

        public static Object FindObjectOfType(Type type) => FindObjectsOfType<Component>().LastOrDefault(type.IsInstanceOfType);

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject copy = Clone(original as GameObject, null);
            copy.name = original.name + "(Clone)";
            foreach (MonoBehaviour behaviour in copy.transform.GetComponentsInChildren<MonoBehaviour>())
                SceneManager.Created(behaviour);
            return copy as T;
        }

        static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.SetParent(parent);
            foreach (Component component in original.components.Where(c => c is not Transform))
            {
                // This is a shallow copy: fields that point at the original's children or
                // components still point there in the clone, whereas Unity redirects references
                // inside the copied hierarchy to the copies.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                    behaviour.awoken = behaviour.started = false;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform.children)
                Clone(child.gameObject, copy.transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            SceneManager.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            SceneManager.Created(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

        static IEnumerable<GameObject> Active => SceneManager.objects.Where(go => go.activeInHierarchy);

        public static GameObject Find(string name) => Active.FirstOrDefault(go => go.name == name);

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject FindGameObjectWithTag(string tag) => Active.FirstOrDefault(go => go.tag == tag);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Active.Where(go => go.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Component GetComponent(string type) => gameObject.GetComponent(type);

        public T[] GetComponentsInChildren<T>() =>
            gameObject.components.OfType<T>()
                .Concat(transform.children.Where(c => c.gameObject.active).SelectMany(c => c.GetComponentsInChildren<T>()))
                .ToArray();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)SceneManager.Method(GetType(), methodName).Invoke(this, null));

        public void StartCoroutine(IEnumerator routine) => SceneManager.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public void Rotate(Vector3 angles) => Rotate(angles.x, angles.y, angles.z);

        public void Rotate(float x, float y, float z) =>
            eulerAngles = new Vector3(eulerAngles.x + x, eulerAngles.y + y, eulerAngles.z + z);

        /// <summary>Turns to face the target; every rotation here is a yaw.</summary>
        public void LookAt(Transform target) =>
            rotation = Quaternion.Euler(0, (float)(Math.Atan2(target.position.x - position.x, target.position.z - position.z) * 180 / Math.PI), 0);

        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

        public void SetParent(Transform newParent)
        {
            // The old parent keeps this transform in its children list, unlike Unity, where
            // reparenting removes it from the old parent.
            parent = newParent;
            parent?.children.Add(this);
        }
    }
}
