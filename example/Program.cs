// The start: one scene of the module, with each job called once as the rest of the game would, and what came back.
using System;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Visualization.Data;
using ElleLia.VF.Visualization.Logic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace ElleLia.VF.Visualization.Example
{
    /// <summary>
    /// Drives one scene of the visualization module from start to end through SceneHost, printing
    /// what each call left behind. After each call comes host.Step, which ticks the project, scene,
    /// player and tracks containers and then advances the tweens by a fixed 0.1 s per frame, so
    /// each printed value shows where things stand after that many frames. The profile components
    /// fetched at the top are read again after every step. Focus mode is switched three times in
    /// all, the last time while the quest step is listening. host.End disposes the containers'
    /// elements last.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            SceneHost host = new SceneHost();
            // The host's constructor adds only Exposure to the profile, yet later lines read
            // vignette, color and aberration through these references, so those three components
            // must be in the profile once the constructor has run.
            host.Profile.TryGet(out Vignette vignette);
            host.Profile.TryGet(out ColorAdjustments color);
            host.Profile.TryGet(out ChromaticAberration aberration);
            host.Profile.TryGet(out Exposure exposure);
            Console.WriteLine($"Scene start: lens FOV {host.VirtualCamera.m_Lens.FieldOfView} (100 clamped), arms {host.PlayerArms.transform.localPosition}, focus pass active {host.FocusPass.gameObject.activeSelf}, _FOCUSMODE {Shader.GetGlobalFloat("_FOCUSMODE")}, profile components {host.Profile.components.Count}, exposure {exposure.compensation.value}");

            host.Camera.UpdateFov(75f);
            Console.WriteLine($"UpdateFov(75): lens FOV {host.VirtualCamera.m_Lens.FieldOfView}, arms {host.PlayerArms.transform.localPosition}");

            VignetteParams focusVignette = new VignetteParams { Intensity = 0.45f, Color = new Color(0.1f, 0f, 0.2f), Duration = 0.5f, Ease = Ease.InOutSine };
            ColorAdjustmentsParams focusColor = new ColorAdjustmentsParams { Saturation = -60f, Contrast = 20f, Duration = 0.5f };
            host.Camera.SwitchFocusMode(focusVignette, focusColor, 1f, host.PlayerStats);
            // Twelve frames of 0.1 s give 1.2 s, more than the 0.5 s Duration of both parameter
            // sets.
            host.Step(12);
            Console.WriteLine($"Focus mode on: _FOCUSMODE {Shader.GetGlobalFloat("_FOCUSMODE")}, custom pass active {host.FocusPass.gameObject.activeSelf}, vignette {vignette.intensity.value:F2}, saturation {color.saturation.value:F1}, footprint emission {host.FootprintMaterial.GetColor("_EmissiveColor")}");
            // The same call with the same arguments is made again, and its result is printed as
            // focus mode off.
            host.Camera.SwitchFocusMode(focusVignette, focusColor, 1f, host.PlayerStats);
            host.Step(12);
            Console.WriteLine($"Focus mode off: _FOCUSMODE {Shader.GetGlobalFloat("_FOCUSMODE")}, custom pass active {host.FocusPass.gameObject.activeSelf}, vignette {vignette.intensity.value:F2}, saturation {color.saturation.value:F1}");

            // The holder is moved and turned away from the pose the host gave it, local position
            // (0, 1.6, 0) with no rotation, before both resets are asked for over 0.5 s; Step(6)
            // then runs 0.6 s.
            host.CameraHolder.transform.localPosition = new Vector3(0.4f, 1.2f, -0.3f);
            host.CameraHolder.transform.localRotation = Quaternion.Euler(15f, 40f, 0f);
            host.Camera.ResetCameraHolderPosition(0.5f);
            host.Camera.ResetCameraHolderRotation(0.5f);
            host.Step(6);
            Console.WriteLine($"Holder reset: position {host.CameraHolder.transform.localPosition}, rotation {host.CameraHolder.transform.localRotation.eulerAngles}");

            // The request names host.Camera as its publisher, and the reset below passes that same
            // object; the four steps after each call cover 0.4 s, longer than the 0.3 s Duration.
            host.PostProcessing.SetOrEnqueueChromaticAberration(new ChromaticAberrationParams { Intensity = 0.8f, Duration = 0.3f, Publisher = host.Camera });
            host.Step(4);
            Console.Write($"Chromatic aberration request: set {aberration.intensity.value:F2}");
            host.PostProcessing.ResetOrDequeueChromaticAberration(host.Camera);
            host.Step(4);
            Console.WriteLine($", reset {aberration.intensity.value:F2}");

            // EffectsSceneManager hands the definition to the first controller whose Handles
            // accepts it and throws if there is none, so a controller for this definition must be
            // registered by now; the two conditions, 30 s and 5 s, are given in that order.
            IEffectData darkvision = host.Effects.AddEffect(host.Darkvision, host.Player, new DurationCondition { Duration = 30f }, new DurationCondition { Duration = 5f });
            // Eleven frames give 1.1 s, longer than the 1 s LerpTime the host set on the
            // darkvision parameters.
            host.Step(11);
            Console.WriteLine($"Darkvision on the player: exposure compensation {exposure.compensation.value:F2}");
            // One register is written and then read back. Each DurationCondition stores its
            // Duration under key 0 of its own register, under the DurationCondition register the
            // host added to the effects database, and the callbacks run only after Save and Load
            // have been called.
            SaveRegister register = new SaveRegister();
            darkvision.Save(register, host.EffectsDatabase);
            register.RunSaveCallbacks();
            DarkvisionEffect.Data loaded = new DarkvisionEffect.Data();
            loaded.Load(register, host.EffectsDatabase, host.Project);
            register.RunLoadCallbacks();
            // The casts assume the loaded conditions keep the saved order, so index 0 should print
            // 30 and index 1 should print 5.
            Console.WriteLine($"Darkvision saved and loaded: compensation {loaded.Params.Compensation}, lerp time {loaded.Params.LerpTime}, conditions {loaded.Conditions.Length} ({((DurationCondition)loaded.Conditions[0]).Duration} s, {((DurationCondition)loaded.Conditions[1]).Duration} s), player {loaded.Container.IsPlayer}");
            host.Effects.RemoveEffect(darkvision);
            host.Step(11);
            Console.WriteLine($"Darkvision removed: exposure compensation {exposure.compensation.value:F2}");

            // The quest node gets the tracks' container Guid as a string in its _tracksGUID field
            // and is initialized for the player before it is enabled.
            FocusModeQuestNode quest = host.StartFocusQuest(host.Tracks.Guid.ToString());
            bool completed = false;
            quest.OnProcess += x => completed = true;
            Console.Write($"Quest step \"{quest.GetObjectiveText()}\": before focus mode {completed}");
            host.Camera.SwitchFocusMode(focusVignette, focusColor, 1f, host.PlayerStats);
            host.Step(12);
            Console.WriteLine($", with the tracks 6 m ahead in focus mode {completed}");
            // The node is disabled once the check is done, so later steps leave it alone.
            quest.Disable();

            GameObject sparks = new GameObject("Sparks");
            sparks.transform.localScale = new Vector3(2f, 2f, 2f);
            // The source object has a scale of 2 on every axis; the printed position, up direction
            // and scale show what SpawnVfx made of the arguments.
            GameObject vfx = VisualizationUtils.SpawnVfx(sparks, new Vector3(1f, 0f, 3f), Vector3.right, new Vector3(0.5f, 0.5f, 0.5f), 1f);
            Console.Write($"SpawnVfx: {vfx.name} at {vfx.transform.position}, up {vfx.transform.rotation * Vector3.up}, scale {vfx.transform.localScale}");
            host.Step(11);
            Console.WriteLine($", alive after 1.1 s {vfx != null}");

            // Elements are disposed container by container in the order project, scene, player,
            // tracks, each container keeping the order in which its elements were added.
            host.End();
            Console.WriteLine($"Scene end: exposure {exposure.compensation.value:F2}, vignette {vignette.intensity.value:F2}, saturation {color.saturation.value:F1}, _FOCUSMODE {Shader.GetGlobalFloat("_FOCUSMODE")}, custom pass active {host.FocusPass.gameObject.activeSelf}");
        }
    }
}
