using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Effects.Logic;
using ElleLia.VF.Visualization.Data;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using Zenject;

namespace ElleLia.VF.Visualization.Logic
{
    /// <summary>
    /// Holds one override component and one request list per effect. InitializeElement registers
    /// the darkvision controller, and DisposeElement puts the profile back to resting values.
    /// </summary>
    public class PostProcessingSceneManager : LogicManager<ISceneContainer>, IPostProcessingSceneManager
    {
        /// <summary>
        /// Mean free path that fog is created with and that SetFog and DisposeElement return to.
        /// Unlike the other bases it is never read from the profile, so a profile authored with
        /// another value is overwritten on the first reset.
        /// </summary>
        private const float BASE_FOG_ATTENUATION_DISTANCE = 600;
        
        /// <summary>
        /// Taken from sharedProfile, so every value written here reaches the profile asset itself
        /// and every Volume that uses it, not a per-instance copy.
        /// </summary>
        private readonly VolumeProfile _globalVolumeProfile;
        
        /// <summary>
        /// Override components resolved or added in the constructor. Each one is also the DOTween
        /// target for its effect, so DOTween.Kill on it stops exactly the tweens started for that
        /// effect.
        /// </summary>
        private readonly Vignette _vignette;
        private readonly ChromaticAberration _chromaticAberration;
        private readonly WhiteBalance _whiteBalance;
        private readonly ColorAdjustments _colorAdjustments;
        private readonly LensDistortion _lensDistortion;
        private readonly DepthOfField _depthOfField;
        private readonly Fog _fog;
        private readonly Exposure _exposure;
        
        /// <summary>
        /// Read once in the constructor, after the override is found or added, and used as the off
        /// target by the Set* methods and by DisposeElement. A profile that lacks the override
        /// gives the defaults set in the constructor, for example a temperature of 0.
        /// </summary>
        private readonly float _baseTemperature;
        private readonly float _baseTint;
        private readonly float _basePostExposure;
        private readonly float _baseContrast;
        private readonly float _baseHueShift;
        private readonly float _baseSaturation;
        private readonly float _baseCompensation;

        /// <summary>
        /// One request list per effect. Entry 0 is the request whose values are on screen, and the
        /// rest wait in arrival order. Because SetOrEnqueue replaces an existing entry for the same
        /// publisher, a publisher appears at most once per list.
        /// </summary>
        private List<VignetteParams> _vignetteParams;
        private List<ChromaticAberrationParams> _chromaticAberrationParams;
        private List<WhiteBalanceParams> _whiteBalanceParams;
        private List<ColorAdjustmentsParams> _colorAdjustmentsParams;
        private List<LensDistortionParams> _lensDistortionParams;
        private List<DepthOfFieldParams> _depthOfFieldParams;
        private List<FogParams> _fogParams;
        private List<ExposureCompensationParams> _exposureCompensationParams;

        private readonly DarkvisionEffectDefinitionSO _darkvisionEffectDef;
        
        /// <summary>
        /// The volume comes from the Zenject binding with id "Global Volume". The darkvision
        /// definition is only stored here and is handed out in InitializeElement.
        /// </summary>
        public PostProcessingSceneManager(ISceneContainer p_container, DarkvisionEffectDefinitionSO p_darkvisionDef, [Inject(Id = "Global Volume")] Volume p_volume) : base(p_container)
        {
            _globalVolumeProfile = p_volume.sharedProfile;
            _vignetteParams = new List<VignetteParams>();
            _chromaticAberrationParams = new List<ChromaticAberrationParams>();
            _whiteBalanceParams = new List<WhiteBalanceParams>();
            _colorAdjustmentsParams = new List<ColorAdjustmentsParams>();
            _lensDistortionParams = new List<LensDistortionParams>();
            _depthOfFieldParams = new List<DepthOfFieldParams>();
            _fogParams = new List<FogParams>();
            _exposureCompensationParams = new List<ExposureCompensationParams>();
            _darkvisionEffectDef = p_darkvisionDef;
            
            // TryGet fills the field when the profile already has a Vignette. Otherwise one is
            // added active and given procedural mode, zero intensity and black colour. Either way,
            // intensity is then forced to 0 so the scene starts without a vignette.
            if (!_globalVolumeProfile.TryGet(out _vignette))
            {
                _vignette = _globalVolumeProfile.Add<Vignette>(true);
                _vignette.mode = new VignetteModeParameter(VignetteMode.Procedural, true);
                _vignette.intensity = new ClampedFloatParameter(0.0f, 0.0f, 1f, true);
                _vignette.rounded = new BoolParameter(true, true);
                _vignette.color = new ColorParameter(Color.black, false, true, false, true);
            }
            _vignette.intensity.value = 0;
            
            if (!_globalVolumeProfile.TryGet(out _chromaticAberration))
            {
                _chromaticAberration = _globalVolumeProfile.Add<ChromaticAberration>(true);
                _chromaticAberration.intensity = new ClampedFloatParameter(0.0f, 0.0f, 1f, true);
                _chromaticAberration.quality = new ScalableSettingLevelParameter(3, true, true);
                _chromaticAberration.maxSamples = 12;
            }
            // Chromatic aberration also starts at 0, whatever intensity the profile was authored
            // with.
            _chromaticAberration.intensity.value = 0;
            
            if (!_globalVolumeProfile.TryGet(out _whiteBalance))
            {
                _whiteBalance = _globalVolumeProfile.Add<WhiteBalance>(true);
                _whiteBalance.temperature = new ClampedFloatParameter(0, -100f, 100f, true);
                _whiteBalance.tint = new ClampedFloatParameter(0, -100f, 100f, true);
            }
            // The white balance base is captured as soon as the override exists. A profile
            // authored with temperature 20 therefore makes 20 the off value, not 0.
            _baseTemperature = _whiteBalance.temperature.value;
            _baseTint = _whiteBalance.tint.value;
            
            if (!_globalVolumeProfile.TryGet(out _colorAdjustments))
            {
                _colorAdjustments = _globalVolumeProfile.Add<ColorAdjustments>(true);
                _colorAdjustments.postExposure = new FloatParameter(0, true);
                _colorAdjustments.contrast = new ClampedFloatParameter(0, -100, 100, true);
                _colorAdjustments.hueShift = new ClampedFloatParameter(0, -100, 100, true);
                _colorAdjustments.saturation = new ClampedFloatParameter(0, -100, 100, true);
            }
            
            // Depth of field, lens distortion, fog and exposure follow the same fetch-or-add
            // pattern, and their authored values are kept, apart from the lens distortion
            // intensity below.
            if (!_globalVolumeProfile.TryGet(out _depthOfField))
            {
                _depthOfField = _globalVolumeProfile.Add<DepthOfField>(true);
                _depthOfField.focusMode = new DepthOfFieldModeParameter(DepthOfFieldMode.UsePhysicalCamera, true);
                _depthOfField.focusDistanceMode = new FocusDistanceModeParameter(FocusDistanceMode.Camera, false);
                _depthOfField.focusDistance = new MinFloatParameter(0.1f, 0.1f, true);
            }
            
            if (!_globalVolumeProfile.TryGet(out _lensDistortion))
            {
                _lensDistortion = _globalVolumeProfile.Add<LensDistortion>(true);
                _lensDistortion.intensity = new ClampedFloatParameter(0, -1, 1, true);
            }
            
            if (!_globalVolumeProfile.TryGet(out _fog))
            {
                _fog = _globalVolumeProfile.Add<Fog>(true);
                _fog.meanFreePath = new MinFloatParameter(BASE_FOG_ATTENUATION_DISTANCE, 0, true);
            }
            
            if (!_globalVolumeProfile.TryGet(out _exposure))
            {
                _exposure = _globalVolumeProfile.Add<Exposure>(true);
                _exposure.compensation = new FloatParameter(0, true);
            }
            
            // Lens distortion is zeroed like vignette and chromatic aberration. Colour adjustments
            // and exposure keep their authored values, and those values are recorded as their
            // bases.
            _lensDistortion.intensity.value = 0;
            _basePostExposure = _colorAdjustments.postExposure.value;
            _baseContrast = _colorAdjustments.contrast.value;
            _baseHueShift = _colorAdjustments.hueShift.value;
            _baseSaturation = _colorAdjustments.saturation.value;
            _baseCompensation = _exposure.compensation.value;
        }

        /// <summary>
        /// Adds a DarkvisionEffectController, built from this container and the stored definition,
        /// to the effects scene manager taken from the container.
        /// </summary>
        public void InitializeElement()
        {
            Container.GetElement<IEffectsSceneManager>(true).AddEffectsController(
                new DarkvisionEffectController(Container, _darkvisionEffectDef));
        }

        /// <summary>
        /// Tweens still running are killed first, then values are set directly with no tween.
        /// Temperature and tint go back to their captured base. Depth of field is switched off
        /// instead of being restored.
        /// </summary>
        public void DisposeElement()
        {
            // Killing before assigning matters: a tween left running would write its next
            // interpolated value over the reset on the following update. Kill without completion
            // also skips each tween's onComplete, so the OnComplete callbacks of pending requests
            // never run.
            DOTween.Kill(_vignette);
            DOTween.Kill(_chromaticAberration);
            DOTween.Kill(_whiteBalance);
            DOTween.Kill(_depthOfField);
            DOTween.Kill(_colorAdjustments);
            DOTween.Kill(_lensDistortion);
            DOTween.Kill(_fog);
            DOTween.Kill(_exposure);
            // The request lists are not cleared here, so entries still queued remain after a
            // dispose.
            _vignette.intensity.value = 0;
            _vignette.color.value = Color.black;
            _chromaticAberration.intensity.value = 0;
            _whiteBalance.temperature.value = _baseTemperature;
            _whiteBalance.tint.value = _baseTint;
            _depthOfField.focusMode.value = DepthOfFieldMode.Off;
            _colorAdjustments.postExposure.value = _basePostExposure;
            _colorAdjustments.contrast.value = _baseContrast;
            _colorAdjustments.hueShift.value = _baseHueShift;
            _colorAdjustments.saturation.value = _baseSaturation;
            _lensDistortion.intensity.value = 0;
            // Fog returns to the constant, not to a value captured from the profile.
            _fog.meanFreePath.value = BASE_FOG_ATTENUATION_DISTANCE;
            _exposure.compensation.value = _baseCompensation;
        }
        
        /// <summary>
        /// Rules for each effect list. A publisher that already has an entry is replaced in place
        /// and applied only when it is at the front. An Override request goes to the front and
        /// is applied at once. Any other request is queued at the back and only applied when the
        /// list was empty. For example, with [A] in the list, a new non-override B gives [A, B] and
        /// the screen does not change.
        /// </summary>
        private void SetOrEnqueue<T>(ref List<T> p_list, T p_value, Action<T, bool> p_onSet) where T: PostProcessParams
        {
            // Linear scan by publisher. At most one entry can match, because a match is replaced
            // here instead of being appended.
            for (var i = 0; i < p_list.Count; i++)
            {
                if (p_list[i].Publisher == p_value.Publisher)
                {
                    p_list[i] = p_value;
                    // A replaced entry that waits behind the front only changes what will be
                    // applied once it reaches the front.
                    if (i == 0)
                    {
                        p_onSet?.Invoke(p_value, true);
                    }
                    return;
                }
            }
            // An override goes ahead of the current front without removing it. When the override
            // is later dequeued, ResetOrDequeue applies the previous front again.
            if (p_value.Override)
            {
                p_list.Insert(0, p_value);
                p_onSet?.Invoke(p_value, true);
            }
            else
            {
                p_list.Add(p_value);
                // Count is 1 only when the list was empty before this Add; otherwise the request
                // waits behind the active one.
                if (p_list.Count == 1)
                {
                    p_onSet?.Invoke(p_value, true);
                }
            }
        }
        
        /// <summary>
        /// Counterpart of SetOrEnqueue for a publisher that leaves. Only removing the front entry
        /// changes the screen. If it is the last entry, it is applied with p_on false, which tweens
        /// to the base using that entry's own duration and ease. If entries remain, the new front
        /// is applied with p_on true. For example, removing A from [A, B] applies B, while removing
        /// B leaves [A] and nothing changes.
        /// </summary>
        public void ResetOrDequeue<T>(ref List<T> p_list, IContainerElement p_publisher, Action<T, bool> p_onReset) where T: PostProcessParams
        {
            // A null or empty list returns with no effect, and so does a publisher that has no
            // entry.
            if (p_list is not { Count: > 0 })
            {
                return;
            }
            
            var element = p_list.FirstOrDefault(x => x.Publisher == p_publisher);

            if (element == null)
            {
                return;
            }

            if (p_list.Count == 1)
            {
                // The callback runs before Clear so that the leaving entry still supplies
                // Duration, Ease and OnComplete for the fade to base.
                p_onReset?.Invoke(element, false);
                p_list.Clear();
            }
            else if (p_list.IndexOf(element) == 0)
            {
                // The removal comes first, so p_list[0] is the next request when the callback
                // reads it.
                p_list.RemoveAt(0);
                p_onReset.Invoke(p_list[0], true);
            }
            else
            {
                p_list.Remove(element);
            }
        }

        /// <summary>
        /// Each public pair binds one request list to its Set* method. The same method serves both
        /// applying (p_on true) and resetting (p_on false).
        /// </summary>
        public void SetOrEnqueueVignette(VignetteParams p_params)
        {
            SetOrEnqueue(ref _vignetteParams, p_params, SetVignette);
        }

        public void ResetOrDequeueVignette(IContainerElement p_publisher)
        {
            ResetOrDequeue(ref _vignetteParams, p_publisher, SetVignette);
        }
        
        private void SetVignette(VignetteParams p_params, bool p_on)
        {
            // Off targets zero intensity and black colour.
            var targetIntensity = p_on ? p_params.Intensity : 0;
            var targetColor = p_on ? p_params.Color : Color.black;

            DOTween.Kill(_vignette);
            // SetTarget ties the tween to _vignette so that the Kill above and the one in
            // DisposeElement can find it. OnComplete runs only if the tween finishes without being
            // killed by a newer request.
            DOTween.To(() => _vignette.intensity.value, x => _vignette.intensity.value = x, targetIntensity, p_params.Duration).SetEase(p_params.Ease).SetTarget(_vignette).onComplete += () => p_params.OnComplete?.Invoke();
            // Colour is assigned at once while intensity eases, so a colour change jumps on the
            // first frame of the fade.
            _vignette.color.value = targetColor;
        }
        
        public void SetOrEnqueueChromaticAberration(ChromaticAberrationParams p_params)
        {
            SetOrEnqueue(ref _chromaticAberrationParams, p_params, SetChromaticAberration);
        }

        public void ResetOrDequeueChromaticAberration(IContainerElement p_publisher)
        {
            ResetOrDequeue(ref _chromaticAberrationParams, p_publisher, SetChromaticAberration);
        }
        
        private void SetChromaticAberration(ChromaticAberrationParams p_params, bool p_on)
        {
            var targetIntensity = p_on ? p_params.Intensity : 0;

            // Same pattern as the vignette: kill the running tween, then ease intensity toward the
            // target, or toward 0 when off.
            DOTween.Kill(_chromaticAberration);
            DOTween.To(() => _chromaticAberration.intensity.value, x => _chromaticAberration.intensity.value = x, targetIntensity, p_params.Duration).SetEase(p_params.Ease).SetTarget(_chromaticAberration).onComplete += () => p_params.OnComplete?.Invoke();
        }
        
        public void SetOrEnqueueWhiteBalance(WhiteBalanceParams p_params)
        {
            SetOrEnqueue(ref _whiteBalanceParams, p_params, SetWhiteBalance);
        }

        public void ResetOrDequeueWhiteBalance(IContainerElement p_publisher)
        {
            ResetOrDequeue(ref _whiteBalanceParams, p_publisher, SetWhiteBalance);
        }
        
        private void SetWhiteBalance(WhiteBalanceParams p_params, bool p_on)
        {
            // Only temperature is tweened. Tint keeps whatever value it has, and only
            // DisposeElement restores it to base.
            var targetTemperature = p_on ? p_params.Temperature : _baseTemperature;

            DOTween.Kill(_whiteBalance);
            DOTween.To(() => _whiteBalance.temperature.value, x => _whiteBalance.temperature.value = x, targetTemperature, p_params.Duration).SetEase(p_params.Ease).SetTarget(_whiteBalance).onComplete += () => p_params.OnComplete?.Invoke();
        }
        
        public void SetOrEnqueueColorAdjustments(ColorAdjustmentsParams p_params)
        {
            SetOrEnqueue(ref _colorAdjustmentsParams, p_params, SetColorAdjustments);
        }

        public void ResetOrDequeueColorAdjustments(IContainerElement p_publisher)
        {
            ResetOrDequeue(ref _colorAdjustmentsParams, p_publisher, SetColorAdjustments);
        }

        private void SetColorAdjustments(ColorAdjustmentsParams p_params, bool p_on)
        {
            // Off returns each of the four values to the base captured in the constructor.
            var targetPostExposure = p_on ? p_params.PostExposure : _basePostExposure;
            var targetContrast = p_on ? p_params.Contrast : _baseContrast;
            var targetHueShift = p_on ? p_params.HueShift : _baseHueShift;
            var targetSaturation = p_on ? p_params.Saturation : _baseSaturation;

            DOTween.Kill(_colorAdjustments);
            // The four tweens share one target and one duration, so the single Kill above stops
            // all of them and they end together. Only the saturation tween carries OnComplete, so
            // the callback fires once.
            DOTween.To(() => _colorAdjustments.postExposure.value, x => _colorAdjustments.postExposure.value = x, targetPostExposure, p_params.Duration).SetEase(p_params.Ease).SetTarget(_colorAdjustments);
            DOTween.To(() => _colorAdjustments.contrast.value, x => _colorAdjustments.contrast.value = x, targetContrast, p_params.Duration).SetEase(p_params.Ease).SetTarget(_colorAdjustments);
            DOTween.To(() => _colorAdjustments.hueShift.value, x => _colorAdjustments.hueShift.value = x, targetHueShift, p_params.Duration).SetEase(p_params.Ease).SetTarget(_colorAdjustments);
            DOTween.To(() => _colorAdjustments.saturation.value, x => _colorAdjustments.saturation.value = x, targetSaturation, p_params.Duration).SetEase(p_params.Ease).SetTarget(_colorAdjustments).onComplete += () => p_params.OnComplete?.Invoke();
        }
        
        public void SetOrEnqueueLensDistortion(LensDistortionParams p_params)
        {
            SetOrEnqueue(ref _lensDistortionParams, p_params, SetLensDistortion);
        }

        public void ResetOrDequeueLensDistortion(IContainerElement p_publisher)
        {
            ResetOrDequeue(ref _lensDistortionParams, p_publisher, SetLensDistortion);
        }

        private void SetLensDistortion(LensDistortionParams p_params, bool p_on)
        {
            // Off returns lens distortion intensity to 0, the value the constructor forced.
            var targetIntensity = p_on ? p_params.Intensity : 0;

            DOTween.Kill(_lensDistortion);
            DOTween.To(() => _lensDistortion.intensity.value, x => _lensDistortion.intensity.value = x, targetIntensity, p_params.Duration).SetEase(p_params.Ease).SetTarget(_lensDistortion).onComplete += () => p_params.OnComplete?.Invoke();
        }
        
        public void SetOrEnqueueFog(FogParams p_params)
        {
            SetOrEnqueue(ref _fogParams, p_params, SetFog);
        }

        public void ResetOrDequeueFog(IContainerElement p_publisher)
        {
            ResetOrDequeue(ref _fogParams, p_publisher, SetFog);
        }

        private void SetFog(FogParams p_params, bool p_on)
        {
            // Off goes to the fixed constant rather than a value read from the profile.
            var targetAttenuationDistance = p_on ? p_params.AttenuationDistance : BASE_FOG_ATTENUATION_DISTANCE;

            DOTween.Kill(_fog);
            DOTween.To(() => _fog.meanFreePath.value, x => _fog.meanFreePath.value = x, targetAttenuationDistance, p_params.Duration).SetEase(p_params.Ease).SetTarget(_fog).onComplete += () => p_params.OnComplete?.Invoke();
        }
        
        public void SetOrEnqueueDepthOfField(DepthOfFieldParams p_params)
        {
            SetOrEnqueue(ref _depthOfFieldParams, p_params, SetDepthOfField);
        }

        public void ResetOrDequeueDepthOfField(IContainerElement p_publisher)
        {
            ResetOrDequeue(ref _depthOfFieldParams, p_publisher, SetDepthOfField);
        }

        private void SetDepthOfField(DepthOfFieldParams p_params, bool p_on)
        {
            // Off tweens the focus distance toward 0.
            var targetDistance = p_on ? p_params.FocusDistance : 0;

            DOTween.Kill(_depthOfField);
            DOTween.To(() => _depthOfField.focusDistance.value, x => _depthOfField.focusDistance.value = x, targetDistance, p_params.Duration).SetEase(p_params.Ease).SetTarget(_depthOfField).onComplete += () => p_params.OnComplete?.Invoke();
            // Focus mode switches at once, so when turning off, depth of field disappears
            // immediately while the distance tween still runs underneath. Focus distance mode is
            // set to Camera on every call, including off.
            _depthOfField.focusMode.value = p_on ? DepthOfFieldMode.UsePhysicalCamera : DepthOfFieldMode.Off;
            _depthOfField.focusDistanceMode.value = FocusDistanceMode.Camera;
        }
        
        public void SetOrEnqueueExposureCompensation(ExposureCompensationParams p_params)
        {
            SetOrEnqueue(ref _exposureCompensationParams, p_params, SetExposureCompensation);
        }

        public void ResetOrDequeueExposureCompensation(IContainerElement p_publisher)
        {
            ResetOrDequeue(ref _exposureCompensationParams, p_publisher, SetExposureCompensation);
        }

        private void SetExposureCompensation(ExposureCompensationParams p_params, bool p_on)
        {
            // Off goes back to the captured _baseCompensation, like white balance and colour
            // adjustments.
            var targetCompensation = p_on ? p_params.Compensation : _baseCompensation;

            // Same kill-then-tween pattern, with _exposure as the tween target so that
            // DisposeElement's Kill also stops it.
            DOTween.Kill(_exposure);
            DOTween.To(() => _exposure.compensation.value, x => _exposure.compensation.value = x, targetCompensation, p_params.Duration).SetEase(p_params.Ease).SetTarget(_exposure).onComplete += () => p_params.OnComplete?.Invoke();
        }
    }
}
