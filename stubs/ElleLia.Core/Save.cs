// Stand-in for the maker's core framework (ElleLia.Core), not to be had: save registers, held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Save.Data;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    /// <summary>
    /// An asset that names a kind of save register.
    /// </summary>
    public class RegisterDefinitionSO : ScriptableObject { }

    /// <summary>
    /// Pairs the concrete types of T with the register definitions they are saved under.
    /// </summary>
    [Serializable]
    public class TypesRegistersData<T>
    {
        private readonly Dictionary<Type, RegisterDefinitionSO> _registers = new Dictionary<Type, RegisterDefinitionSO>();

        public void AddRegister(Type p_type, RegisterDefinitionSO p_register) => _registers.Add(p_type, p_register);
        public RegisterDefinitionSO GetRegisterByType(Type p_type) => _registers[p_type];
        public Type GetTypeByRegister(RegisterDefinitionSO p_register) => _registers.First(x => x.Value == p_register).Key;
    }
}

namespace ElleLia.Core.Save.Logic
{
    public interface ISaveRegisterController
    {
        /// <summary>
        /// Writes p_value into slot p_slot; an existing value is kept unless p_overwrite.
        /// </summary>
        void SetValue(uint p_slot, object p_value, bool p_overwrite);
        void RemoveAllRuntimeElements();
        Guid CreateRuntimeRegister(RegisterDefinitionSO p_definition);
        void SubscribeRuntimeRegisterSaveCallback(Guid p_register, Action<ISaveRegisterController> p_callback);
    }

    public interface ILoadRegisterController
    {
        RegisterDefinitionSO Definition { get; }

        /// <summary>
        /// Reads slot p_slot; an empty slot throws when p_required, else gives the default.
        /// </summary>
        T GetValue<T>(uint p_slot, bool p_required);
        void SubscribeRuntimeRegisterLoadCallback(Action<ILoadRegisterController> p_callback);
    }

    /// <summary>
    /// A register in memory: values by slot, and runtime registers made under it, each with its save callback.
    /// </summary>
    public class SaveRegister : ISaveRegisterController, ILoadRegisterController
    {
        #region Variables
        private readonly Dictionary<uint, object> _values = new Dictionary<uint, object>();
        private readonly List<SaveRegister> _runtimeRegisters = new List<SaveRegister>();
        private readonly Guid _guid = Guid.NewGuid();
        private Action<ISaveRegisterController> _onSave;
        private Action<ILoadRegisterController> _onLoad;
        #endregion

        public RegisterDefinitionSO Definition { get; }

        public SaveRegister(RegisterDefinitionSO p_definition = null)
        {
            Definition = p_definition;
        }

        #region Methods
        public void SetValue(uint p_slot, object p_value, bool p_overwrite)
        {
            if (p_overwrite || !_values.ContainsKey(p_slot))
            {
                _values[p_slot] = p_value;
            }
        }

        public T GetValue<T>(uint p_slot, bool p_required)
        {
            if (_values.TryGetValue(p_slot, out object value))
            {
                return (T)value;
            }
            return p_required ? throw new KeyNotFoundException($"Register slot {p_slot} is empty") : default;
        }

        public void RemoveAllRuntimeElements() => _runtimeRegisters.Clear();

        public Guid CreateRuntimeRegister(RegisterDefinitionSO p_definition)
        {
            SaveRegister register = new SaveRegister(p_definition);
            _runtimeRegisters.Add(register);
            return register._guid;
        }

        public void SubscribeRuntimeRegisterSaveCallback(Guid p_register, Action<ISaveRegisterController> p_callback)
        {
            _runtimeRegisters.First(x => x._guid == p_register)._onSave += p_callback;
        }

        public void SubscribeRuntimeRegisterLoadCallback(Action<ILoadRegisterController> p_callback) => _onLoad += p_callback;

        /// <summary>
        /// Lets each runtime register's save callback write into it.
        /// </summary>
        public void RunSaveCallbacks() => _runtimeRegisters.ForEach(x => x._onSave?.Invoke(x));

        /// <summary>
        /// Hands each runtime register to the load callbacks once, then drops them.
        /// </summary>
        public void RunLoadCallbacks()
        {
            _runtimeRegisters.ForEach(x => _onLoad?.Invoke(x));
            _onLoad = null;
        }
        #endregion
    }
}
