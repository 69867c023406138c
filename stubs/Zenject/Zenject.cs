// Stand-in for Zenject: a small working container that builds classes through their constructors.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Asks for the binding with the given id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class InjectAttribute : Attribute
    {
        public object Id { get; set; }
    }

    /// <summary>
    /// A scene component that adds its bindings to the container the scene context hands it.
    /// </summary>
    public abstract class MonoInstaller : MonoBehaviour
    {
        public DiContainer Container { get; set; }

        public abstract void InstallBindings();
    }

    public class DiContainer
    {
        private readonly List<Binding> _bindings = new List<Binding>();

        public Binding Bind<TContract>()
        {
            Binding binding = new Binding(typeof(TContract));
            _bindings.Add(binding);
            return binding;
        }

        public T Resolve<T>() => (T)Resolve(typeof(T), null);

        /// <summary>
        /// Builds every binding marked NonLazy, as the scene context does after the installers ran.
        /// </summary>
        public void ResolveRoots()
        {
            foreach (Binding binding in _bindings.Where(x => x.IsNonLazy).ToArray())
            {
                binding.GetInstance(this);
            }
        }

        internal object Resolve(Type p_type, object p_id)
        {
            Binding binding = _bindings.FirstOrDefault(x => x.Contract == p_type && Equals(x.Id, p_id));
            if (binding == null)
            {
                throw new InvalidOperationException($"Unable to resolve '{p_type.Name}'" + (p_id == null ? "" : $" with id '{p_id}'"));
            }
            return binding.GetInstance(this);
        }
    }

    /// <summary>
    /// One binding of a contract type, set up by chained calls.
    /// </summary>
    public class Binding
    {
        #region Variables
        internal readonly Type Contract;
        internal object Id;
        internal bool IsNonLazy;
        private Type _concrete;
        private object _instance;
        private bool _hasInstance;
        private bool _single;
        private object[] _arguments = Array.Empty<object>();
        #endregion

        internal Binding(Type p_contract)
        {
            Contract = p_contract;
            _concrete = p_contract;
        }

        #region Methods
        public Binding WithId(object p_id) { Id = p_id; return this; }
        public Binding To<TConcrete>() { _concrete = typeof(TConcrete); return this; }
        public Binding FromInstance(object p_instance) { _instance = p_instance; _hasInstance = true; return this; }
        public Binding AsSingle() { _single = true; return this; }
        public Binding WithArguments(params object[] p_arguments) { _arguments = p_arguments; return this; }
        public void NonLazy() => IsNonLazy = true;

        internal object GetInstance(DiContainer p_container)
        {
            if (_hasInstance)
            {
                return _instance;
            }
            object built = Build(p_container);
            _hasInstance = _single;
            _instance = built;
            return built;
        }

        /// <summary>
        /// Fills each constructor parameter from the binding with its [Inject] id, else from an unused
        /// WithArguments value of its type, else from the binding of its type.
        /// </summary>
        private object Build(DiContainer p_container)
        {
            ConstructorInfo constructor = _concrete.GetConstructors().OrderByDescending(x => x.GetParameters().Length).First();
            List<object> unused = new List<object>(_arguments);
            object[] values = constructor.GetParameters().Select(parameter =>
            {
                object id = parameter.GetCustomAttribute<InjectAttribute>()?.Id;
                object argument = id == null ? unused.FirstOrDefault(parameter.ParameterType.IsInstanceOfType) : null;
                if (argument == null)
                {
                    return p_container.Resolve(parameter.ParameterType, id);
                }
                unused.Remove(argument);
                return argument;
            }).ToArray();
            return constructor.Invoke(values);
        }
        #endregion
    }
}
