/*
 * Gives UI panel controllers a shared base: each gets a SceneContainer of services and a
 * PanelReferences of scene objects through one struct, and hiding the panel is the default dispose
 * step. PanelElement makes list rows by cloning a template under its own transform and tracks them
 * so they can be read or destroyed later. SceneContainer finds services by type among the objects
 * it was built with and keeps a link to an outer container in Project.
 */
using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
    public struct PanelControllerBaseData
    {
        public SceneContainer SceneContainer;
        public PanelReferences PanelReferences;
    }

    public abstract class PanelController
    {
        protected PanelController(ref PanelControllerBaseData p_baseData)
        {
            SceneContainer = p_baseData.SceneContainer;
            PanelReferences = p_baseData.PanelReferences;
        }

        protected SceneContainer SceneContainer { get; }
        protected PanelReferences PanelReferences { get; }

        public abstract void OnStart();

        public virtual void OnDispose()
        {
            ShowHidePanel(false);
        }

        public virtual void OnLocaleChanged() { }

        /// <summary>
        /// Toggles the GameObject that owns PanelTransform, which need not be the one holding
        /// PanelReferences.
        /// </summary>
        protected void ShowHidePanel(bool p_show)
        {
            PanelReferences.PanelTransform.gameObject.SetActive(p_show);
        }
    }

    public class PanelReferences : MonoBehaviour
    {
        public RectTransform PanelTransform;
        public PanelElement[] PanelElements;
    }

    public class PanelElement : MonoBehaviour
    {
        public RectTransform Template;
        public List<RectTransform> RuntimeElements = new List<RectTransform>();

        /// <summary>
        /// Each clone is parented under this element and kept in RuntimeElements, which is the only
        /// record of which rows exist.
        /// </summary>
        public RectTransform AddRuntimeElement()
        {
            RectTransform element = Instantiate(Template, transform);
            RuntimeElements.Add(element);
            return element;
        }

        public void DestroyRuntimeElement(RectTransform p_element)
        {
            // The row leaves the list before it is destroyed; a row that is not in the list is
            // still destroyed.
            RuntimeElements.Remove(p_element);
            Destroy(p_element.gameObject);
        }
    }

    public class SceneContainer
    {
        private readonly object[] _elements;

        public SceneContainer(SceneContainer p_project, params object[] p_elements)
        {
            Project = p_project;
            _elements = p_elements;
        }

        public SceneContainer Project { get; }

        /// <summary>
        /// Returns the first element assignable to T, in constructor argument order. When none
        /// matches, it throws if required and otherwise returns default(T). Only this container's
        /// own elements are searched, never those of Project.
        /// </summary>
        public T GetElement<T>(bool p_required)
        {
            T element = _elements.OfType<T>().FirstOrDefault();

            if (element == null && p_required)
                throw new InvalidOperationException($"No {typeof(T).Name} in the container.");

            return element;
        }
    }
}
