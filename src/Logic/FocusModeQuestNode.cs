/*
 * Moves a quest forward when the player looks at a tracks object up close while camera focus mode
 * is on. OnInitialize must run before OnEnabled, because it gets the camera and time managers that
 * later steps use. OnEnabled finds the tracks object by its GUID and subscribes to focus mode
 * changes. The focus handler then adds or removes the tick handler on the time manager's custom
 * tick. On each tick, PublishOnProcess is called only when both the distance check and the camera
 * view check pass.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Time.Logic;
using UnityEngine;
using Zenject;

namespace ElleLia.VF.Visualization.Logic
{
    public class FocusModeQuestNode : QuestNode
    {
        /// <summary>
        /// Compared with the world-space distance between the player and the tracks. With the
        /// default of 10, a player 12 units away is ignored on that tick.
        /// </summary>
        [SerializeField] private float _distanceCheck = 10f;

        /// <summary>
        /// Must be a string that System.Guid can parse; the Guid constructor throws on an empty or
        /// badly formed value.
        /// </summary>
        [SerializeField] private string _tracksGUID = "";

        private static readonly string _key = "focus_mode";

        private ICameraSceneManager _cameraManager;
        private ITimeProjectManager _timeManager;

        private IObjectContainer _tracksContainer;
        private Collider _tracksCollider;

        protected override void OnInitialize(IObjectContainer p_playerContainer)
        {
            _cameraManager = p_playerContainer.Scene.GetElement<ICameraSceneManager>(true);
            _timeManager = p_playerContainer.Scene.Project.GetElement<ITimeProjectManager>(true);
        }

        protected override void OnEnabled(IObjectContainer p_playerContainer)
        {
            var x_objects = p_playerContainer.Scene.Objects;

            System.Guid x_tracksGuid = new System.Guid(_tracksGUID);

            foreach (var x_container in x_objects)
            {
                if (x_container.Guid == x_tracksGuid)
                {
                    _tracksContainer = x_container;
                    // The first container with a matching GUID is used.
                    break;
                }
            }

            // If no container matches, focus mode changes are never subscribed to, so this node
            // cannot progress.
            if (_tracksContainer == null)
            {
                Debug.LogError("Cannot find tracks object on scene with GUID: " + _tracksGUID);
                return;
            }

            _tracksCollider = _tracksContainer.GameObject.GetComponent<Collider>();
            _cameraManager.OnFocusModeChanged += FocusModeChangedHandler;
        }

        protected override void OnDisabled(IObjectContainer p_playerContainer)
        {
            _cameraManager.OnFocusModeChanged -= FocusModeChangedHandler;
            // Removes both handlers; removing a handler that was never added has no effect on a C#
            // event.
            _timeManager.OnCustomTick -= TickHandler;
        }

        private void FocusModeChangedHandler()
        {
            if (!_cameraManager.IsFocusModeOn)
            {
                _timeManager.OnCustomTick -= TickHandler;
            }
            else
            {
                _timeManager.OnCustomTick += TickHandler;
            }
        }

        private void TickHandler()
        {
            Vector3 x_playerPosition = PlayerContainer.GameObject.transform.position;
            Vector3 x_tracksPosition = _tracksContainer.GameObject.transform.position;

            if (Vector3.Distance(x_playerPosition, x_tracksPosition) > _distanceCheck)
            {
                return;
            }

            // TestPlanesAABB is true when the collider bounds lie inside or cross the main
            // camera's frustum, so a partly visible object still counts.
            if (!GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(Camera.main), _tracksCollider.bounds))
            {
                return;
            }

            PublishOnProcess();
        }

        public override string GetObjectiveText()
        {
            // Looks up the "focus_mode" key in the "Quests" localization table.
            return LocalizationManager.GetLocalizedText("Quests", _key);
        }

        protected override string SaveRegisterGuid()
        {
            return null;
        }
    }
}
