using ElleLia.Core.Effects.Data;
using System;
using UnityEngine;

namespace ElleLia.VF.Visualization.Data
{
    /// <summary>
    /// <see cref="ScriptableObject"/> that defines how <see cref="DarkvisionEffect"/> are created.
    /// </summary>
    [CreateAssetMenu(menuName = "Core/Effects/Definitions/Darkvision Effect Definition")]
    public class DarkvisionEffectDefinitionSO : EffectDefinitionSO
    {
        /// <summary>
        /// Tells the effect system to build DarkvisionEffect.Parameters for assets of this
        /// definition.
        /// </summary>
        public override Type ParametersType => typeof(DarkvisionEffect.Parameters);
    }
}
