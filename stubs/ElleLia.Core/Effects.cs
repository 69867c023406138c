// Stand-in for the maker's core framework (ElleLia.Core), not to be had: effect definitions, data, conditions and controllers.
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using UnityEngine;

namespace ElleLia.Core.Effects.Data
{
    public enum AffectionType { Physics }

    public interface IEffectParameters
    {
        IEffectParameters Copy();
    }

    public interface ICondition
    {
        void Save(ISaveRegisterController p_register);
        void Load(ILoadRegisterController p_register);
    }

    /// <summary>
    /// One applied effect: whom it affects, under which conditions, and how it is saved and loaded.
    /// </summary>
    public interface IEffectData
    {
        IObjectContainer Container { get; }
        ICondition[] Conditions { get; }
        AffectionType AffectionType { get; }
        void Save(ISaveRegisterController p_register, EffectsDatabaseSO p_effectsDatabase);
        void Load(ILoadRegisterController p_register, EffectsDatabaseSO p_effectsDatabase, IProjectContainer p_container);
    }

    /// <summary>
    /// A condition that holds an effect for a time; it saves and loads that time in its own register.
    /// </summary>
    [Serializable]
    public class DurationCondition : ICondition
    {
        public float Duration;

        public void Save(ISaveRegisterController p_register) => p_register.SetValue(0u, Duration, true);
        public void Load(ILoadRegisterController p_register) => Duration = p_register.GetValue<float>(0u, true);
    }

    /// <summary>
    /// An asset that defines an effect; its parameters are built from <see cref="ParametersType"/>.
    /// </summary>
    public abstract class EffectDefinitionSO : ScriptableObject
    {
        private IEffectParameters _parameters;

        public abstract Type ParametersType { get; }
        public IEffectParameters Parameters => _parameters ??= (IEffectParameters)Activator.CreateInstance(ParametersType);
    }

    public class EffectsDatabaseSO : ScriptableObject
    {
        public SaveRegistersData SaveRegisters = new SaveRegistersData();

        /// <summary>
        /// The register definitions that saved effect parts are written under, by type.
        /// </summary>
        [Serializable]
        public class SaveRegistersData
        {
            public TypesRegistersData<ICondition> ConditionRegisters = new TypesRegistersData<ICondition>();
        }
    }
}

namespace ElleLia.Core.Effects.Logic
{
    public interface IEffectsController
    {
        bool Handles(EffectDefinitionSO p_definition);
        IEffectData Apply(IObjectContainer p_container, EffectDefinitionSO p_definition, ICondition[] p_conditions);
        void Remove(IEffectData p_data, bool p_autoRemoved);
    }

    /// <summary>
    /// Creates, adds and removes the effects of one definition type, and keeps the active ones.
    /// </summary>
    public abstract class EffectsController<TData, TDef> : IEffectsController where TData : class, IEffectData where TDef : EffectDefinitionSO
    {
        private readonly List<TData> _effects = new List<TData>();
        private readonly TDef _definition;

        protected EffectsController(TDef p_definition)
        {
            _definition = p_definition;
        }

        protected EffectsController() { }

        public abstract IEffectData CreateEffectData(IObjectContainer p_container, ICondition[] p_conditions, IEffectParameters p_effectParameters);
        protected abstract void OnAdd(TData p_data);
        protected abstract void OnRemove(TData p_data, bool p_autoRemoved);

        /// <summary>
        /// Ends an active effect from within the controller; OnRemove is told it was removed automatically.
        /// </summary>
        protected void RemoveEffectData(TData p_data) => Remove(p_data, true);

        /// <summary>
        /// A controller built with a definition handles that definition only, else any of type TDef.
        /// </summary>
        public bool Handles(EffectDefinitionSO p_definition) => p_definition is TDef && (_definition is null || _definition == p_definition);

        public IEffectData Apply(IObjectContainer p_container, EffectDefinitionSO p_definition, ICondition[] p_conditions)
        {
            TData data = (TData)CreateEffectData(p_container, p_conditions, p_definition.Parameters.Copy());
            _effects.Add(data);
            OnAdd(data);
            return data;
        }

        public void Remove(IEffectData p_data, bool p_autoRemoved)
        {
            if (p_data is TData data && _effects.Remove(data))
            {
                OnRemove(data, p_autoRemoved);
            }
        }
    }

    public interface IEffectsSceneManager : ILogicManager<ISceneContainer>
    {
        void AddEffectsController(IEffectsController p_controller);
        IEffectData AddEffect(EffectDefinitionSO p_definition, IObjectContainer p_container, params ICondition[] p_conditions);
        void RemoveEffect(IEffectData p_data);
    }

    /// <summary>
    /// Applies effects to containers through the controller that handles their definition.
    /// </summary>
    public class EffectsSceneManager : LogicManager<ISceneContainer>, IEffectsSceneManager
    {
        private readonly List<IEffectsController> _controllers = new List<IEffectsController>();

        public EffectsSceneManager(ISceneContainer p_container) : base(p_container) { }

        public void AddEffectsController(IEffectsController p_controller) => _controllers.Add(p_controller);

        public IEffectData AddEffect(EffectDefinitionSO p_definition, IObjectContainer p_container, params ICondition[] p_conditions)
        {
            IEffectsController controller = _controllers.FirstOrDefault(x => x.Handles(p_definition))
                ?? throw new InvalidOperationException($"No effects controller handles {p_definition.GetType().Name}");
            return controller.Apply(p_container, p_definition, p_conditions);
        }

        public void RemoveEffect(IEffectData p_data) => _controllers.ForEach(x => x.Remove(p_data, false));

        public void InitializeElement() { }

        public void DisposeElement() => _controllers.Clear();
    }
}
