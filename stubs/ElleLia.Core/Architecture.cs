// Stand-in for the maker's core framework (ElleLia.Core), not to be had: containers that hold, initialize, tick and dispose their elements.
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// A part that lives in a container; the container initializes, ticks and disposes it.
    /// </summary>
    public interface IContainerElement
    {
        void InitializeElement();
        void DisposeElement();
        void TickElement() { }
    }

    public interface IContainer
    {
        /// <summary>
        /// The first element of type T; when p_required and there is none, throws naming T.
        /// </summary>
        T GetElement<T>(bool p_required = false);
        void AddElement(IContainerElement p_element);
    }

    public interface IProjectContainer : IContainer
    {
        IObjectContainer Player { get; }
    }

    public interface ISceneContainer : IContainer
    {
        IProjectContainer Project { get; }
        List<IObjectContainer> Objects { get; }
    }

    public interface IObjectContainer : IContainer
    {
        ISceneContainer Scene { get; }
        Guid Guid { get; }
        GameObject GameObject { get; }
        bool IsPlayer { get; }
    }

    /// <summary>
    /// Keeps its elements in the order they were added and runs them in that order.
    /// </summary>
    public abstract class ElementsContainer : IContainer
    {
        private readonly List<IContainerElement> _elements = new List<IContainerElement>();

        public void AddElement(IContainerElement p_element) => _elements.Add(p_element);

        public T GetElement<T>(bool p_required = false)
        {
            foreach (IContainerElement element in _elements)
            {
                if (element is T found)
                {
                    return found;
                }
            }
            return p_required ? throw new InvalidOperationException($"{GetType().Name} has no element of type {typeof(T).Name}") : default;
        }

        public void InitializeElements() => Array.ForEach(_elements.ToArray(), x => x.InitializeElement());
        public void TickElements() => Array.ForEach(_elements.ToArray(), x => x.TickElement());
        public void DisposeElements() => Array.ForEach(_elements.ToArray(), x => x.DisposeElement());
    }

    public class ProjectContainer : ElementsContainer, IProjectContainer
    {
        public IObjectContainer Player { get; set; }
    }

    public class SceneContainer : ElementsContainer, ISceneContainer
    {
        public IProjectContainer Project { get; }
        public List<IObjectContainer> Objects { get; } = new List<IObjectContainer>();

        public SceneContainer(IProjectContainer p_project)
        {
            Project = p_project;
        }
    }

    /// <summary>
    /// The container of one scene object; it adds itself to its scene's objects.
    /// </summary>
    public class ObjectContainer : ElementsContainer, IObjectContainer
    {
        public ISceneContainer Scene { get; }
        public Guid Guid { get; } = Guid.NewGuid();
        public GameObject GameObject { get; }
        public bool IsPlayer { get; }

        public ObjectContainer(ISceneContainer p_scene, GameObject p_gameObject, bool p_isPlayer = false)
        {
            Scene = p_scene;
            GameObject = p_gameObject;
            IsPlayer = p_isPlayer;
            p_scene.Objects.Add(this);
        }
    }
}

namespace ElleLia.Core.Architecture.Logic
{
    public interface ILogicManager<T> : IContainerElement where T : IContainer { }

    /// <summary>
    /// Base of the managers: keeps its container and adds itself to that container's elements.
    /// </summary>
    public abstract class LogicManager<T> where T : IContainer
    {
        public T Container { get; }

        protected LogicManager(T p_container)
        {
            Container = p_container;
            p_container.AddElement((IContainerElement)this);
        }
    }
}
