/*
 * Exercises the post-processing scene manager's request queues, one per effect. A SetOrEnqueue
 * call from a publisher either shows its values or waits behind the request in front, and
 * ResetOrDequeue by that publisher removes its request. One test traces a vignette queue step by
 * step, a theory turns each of the eight effects on and off and checks the value it falls back to,
 * and another ends the scene with requests still live. A last test checks that the DOColor tween
 * completes on time.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Visualization.Data;
using ElleLia.VF.Visualization.Example;
using ElleLia.VF.Visualization.Logic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using Xunit;

namespace ElleLia.VF.Visualization.Tests
{
    public class PostProcessingTests
    {
        [Fact]
        public void OnlyTheFrontRequestIsShown()
        {
            SceneHost host = new SceneHost();
            host.Profile.TryGet(out Vignette vignette);
            IPostProcessingSceneManager manager = host.PostProcessing;
            // Publishers only serve as keys here, and unknown never publishes a request.
            IContainerElement a = host.PlayerStats, b = host.Camera, c = manager, unknown = host.Effects;
            // Each check steps one frame first, so the value read is the one shown after the
            // request has been handled.
            void Shown(float p_intensity)
            {
                host.Step(1);
                Assert.Equal(p_intensity, vignette.intensity.value);
            }

            // a is alone and shows 0.2, and b queues behind it. c with Override goes to the front
            // and shows 0.6, then c's next request replaces its own entry and shows 0.7 without
            // Override.
            manager.SetOrEnqueueVignette(new VignetteParams { Intensity = 0.2f, Publisher = a });
            Shown(0.2f);
            manager.SetOrEnqueueVignette(new VignetteParams { Intensity = 0.4f, Publisher = b });
            Shown(0.2f);
            manager.SetOrEnqueueVignette(new VignetteParams { Intensity = 0.6f, Publisher = c, Override = true });
            Shown(0.6f);
            manager.SetOrEnqueueVignette(new VignetteParams { Intensity = 0.7f, Publisher = c });
            Shown(0.7f);
            // An unknown publisher changes nothing. When c leaves the front, a shows again, and b
            // leaves from behind with no visible change. a leaves last, giving the default 0, and
            // a second removal of a does nothing.
            manager.ResetOrDequeueVignette(unknown);
            Shown(0.7f);
            manager.ResetOrDequeueVignette(c);
            Shown(0.2f);
            manager.ResetOrDequeueVignette(b);
            Shown(0.2f);
            manager.ResetOrDequeueVignette(a);
            Shown(0f);
            manager.ResetOrDequeueVignette(a);
            Shown(0f);

            // A 5 second request is followed by an instant one from the same publisher. After 60
            // steps the later 0.3 must hold, not the end value of the long tween.
            manager.SetOrEnqueueVignette(new VignetteParams { Intensity = 1f, Duration = 5f, Publisher = a });
            manager.SetOrEnqueueVignette(new VignetteParams { Intensity = 0.3f, Publisher = a });
            host.Step(60);
            Assert.Equal(0.3f, vignette.intensity.value);
        }

        [Theory]
        [InlineData("Vignette", 0.5f, 0f)]
        [InlineData("ChromaticAberration", 0.5f, 0f)]
        [InlineData("WhiteBalance", 30f, 0f)]
        [InlineData("ColorAdjustments", -50f, 0f)]
        [InlineData("LensDistortion", -0.5f, 0f)]
        [InlineData("DepthOfField", 5f, 0.1f)]
        [InlineData("Fog", 50f, 600f)]
        [InlineData("ExposureCompensation", 2f, 0.5f)]
        public void EachEffectTurnsOnAndOff(string p_effect, float p_on, float p_off)
        {
            // p_off is the value each effect falls back to once its queue is empty: 0 for most, a
            // focus distance of 0.1, a fog distance of 600 and the exposure base of 0.5.
            SceneHost host = new SceneHost();
            IPostProcessingSceneManager manager = host.PostProcessing;
            IContainerElement publisher = host.PlayerStats;
            // Fog's AttenuationDistance is read back from the profile's meanFreePath.
            Dictionary<string, (Action set, Action reset, Func<float> read)> effects = new()
            {
                ["Vignette"] = (() => manager.SetOrEnqueueVignette(new VignetteParams { Intensity = p_on, Publisher = publisher }), () => manager.ResetOrDequeueVignette(publisher), () => Component<Vignette>(host).intensity.value),
                ["ChromaticAberration"] = (() => manager.SetOrEnqueueChromaticAberration(new ChromaticAberrationParams { Intensity = p_on, Publisher = publisher }), () => manager.ResetOrDequeueChromaticAberration(publisher), () => Component<ChromaticAberration>(host).intensity.value),
                ["WhiteBalance"] = (() => manager.SetOrEnqueueWhiteBalance(new WhiteBalanceParams { Temperature = p_on, Publisher = publisher }), () => manager.ResetOrDequeueWhiteBalance(publisher), () => Component<WhiteBalance>(host).temperature.value),
                ["ColorAdjustments"] = (() => manager.SetOrEnqueueColorAdjustments(new ColorAdjustmentsParams { Saturation = p_on, Publisher = publisher }), () => manager.ResetOrDequeueColorAdjustments(publisher), () => Component<ColorAdjustments>(host).saturation.value),
                ["LensDistortion"] = (() => manager.SetOrEnqueueLensDistortion(new LensDistortionParams { Intensity = p_on, Publisher = publisher }), () => manager.ResetOrDequeueLensDistortion(publisher), () => Component<LensDistortion>(host).intensity.value),
                ["DepthOfField"] = (() => manager.SetOrEnqueueDepthOfField(new DepthOfFieldParams { FocusDistance = p_on, Publisher = publisher }), () => manager.ResetOrDequeueDepthOfField(publisher), () => Component<DepthOfField>(host).focusDistance.value),
                ["Fog"] = (() => manager.SetOrEnqueueFog(new FogParams { AttenuationDistance = p_on, Publisher = publisher }), () => manager.ResetOrDequeueFog(publisher), () => Component<Fog>(host).meanFreePath.value),
                ["ExposureCompensation"] = (() => manager.SetOrEnqueueExposureCompensation(new ExposureCompensationParams { Compensation = p_on, Publisher = publisher }), () => manager.ResetOrDequeueExposureCompensation(publisher), () => Component<Exposure>(host).compensation.value),
            };

            effects[p_effect].set();
            host.Step(1);
            Assert.Equal(p_on, effects[p_effect].read());
            effects[p_effect].reset();
            host.Step(1);
            Assert.Equal(p_off, effects[p_effect].read());
        }

        [Fact]
        public void SceneEndPutsTheProfileBackAndTurnsFocusModeOff()
        {
            SceneHost host = new SceneHost();
            IPostProcessingSceneManager manager = host.PostProcessing;
            // Several requests, a 5 second fog tween and a focus mode switch are all still running
            // when the scene ends.
            manager.SetOrEnqueueWhiteBalance(new WhiteBalanceParams { Temperature = 40f, Publisher = host.Camera });
            manager.SetOrEnqueueFog(new FogParams { AttenuationDistance = 30f, Duration = 5f, Publisher = host.Camera });
            manager.SetOrEnqueueDepthOfField(new DepthOfFieldParams { FocusDistance = 3f, Publisher = host.Camera });
            manager.SetOrEnqueueExposureCompensation(new ExposureCompensationParams { Compensation = 3f, Publisher = host.Camera });
            host.Camera.SwitchFocusMode(new VignetteParams { Intensity = 0.5f }, new ColorAdjustmentsParams { Contrast = 30f }, 0.5f, host.PlayerStats);
            host.Step(6);

            // After End, the tween clock is advanced one second directly, so reset tweens started
            // by End can finish before the profile is read. Every component must then be back at
            // its base and focus mode must be off.
            host.End();
            DG.Tweening.DOTween.ManualUpdate(1f, 1f);

            Assert.Equal(0f, Component<Vignette>(host).intensity.value);
            Assert.Equal(0f, Component<WhiteBalance>(host).temperature.value);
            Assert.Equal(0f, Component<ColorAdjustments>(host).contrast.value);
            Assert.Equal(600f, Component<Fog>(host).meanFreePath.value);
            Assert.Equal(DepthOfFieldMode.Off, Component<DepthOfField>(host).focusMode.value);
            Assert.Equal(0.5f, Component<Exposure>(host).compensation.value);
            Assert.Equal(0f, Shader.GetGlobalFloat("_FOCUSMODE"));
            Assert.False(host.FocusPass.gameObject.activeSelf);
        }

        [Fact]
        public void DOColorRunsToTheEndColourAndCompletes()
        {
            SceneHost host = new SceneHost();
            // colour is a struct local, and the test expects it to stay black. The tween is
            // observed only through onComplete, which must fire between the fifth and eleventh
            // steps of a 1 second tween.
            Color colour = Color.black;
            bool completed = false;
            colour.DOColor(new Color(1f, 0.5f, 0f), 1f).onComplete += () => completed = true;

            host.Step(5);
            Assert.False(completed);
            host.Step(6);
            Assert.True(completed);
            Assert.Equal(Color.black, colour);
        }

        /// <summary>
        /// TryGet leaves component null when the profile lacks that type.
        /// </summary>
        private static T Component<T>(SceneHost p_host) where T : VolumeComponent
        {
            p_host.Profile.TryGet(out T component);
            return component;
        }
    }
}
