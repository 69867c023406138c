/*
 * Holds the saved state of a darkvision effect: Data carries the target container, its conditions
 * and a Parameters instance, and moves them through save registers. Save writes the two parameter
 * floats under fixed keys and creates one runtime register per condition, each with a callback
 * that saves that condition. Load reads the same keys and rebuilds the conditions one at a time
 * from load callbacks. Parameters is the serializable pair of values that the definition asset
 * names as its parameters type.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using System;
using UnityEngine;

namespace ElleLia.VF.Visualization.Data
{
    /// <summary>
    /// Sealed class that serves as a namespace for all the objects that support the <see cref="DarkvisionEffectDefinitionSO"/>.
    /// </summary>
    public sealed class DarkvisionEffect
    {
        #region Data Class
        /// <summary>
        /// Data class for the corresponding effect.
        /// </summary>
        public class Data : IEffectData
        {
            #region Variables
            private IObjectContainer _container;
            private ICondition[] _conditions;
            private Parameters _params;
            #endregion
            #region Properties
            public IObjectContainer Container => _container;
            public Parameters Params => _params;
            public ICondition[] Conditions => _conditions;
            public AffectionType AffectionType => AffectionType.Physics;
            #endregion

            #region Constructors
            public Data(IObjectContainer p_container, ICondition[] p_conditions, Parameters p_parameters)
            {
                _container = p_container;
                _conditions = p_conditions;
                _params = p_parameters;
            }

            /// <summary>
            /// Leaves container, conditions and parameters null, so an instance made this way has
            /// no state until Load assigns it.
            /// </summary>
            public Data() { }
            #endregion

            #region Interface Implementations
            public void Save(ISaveRegisterController p_register, EffectsDatabaseSO p_effectsDatabase)
            {
                // Load reads back keys 0u and 1u with the same types, so these keys must change
                // together with Load.
                p_register.SetValue(0u, _params.Compensation, true);
                p_register.SetValue(1u, _params.LerpTime, true);
                // Runtime registers are cleared before new ones are made for the current
                // conditions below.
                p_register.RemoveAllRuntimeElements();
                TypesRegistersData<ICondition> conditionsRegisters = p_effectsDatabase.SaveRegisters.ConditionRegisters;
                foreach (ICondition condition in Conditions)
                {
                    RegisterDefinitionSO registerDefinition = conditionsRegisters.GetRegisterByType(condition.GetType());
                    Guid runtimeRegisterId = p_register.CreateRuntimeRegister(registerDefinition);
                    // Each foreach iteration captures its own condition variable, so each callback
                    // saves its own condition.
                    p_register.SubscribeRuntimeRegisterSaveCallback(runtimeRegisterId, (ISaveRegisterController register) =>
                    {
                        condition.Save(register);
                    });
                }
            }

            public void Load(ILoadRegisterController p_register, EffectsDatabaseSO p_effectsDatabase, IProjectContainer p_container)
            {
                _container = p_container.Player;
                // Starts empty and grows by one in each load callback; with three condition
                // registers it becomes length 1, then 2, then 3.
                _conditions = new ICondition[] { };
                _params = new Parameters();
                _params.Compensation = p_register.GetValue<float>(0u, true);
                _params.LerpTime = p_register.GetValue<float>(1u, true);
                TypesRegistersData<ICondition> registers = p_effectsDatabase.SaveRegisters.ConditionRegisters;
                p_register.SubscribeRuntimeRegisterLoadCallback((ILoadRegisterController register) =>
                {
                    // The condition type is looked up from the register definition and built with
                    // Activator, so every condition type needs a public parameterless constructor.
                    ICondition c = (ICondition)Activator.CreateInstance(registers.GetTypeByRegister(register.Definition));
                    c.Load(register);
                    Array.Resize(ref _conditions, Conditions.Length + 1);
                    _conditions[_conditions.Length - 1] = c;
                });
            }
            #endregion
        }
        #endregion

        #region Parameters Class
        [Serializable]
        public class Parameters : IEffectParameters
        {
            #region Interface Implementations
            /// <summary>
            /// Returns a new instance with both floats copied, so changing the copy leaves the
            /// original untouched.
            /// </summary>
            public IEffectParameters Copy()
            {
                return new Parameters()
                {
                    Compensation = Compensation,
                    LerpTime = LerpTime,
                };
            }
            #endregion
            #region Properties
            /// <summary>
            /// The compensation that should be applied in the exposure compensation effect.
            /// </summary>
            public float Compensation;

            /// <summary>
            /// The time in which this effect should be lerped up/down.
            /// </summary>
            [Min(0f)]
            public float LerpTime = 1f;
            #endregion
        }
        #endregion
    }
}
