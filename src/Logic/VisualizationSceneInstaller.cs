/*
 * Registers the scene's visualization objects in the Zenject container. BindCamera registers
 * camera-related instances and a CameraSceneManager singleton. BindPostProcessing registers a
 * PostProcessingSceneManager singleton, the global volume and optional lights. Both managers are
 * bound NonLazy, so they are created when the container finishes installing rather than on first
 * request.
 */
using ElleLia.VF.Visualization.Data;
using Cinemachine;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using Zenject;

namespace ElleLia.VF.Visualization.Logic
{
    public class VisualizationSceneInstaller : MonoInstaller
    {
        [SerializeField]
        private CinemachineBlenderSettings _blender;
        [SerializeField]
        private Camera _mainCamera;
        [SerializeField]
        private GameObject _cameraHolder;
        [SerializeField]
        private GameObject _playerArms;
        [SerializeField]
        private CustomPassVolume _focusCustomPass;
        [SerializeField]
        private Color _footprintFocusColor = new Color(18.867922f, 8.515613f, 0.6229975f, 25.190159f);
        [SerializeField]
        private CameraFov _cameraFov;
        [SerializeField]
        private Volume _globalVolume;
        [SerializeField]
        private Light _sunLight;
        [SerializeField]
        private Light _moonLight;
        [SerializeField]
        private Material _footprintFocusMaterial;
        [SerializeField]
        private Material _bloodDecalFocusMaterial;
        [SerializeField]
        private DarkvisionEffectDefinitionSO _darkvisionEffectDef;

        public override void InstallBindings()
        {
            BindCamera();
            BindPostProcessing();
        }

        private void BindCamera()
        {
            Container.Bind<CinemachineBlenderSettings>().FromInstance(_blender).AsSingle();
            // These string IDs must match the IDs used where the objects are injected; two
            // GameObjects are bound here, and only the ID tells them apart.
            Container.Bind<GameObject>().WithId("Camera_Holder").FromInstance(_cameraHolder);
            Container.Bind<GameObject>().WithId("Player_Arms").FromInstance(_playerArms);
            Container.Bind<Camera>().WithId("Main Camera").FromInstance(_mainCamera);
            // WithArguments hands these serialized fields to the CameraSceneManager constructor,
            // in addition to what the container resolves.
            Container.Bind<ICameraSceneManager>().To<CameraSceneManager>()
                .AsSingle().WithArguments(_focusCustomPass, _cameraFov, _footprintFocusMaterial, _bloodDecalFocusMaterial, _footprintFocusColor).NonLazy();
        }

        private void BindPostProcessing()
        {
            Container.Bind<IPostProcessingSceneManager>().To<PostProcessingSceneManager>()
                .AsSingle().WithArguments(_darkvisionEffectDef).NonLazy();
            // This is bound after the manager, which still works because Zenject registers every
            // binding before it resolves the NonLazy ones.
            Container.Bind<Volume>().WithId("Global Volume").FromInstance(_globalVolume);
            // The lights are bound only when assigned in the inspector, so anything injecting them
            // must tolerate their absence.
            if (_sunLight != null)
            {
                Container.Bind<Light>().WithId("Sun Light").FromInstance(_sunLight);
            }
            if (_moonLight != null)
            {
                Container.Bind<Light>().WithId("Moon Light").FromInstance(_moonLight);
            }
        }
    }
}
