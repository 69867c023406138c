/*
 * Applies a brightness change for the player when this effect is added, and undoes it when the
 * effect is removed. Both constructors get the post-processing manager from the scene container
 * and the statistics manager from the player. That statistics manager is passed as the publisher
 * when the exposure compensation is set and again when it is reset, so the two requests refer to
 * the same source. Effect data added to any container other than the player's is removed straight
 * away.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Statistics.Logic;
using ElleLia.VF.Visualization.Data;
using static ElleLia.VF.Visualization.Data.DarkvisionEffect;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace ElleLia.VF.Visualization.Logic
{
    /// <summary>
    /// Controller for darkvision effect (effect controller class)
    /// </summary>
    public class DarkvisionEffectController : EffectsController<Data.DarkvisionEffect.Data, DarkvisionEffectDefinitionSO>
    {
        private readonly IPostProcessingSceneManager _postProcessingManager;
        private readonly ISceneContainer _sceneContainer;

        /// <summary>
        /// Used only as the publisher identity in exposure compensation requests, so the set in
        /// OnAdd and the reset in OnRemove match each other.
        /// </summary>
        private readonly IStatisticsObjectManager _playerStats;

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="p_scene">scene object container reference</param>
        /// <param name="p_definition">effect definition</param>
        public DarkvisionEffectController(ISceneContainer p_scene, DarkvisionEffectDefinitionSO p_definition) : base(p_definition)
        {
            _sceneContainer = p_scene;
            _postProcessingManager = _sceneContainer.GetElement<IPostProcessingSceneManager>(true);
            _playerStats = _sceneContainer.Project.Player.GetElement<IStatisticsObjectManager>(true);
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="p_scene">scene object container reference</param>
        public DarkvisionEffectController(ISceneContainer p_scene)
        {
            _sceneContainer = p_scene;
            _postProcessingManager = _sceneContainer.GetElement<IPostProcessingSceneManager>(true);
            _playerStats = _sceneContainer.Project.Player.GetElement<IStatisticsObjectManager>(true);
        }

        /// <summary>
        /// Create darkvision effect data
        /// </summary>
        public override IEffectData CreateEffectData(IObjectContainer p_container, ICondition[] p_conditions, IEffectParameters p_effectParameters)
        {
            // The `as` cast gives null when the parameters are of another type, so the data then
            // holds null parameters.
            return new Data.DarkvisionEffect.Data(p_container, p_conditions, p_effectParameters as Parameters);
        }

        protected override void OnAdd(Data.DarkvisionEffect.Data p_data)
        {
            // Only the player's view is changed; data on any other container is dropped at once
            // and no exposure request is made.
            if (!p_data.Container.IsPlayer)
            {
                RemoveEffectData(p_data);
                return;
            }

            // Override is set, and the change eases in over LerpTime using InOutSine towards the
            // definition's Compensation value.
            ExposureCompensationParams exposureCompensationParams = new()
            {
                Override = true,
                Publisher = _playerStats,
                Duration = p_data.Params.LerpTime,
                Ease = Ease.InOutSine,
                OnComplete = null,
                Compensation = p_data.Params.Compensation
            };
            _postProcessingManager.SetOrEnqueueExposureCompensation(exposureCompensationParams);
        }

        protected override void OnRemove(Data.DarkvisionEffect.Data p_data, bool p_autoRemoved)
        {
            // Returns early for non-player containers, matching OnAdd, which never submits a
            // request for them.
            if (!p_data.Container.IsPlayer)
            {
                return;
            }

            // Passes the same statistics manager that was used as Publisher in OnAdd, so this
            // resets or dequeues that request.
            _postProcessingManager.ResetOrDequeueExposureCompensation(_playerStats);
        }
    }
}
