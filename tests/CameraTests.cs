/*
 * Drives a freshly built SceneHost through the camera scene manager's public calls. After stepping
 * the scene it checks the virtual camera lens, the player arms, the focus pass object, the
 * _FOCUSMODE shader global and the post-processing profile. Each test builds its own host because
 * engine state is global and the tests run one at a time. Timed changes are checked by how many
 * steps have run, not by waiting.
 */
using ElleLia.VF.Visualization.Data;
using ElleLia.VF.Visualization.Example;
using ElleLia.VF.Visualization.Logic;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using Xunit;

// The engine's clock, shader globals and tweens are global, as in Unity: one scene runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElleLia.VF.Visualization.Tests
{
    public class CameraTests
    {
        /// <summary>
        /// Vectors are compared within a 1e-3 distance so float rounding from tweens and
        /// interpolation does not fail the check. The method is internal static so QuestAndVfxTests
        /// reuses it.
        /// </summary>
        internal static void AssertNear(Vector3 p_expected, Vector3 p_actual)
        {
            Assert.True(Vector3.Distance(p_expected, p_actual) < 1e-3f, $"expected {p_expected}, got {p_actual}");
        }

        [Fact]
        public void SceneStartBuildsBothManagersAndPreparesTheScene()
        {
            // No step runs before these asserts, so all of them must hold straight after the host
            // is constructed.
            SceneHost host = new SceneHost();

            Assert.Same(host.Camera, host.Scene.GetElement<ICameraSceneManager>(true));
            Assert.Same(host.PostProcessing, host.Scene.GetElement<IPostProcessingSceneManager>(true));
            Assert.False(host.FocusPass.gameObject.activeSelf);
            Assert.Equal(0f, Shader.GetGlobalFloat("_FOCUSMODE"));
            Assert.Equal(90f, host.VirtualCamera.m_Lens.FieldOfView);
            // The profile is expected to hold eight components, one for each effect the theory in
            // PostProcessingTests turns on and off. A compensation of 0.5 is the base value that
            // the darkvision and scene end tests return to.
            Assert.Equal(8, host.Profile.components.Count);
            Assert.True(host.Profile.TryGet(out Exposure exposure));
            Assert.Equal(0.5f, exposure.compensation.value);
        }

        [Fact]
        public void UpdateFovClampsAndPlacesTheArms()
        {
            SceneHost host = new SceneHost();

            // 200 and 10 lie outside the range and are expected to clamp to 90 and 60, with the
            // arms at the matching end position. 75 lies halfway between 60 and 90.
            host.Camera.UpdateFov(200f);
            Assert.Equal(90f, host.VirtualCamera.m_Lens.FieldOfView);
            AssertNear(host.Fov.PlayerArmsPositionForMaxFov, host.PlayerArms.transform.localPosition);
            host.Camera.UpdateFov(10f);
            Assert.Equal(60f, host.VirtualCamera.m_Lens.FieldOfView);
            AssertNear(host.Fov.PlayerArmsPositionForMinFov, host.PlayerArms.transform.localPosition);
            host.Camera.UpdateFov(75f);
            AssertNear(new Vector3(0f, 1.65f, 0.05f), host.PlayerArms.transform.localPosition);

            // Writing the lens directly bypasses UpdateFov, and a single step is expected to pull
            // the 20 back up to the 60 floor.
            host.VirtualCamera.m_Lens.FieldOfView = 20f;
            host.Step(1);
            Assert.Equal(60f, host.VirtualCamera.m_Lens.FieldOfView);
        }

        [Fact]
        public void FocusModeSwitchesOnAndOffOverFrames()
        {
            SceneHost host = new SceneHost();
            host.Profile.TryGet(out Vignette vignette);
            host.Profile.TryGet(out ColorAdjustments color);
            VignetteParams vignetteParams = new VignetteParams { Intensity = 0.4f, Duration = 0.5f };
            ColorAdjustmentsParams colorParams = new ColorAdjustmentsParams { Saturation = -60f, Duration = 0.5f };
            int changes = 0;
            host.Camera.OnFocusModeChanged += () => changes++;

            // The switch takes 1 second, and the focus pass object is active as soon as it starts.
            // The second call comes while IsSwitchingFocusMode is still true and must neither
            // reverse the switch nor raise the event again, which is why changes is 1 after twelve
            // steps.
            host.Camera.SwitchFocusMode(vignetteParams, colorParams, 1f, host.PlayerStats);
            Assert.True(host.Camera.IsSwitchingFocusMode);
            Assert.True(host.FocusPass.gameObject.activeSelf);
            host.Camera.SwitchFocusMode(vignetteParams, colorParams, 1f, host.PlayerStats);
            host.Step(12);
            Assert.True(host.Camera.IsFocusModeOn);
            Assert.False(host.Camera.IsSwitchingFocusMode);
            Assert.Equal(1f, Shader.GetGlobalFloat("_FOCUSMODE"));
            Assert.Equal(0.4f, vignette.intensity.value);
            Assert.Equal(-60f, color.saturation.value);
            Assert.Equal(1, changes);

            // Switching off: five steps in, the vignette has already reached 0 while the pass
            // object stays active. Only after the full switch does the pass turn off, the global
            // return to 0 and the event fire a second time.
            host.Camera.SwitchFocusMode(vignetteParams, colorParams, 1f, host.PlayerStats);
            host.Step(5);
            Assert.Equal(0f, vignette.intensity.value);
            Assert.True(host.FocusPass.gameObject.activeSelf);
            host.Step(7);
            Assert.False(host.Camera.IsFocusModeOn);
            Assert.False(host.FocusPass.gameObject.activeSelf);
            Assert.Equal(0f, Shader.GetGlobalFloat("_FOCUSMODE"));
            Assert.Equal(0f, color.saturation.value);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void HolderResetTweensBackToTheStartPose()
        {
            SceneHost host = new SceneHost();
            // The holder is moved away from the start pose of (0, 1.6, 0) with no rotation. Both
            // 0.5 second resets then run together, and six steps are expected to finish them.
            host.CameraHolder.transform.localPosition = new Vector3(0.4f, 1.2f, -0.3f);
            host.CameraHolder.transform.localRotation = Quaternion.Euler(15f, 300f, 0f);

            host.Camera.ResetCameraHolderPosition(0.5f);
            host.Camera.ResetCameraHolderRotation(0.5f);
            host.Step(6);

            AssertNear(new Vector3(0f, 1.6f, 0f), host.CameraHolder.transform.localPosition);
            // The rotation is compared through the forward and up vectors it produces, so q and
            // -q, which are the same turn, both pass.
            AssertNear(Vector3.forward, host.CameraHolder.transform.localRotation * Vector3.forward);
            AssertNear(Vector3.up, host.CameraHolder.transform.localRotation * Vector3.up);
        }
    }
}
