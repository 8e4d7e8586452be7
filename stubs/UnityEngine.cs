// Stand-in for the Unity engine, which does not run here: nothing is drawn, no layout is computed.

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Copies only the template's own components, each as a shallow copy, and no children;
        /// Unity clones the whole hierarchy.
        /// </summary>
        public static T Instantiate<T>(T p_original, Transform p_parent) where T : Component
        {
            var copy = new GameObject();
            copy.transform.SetParent(p_parent);
            foreach (var component in p_original.gameObject.Components.Skip(1))
                copy.Add((Component)component.MemberwiseClone());
            return copy.GetComponent<T>();
        }

        /// <summary>
        /// Only detaches the object from its parent; Unity destroys it.
        /// </summary>
        public static void Destroy(GameObject p_gameObject) => p_gameObject.transform.SetParent(null);
    }

    public class GameObject
    {
        internal readonly List<Component> Components = new List<Component>();

        public GameObject() => AddComponent<RectTransform>();

        public Transform transform => (Transform)Components[0];
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool p_value) => activeSelf = p_value;

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component p_component)
        {
            p_component.gameObject = this;
            Components.Add(p_component);
            return p_component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => Components.OfType<T>().Concat(transform.Children.SelectMany(p_child => p_child.gameObject.GetComponentsInChildren<T>())).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();

        public Transform parent { get; private set; }

        public void SetParent(Transform p_parent)
        {
            parent?.Children.Remove(this);
            parent = p_parent;
            parent?.Children.Add(this);
        }
    }

    public class RectTransform : Transform { }

    public class MonoBehaviour : Component { }
}

namespace UnityEngine.UI
{
    public class LayoutGroup : MonoBehaviour { }

    public class Text : MonoBehaviour
    {
        public string text;
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Empty in this stub; Unity recomputes the layout at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform p_layoutRoot) { }
    }
}
