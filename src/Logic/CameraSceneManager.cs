/*
 * Runs the scene camera: it keeps the virtual camera's field of view inside a configured range and
 * moves the player arms to match, fades a focus mode in or out through a custom pass, a global
 * shader value, two decal materials and post-processing, and tweens the camera holder back to its
 * starting pose. The constructor takes injected scene objects and sets every focus effect to its
 * off state. InitializeElement must run before SwitchFocusMode, because it fetches the coroutine
 * and post-processing managers from the container. TickElement polls the lens each frame so that
 * field-of-view changes made elsewhere get clamped too.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.VF.Visualization.Data;
using Cinemachine;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using Zenject;
using static UnityEngine.Rendering.HighDefinition.CustomPassVolume;

namespace ElleLia.VF.Visualization.Logic
{
    public class CameraSceneManager : LogicManager<ISceneContainer>, ICameraSceneManager
    {
        #region Fields

        private readonly CustomPassVolume _focusCustomPass;
        private readonly CameraFov _cameraFov;
        private readonly GameObject _playerArms;

        private ICoroutinesSceneManager _coroutines;
        private IPostProcessingSceneManager _postProcess;

        /// <summary>
        /// Flipped at the start of a switch, so during a fade it already holds the target state
        /// rather than the visible one.
        /// </summary>
        private bool _isFocusModeOn;
        private bool _switchingFocus;
        private Color _focusFootprintColor;
        private Material _focusModeDecalMaterial;
        private Material _focusModeBfxDecalMaterial;

        /// <summary>
        /// The last clamped field of view written to the lens; TickElement compares the live lens
        /// value against it.
        /// </summary>
        private float previousFov;

        #endregion

        #region Properties

        public Camera Camera { get; }

        public GameObject CameraHolder { get; }

        public CinemachineVirtualCamera MainVCam { get; }

        public CinemachineBlenderSettings Blender { get; }

        public HDAdditionalCameraData HDCameraData { get; }

        /// <summary>
        /// Captured once in the constructor from the holder's local pose; the reset tweens return
        /// to it.
        /// </summary>
        public CameraTransform DefaultHolderTransform { get; }

        public bool IsSwitchingFocusMode => _switchingFocus;

        public bool IsFocusModeOn => _isFocusModeOn;

        #endregion

        #region Events

        public event Action OnFocusModeChanged;

        #endregion
        #region Constructors
        public CameraSceneManager(ISceneContainer p_container,
                                  [Inject(Id = "Main Camera")] Camera p_camera,
                                  [Inject(Id = "Camera_Holder")] GameObject p_cameraHolder,
                                  [Inject(Id = "Player_Arms")] GameObject p_playerArms,
                                  CinemachineBlenderSettings p_blender,
                                  CustomPassVolume p_focus,
                                  CameraFov p_fov,
                                  Material p_focusModeDecalMaterial,
                                  Material p_focusModeBfxDecalMaterial,
                                  Color p_focusFootprintColor) : base(p_container)
        {
            Camera = p_camera;
            HDCameraData = Camera.gameObject.GetComponent<HDAdditionalCameraData>();

            CameraHolder = p_cameraHolder;

            _playerArms = p_playerArms;
            Blender = p_blender;
            _focusCustomPass = p_focus;
            // The focus pass stays inactive until focus mode is switched on.
            _focusCustomPass.gameObject.SetActive(false);

            _cameraFov = p_fov;

            _focusModeDecalMaterial = p_focusModeDecalMaterial;
            // These values match what the fade loops write at t = 0, so the decals start out
            // consistent with _FOCUSMODE = 0.
            _focusModeDecalMaterial.SetColor("_EmissiveColor", Color.black);
            _focusModeDecalMaterial.SetFloat("_EmissiveExposureWeight", 1.0f);
            _focusModeBfxDecalMaterial = p_focusModeBfxDecalMaterial;
            _focusModeBfxDecalMaterial.SetFloat("_ExposureWeight", 1.0f);
            _focusFootprintColor = p_focusFootprintColor;

            Shader.SetGlobalFloat("_FOCUSMODE", 0.0f);

            MainVCam = CameraHolder.GetComponentInChildren<CinemachineVirtualCamera>();
            // Runs after MainVCam and _cameraFov are assigned; it clamps the authored lens value,
            // places the arms and seeds previousFov.
            UpdateFov(MainVCam.m_Lens.FieldOfView);

            DefaultHolderTransform = new CameraTransform { CameraHolderLocalPosition = CameraHolder.transform.localPosition, CameraHolderLocalRotation = CameraHolder.transform.localRotation };
        }

        #endregion

        #region Methods
        public void InitializeElement()
        {
            _coroutines = Container.GetElement<ICoroutinesSceneManager>(true);
            _postProcess = Container.GetElement<IPostProcessingSceneManager>(true);
        }
        public void DisposeElement()
        {
            // Leaves the focus effects off even if the element is disposed partway through a fade.
            _focusCustomPass?.gameObject.SetActive(false);
            Shader.SetGlobalFloat("_FOCUSMODE", 0.0f);
        }
        public void TickElement()
        {
            // Approximately ignores float noise, so UpdateFov runs only when the lens value really
            // differs from the last one written.
            if (!Mathf.Approximately(previousFov, MainVCam.m_Lens.FieldOfView))
            {
                UpdateFov(MainVCam.m_Lens.FieldOfView);
            }
        }
        public void UpdateFov(float p_fov)
        {
            // Clamps into FovRange; with a range of (40, 90), an input of 100 gives 90.
            float fov = Mathf.Max(_cameraFov.FovRange.x, Mathf.Min(p_fov, _cameraFov.FovRange.y));

            MainVCam.m_Lens.FieldOfView = fov;
            previousFov = fov;

            int fovRange = _cameraFov.FovRange.y - _cameraFov.FovRange.x;
            // Position of fov within the range, from 0 to 1; with (40, 90) and fov 65, blend = 25
            // / 50 = 0.5.
            float blend = (fov - _cameraFov.FovRange.x) / fovRange;

            // Each axis is interpolated linearly, so blend 0.5 places the arms halfway between the
            // min-FOV and max-FOV positions.
            float x = _cameraFov.PlayerArmsPositionForMinFov.x + (_cameraFov.PlayerArmsPositionForMaxFov.x - _cameraFov.PlayerArmsPositionForMinFov.x) * blend;
            float y = _cameraFov.PlayerArmsPositionForMinFov.y + (_cameraFov.PlayerArmsPositionForMaxFov.y - _cameraFov.PlayerArmsPositionForMinFov.y) * blend;
            float z = _cameraFov.PlayerArmsPositionForMinFov.z + (_cameraFov.PlayerArmsPositionForMaxFov.z - _cameraFov.PlayerArmsPositionForMinFov.z) * blend;

            _playerArms.transform.localPosition = new Vector3(x, y, z);
        }
        private IEnumerator SwitchFocusModeRoutine(VignetteParams p_vignetteParams, ColorAdjustmentsParams p_colorParams, float p_switchTime, IContainerElement p_publisher)
        {
            _switchingFocus = true;
            _isFocusModeOn = !_isFocusModeOn;
            if (_isFocusModeOn)
            {
                _focusCustomPass.gameObject.SetActive(true);

                // Stamping the publisher lets the later reset or dequeue calls made with the same
                // publisher match these entries.
                p_vignetteParams.Publisher = p_publisher;
                p_colorParams.Publisher = p_publisher;

                _postProcess.SetOrEnqueueVignette(p_vignetteParams);
                _postProcess.SetOrEnqueueColorAdjustments(p_colorParams);
                
                // Each frame t grows by its share of p_switchTime; at 60 fps and 0.5 s that is
                // about 0.033, so roughly 30 frames. The loop stops below 1, and the final value
                // is set after the branch.
                for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / p_switchTime)
                {
                    Shader.SetGlobalFloat("_FOCUSMODE", t);
                    _focusModeDecalMaterial.SetFloat("_EmissiveExposureWeight", 1.0f-t);
                    _focusModeBfxDecalMaterial.SetFloat("_ExposureWeight", 1.0f-t);
                    _focusModeDecalMaterial.SetColor("_EmissiveColor",Color.Lerp(Color.black, _focusFootprintColor, t));
                    yield return null;
                }
            }
            else
            {
                _postProcess.ResetOrDequeueColorAdjustments(p_publisher);
                _postProcess.ResetOrDequeueVignette(p_publisher);

                // Fades down from whatever value is current, so a fade-out moves down from the
                // level the previous fade-in left, not from a fixed 1.
                for (float t = Shader.GetGlobalFloat("_FOCUSMODE"); t > 0.0f; t -= Time.deltaTime / p_switchTime)
                {
                    Shader.SetGlobalFloat("_FOCUSMODE", t);
                    _focusModeDecalMaterial.SetFloat("_EmissiveExposureWeight", 1.0f-t);
                    _focusModeBfxDecalMaterial.SetFloat("_ExposureWeight", 1.0f-t);
                    _focusModeDecalMaterial.SetColor("_EmissiveColor", Color.Lerp(Color.black, _focusFootprintColor, t));
                    yield return null;
                }
                // The pass is turned off only after the fade reaches zero, so the effect stays
                // visible while it fades.
                _focusCustomPass.gameObject.SetActive(false);
            }

            // Snaps the global value to exactly 1 or 0, since neither loop lands on its end value.
            Shader.SetGlobalFloat("_FOCUSMODE", _isFocusModeOn ? 1.0f : 0.0f);
            OnFocusModeChanged?.Invoke();
            // Cleared after the event, so handlers run while IsSwitchingFocusMode still returns
            // true.
            _switchingFocus = false;
        }

        public void SwitchFocusMode(VignetteParams p_vignetteParams, ColorAdjustmentsParams p_colorParams, float p_switchTime, IContainerElement p_publisher)
        {
            // Requests made while a switch is running are dropped, not queued.
            if (_switchingFocus) return;
            _coroutines.StartCoroutine(SwitchFocusModeRoutine(p_vignetteParams, p_colorParams, p_switchTime, p_publisher), p_publisher);
        }
        public void ResetCameraHolderRotation(float p_time)
        {
            // DOTween rotates the holder to the captured euler angles over p_time seconds.
            CameraHolder.transform.DOLocalRotate(DefaultHolderTransform.CameraHolderLocalRotation.eulerAngles, p_time);
        }

        public void ResetCameraHolderPosition(float p_time)
        {
            CameraHolder.transform.DOLocalMove(DefaultHolderTransform.CameraHolderLocalPosition, p_time);
        }
        #endregion
    }
}
