// Stand-in for Unity's render pipeline volume framework and HDRP (UnityEngine.Rendering, .HighDefinition): plain, it renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        public VolumeProfile sharedProfile;
    }

    /// <summary>
    /// A list of volume components, at most one of each type.
    /// </summary>
    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T p_component) where T : VolumeComponent
        {
            // OfType also matches subclasses of T, whereas Unity's TryGet only matches components
            // of exactly type T.
            p_component = components.OfType<T>().FirstOrDefault();
            return p_component is not null;
        }

        /// <summary>
        /// Adds a component of type T with the override state of all its parameters set to p_overrides.
        /// </summary>
        public T Add<T>(bool p_overrides = false) where T : VolumeComponent, new()
        {
            // There is no duplicate check in this stub, so adding a type that is already present
            // appends a second component that TryGet never reaches, while Unity throws
            // InvalidOperationException when the profile already holds that type.
            T component = CreateInstance<T>();
            foreach (VolumeParameter parameter in typeof(T).GetFields().Select(x => x.GetValue(component)).OfType<VolumeParameter>())
            {
                parameter.overrideState = p_overrides;
            }
            components.Add(component);
            return component;
        }
    }

    public class VolumeComponent : ScriptableObject { }

    public abstract class VolumeParameter
    {
        public bool overrideState;
    }

    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;

        public VolumeParameter(T p_value, bool p_overrideState)
        {
            m_Value = p_value;
            overrideState = p_overrideState;
        }

        public virtual T value { get => m_Value; set => m_Value = value; }
    }

    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float p_value, bool p_overrideState = false) : base(p_value, p_overrideState) { }
    }

    /// <summary>
    /// A float kept in min..max.
    /// </summary>
    public class ClampedFloatParameter : FloatParameter
    {
        public float min, max;

        public ClampedFloatParameter(float p_value, float p_min, float p_max, bool p_overrideState = false) : base(p_value, p_overrideState)
        {
            min = p_min;
            max = p_max;
            value = p_value;
        }

        public override float value { get => m_Value; set => m_Value = Math.Clamp(value, min, max); }
    }

    /// <summary>
    /// A float kept at min or above.
    /// </summary>
    public class MinFloatParameter : FloatParameter
    {
        public float min;

        public MinFloatParameter(float p_value, float p_min, bool p_overrideState = false) : base(p_value, p_overrideState)
        {
            min = p_min;
            value = p_value;
        }

        public override float value { get => m_Value; set => m_Value = Math.Max(value, min); }
    }

    public class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool p_value, bool p_overrideState = false) : base(p_value, p_overrideState) { }
    }

    public class ColorParameter : VolumeParameter<Color>
    {
        public bool hdr, showAlpha, showEyeDropper;

        public ColorParameter(Color p_value, bool p_hdr, bool p_showAlpha, bool p_showEyeDropper, bool p_overrideState = false) : base(p_value, p_overrideState)
        {
            hdr = p_hdr;
            showAlpha = p_showAlpha;
            showEyeDropper = p_showEyeDropper;
        }
    }
}

namespace UnityEngine.Rendering.HighDefinition
{
    public enum VignetteMode { Procedural, Masked }

    public enum DepthOfFieldMode { Off, UsePhysicalCamera, Manual }

    public enum FocusDistanceMode { Camera, Volume }

    public class VignetteModeParameter : VolumeParameter<VignetteMode>
    {
        public VignetteModeParameter(VignetteMode p_value, bool p_overrideState = false) : base(p_value, p_overrideState) { }
    }

    public class DepthOfFieldModeParameter : VolumeParameter<DepthOfFieldMode>
    {
        public DepthOfFieldModeParameter(DepthOfFieldMode p_value, bool p_overrideState = false) : base(p_value, p_overrideState) { }
    }

    public class FocusDistanceModeParameter : VolumeParameter<FocusDistanceMode>
    {
        public FocusDistanceModeParameter(FocusDistanceMode p_value, bool p_overrideState = false) : base(p_value, p_overrideState) { }
    }

    /// <summary>
    /// A quality level, or the component's own values when useOverride is set.
    /// </summary>
    public class ScalableSettingLevelParameter : VolumeParameter<int>
    {
        public bool useOverride;

        public ScalableSettingLevelParameter(int p_level, bool p_useOverride, bool p_overrideState = false) : base(p_level, p_overrideState)
        {
            useOverride = p_useOverride;
        }
    }

    #region Volume Components
    public class Vignette : VolumeComponent
    {
        public VignetteModeParameter mode = new VignetteModeParameter(VignetteMode.Procedural);
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public BoolParameter rounded = new BoolParameter(false);
        public ColorParameter color = new ColorParameter(Color.black, false, false, true);
    }

    public class ChromaticAberration : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public ScalableSettingLevelParameter quality = new ScalableSettingLevelParameter(1, false);
        public int maxSamples = 6;
    }

    public class WhiteBalance : VolumeComponent
    {
        public ClampedFloatParameter temperature = new ClampedFloatParameter(0f, -100f, 100f);
        public ClampedFloatParameter tint = new ClampedFloatParameter(0f, -100f, 100f);
    }

    public class ColorAdjustments : VolumeComponent
    {
        public FloatParameter postExposure = new FloatParameter(0f);
        public ClampedFloatParameter contrast = new ClampedFloatParameter(0f, -100f, 100f);
        public ClampedFloatParameter hueShift = new ClampedFloatParameter(0f, -180f, 180f);
        public ClampedFloatParameter saturation = new ClampedFloatParameter(0f, -100f, 100f);
    }

    public class LensDistortion : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, -1f, 1f);
    }

    public class DepthOfField : VolumeComponent
    {
        public DepthOfFieldModeParameter focusMode = new DepthOfFieldModeParameter(DepthOfFieldMode.Off);
        public FocusDistanceModeParameter focusDistanceMode = new FocusDistanceModeParameter(FocusDistanceMode.Camera);
        public MinFloatParameter focusDistance = new MinFloatParameter(10f, 0.1f);
    }

    public class Fog : VolumeComponent
    {
        public MinFloatParameter meanFreePath = new MinFloatParameter(400f, 1f);
    }

    public class Exposure : VolumeComponent
    {
        public FloatParameter compensation = new FloatParameter(0f);
    }
    #endregion

    public class CustomPassVolume : MonoBehaviour { }

    public class HDAdditionalCameraData : MonoBehaviour { }
}
