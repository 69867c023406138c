/*
 * Declares serializable settings for individual post-process effects, each class adding its
 * effect's values to the shared PostProcessParams fields. Range attributes only shape the
 * inspector sliders; values set from code are not clamped by them.
 */
using ElleLia.Core.Architecture.Data;
using DG.Tweening;
using System;
using UnityEngine;

namespace ElleLia.VF.Visualization.Data
{
    #region Class Definitions
    [Serializable]
    public class VignetteParams : PostProcessParams
    {
        public Color Color;
        [Range(0f, 1f)]
        public float Intensity;
    }

    [Serializable]
    public class ChromaticAberrationParams : PostProcessParams
    {
        [Range(0f, 1f)]
        public float Intensity;
    }

    [Serializable]
    public class WhiteBalanceParams : PostProcessParams
    {
        [Range(-100f, 100f)]
        public float Temperature;
    }

    [Serializable]
    public class ColorAdjustmentsParams : PostProcessParams
    {
        public float PostExposure;
        [Range(-100f, 100f)]
        public float Contrast;
        [Range(-100f, 100f)]
        public float HueShift;
        [Range(-100f, 100f)]
        public float Saturation;
    }

    [Serializable]
    public class LensDistortionParams : PostProcessParams
    {
        [Range(-1f, 1f)]
        public float Intensity;
    }

    [Serializable]
    public class DepthOfFieldParams : PostProcessParams
    {
        [Range(0f, 100f)]
        public float FocusDistance;
    }

    [Serializable]
    public class FogParams : PostProcessParams
    {
        [Range(0f, 600f)] public float AttenuationDistance;
    }

    [Serializable]
    public class ExposureCompensationParams : PostProcessParams
    {
        public float Compensation;
    }

    /// <summary>
    /// Base for all classes above: Duration and Ease are DOTween tween settings, and Publisher has
    /// the same type that the reset methods of IPostProcessingSceneManager take.
    /// </summary>
    [Serializable]
    public class PostProcessParams
    {
        public bool Override;
        /// <summary>
        /// Hidden from the inspector; Unity does not serialize plain interface or delegate fields,
        /// so Publisher and OnComplete only hold what code assigns at runtime.
        /// </summary>
        [HideInInspector]
        public IContainerElement Publisher;
        public float Duration;
        public Ease Ease;
        [HideInInspector]
        public Action OnComplete;
    }
    #endregion
}
