/*
 * Covers the focus mode quest node and the VFX spawn helper. The quest is started with the tracks
 * object's GUID string, and its OnProcess calls are counted. They are expected only while focus
 * mode is on and the tracks are near and in view, and an unknown GUID is expected to write an
 * error to standard error. SpawnVfx copies a prefab at a position and scale, with either a
 * trailing float or a direction, and the copy is later destroyed.
 */
using System.IO;
using ElleLia.VF.Visualization.Data;
using ElleLia.VF.Visualization.Example;
using ElleLia.VF.Visualization.Logic;
using UnityEngine;
using Xunit;

namespace ElleLia.VF.Visualization.Tests
{
    public class QuestAndVfxTests
    {
        [Fact]
        public void FocusQuestPassesOnlyInFocusModeWithTheTracksNearAndInView()
        {
            SceneHost host = new SceneHost();
            FocusModeQuestNode quest = host.StartFocusQuest(host.Tracks.Guid.ToString());
            int passes = 0;
            quest.OnProcess += x => passes++;
            Transform tracks = host.Tracks.GameObject.transform;

            // There are no passes before focus mode. After the 0.5 second switch, the tracks at
            // their start place must pass.
            host.Step(3);
            Assert.Equal(0, passes);
            host.Camera.SwitchFocusMode(new VignetteParams(), new ColorAdjustmentsParams(), 0.5f, host.PlayerStats);
            host.Step(7);
            Assert.True(passes > 0);

            passes = 0;
            // With the tracks 12 units ahead and then 6 behind, nothing may pass even in focus
            // mode, and the objective text keeps its wording.
            tracks.localPosition = new Vector3(0f, 0f, 12f);
            host.Step(2);
            tracks.localPosition = new Vector3(0f, 0f, -6f);
            host.Step(2);
            Assert.Equal(0, passes);
            Assert.Equal("Use focus mode to find the tracks.", quest.GetObjectiveText());
        }

        [Fact]
        public void FocusQuestWithAnUnknownTracksGuidLogsTheError()
        {
            SceneHost host = new SceneHost();
            StringWriter errors = new StringWriter();
            // Console.Error is swapped for a writer and restored right after the call, so the
            // logged error can be read from the writer.
            TextWriter standardError = System.Console.Error;
            System.Console.SetError(errors);

            host.StartFocusQuest("00000000-0000-0000-0000-000000000001");
            System.Console.SetError(standardError);

            Assert.Contains("Cannot find tracks object on scene with GUID: 00000000-0000-0000-0000-000000000001", errors.ToString());
        }

        [Fact]
        public void SpawnVfxPlacesScalesTurnsAndDestroysTheCopy()
        {
            SceneHost host = new SceneHost();
            GameObject prefab = new GameObject("Sparks");
            GameObject still = VisualizationUtils.SpawnVfx(prefab, new Vector3(1f, 2f, 3f), new Vector3(2f, 2f, 2f), 0.5f);
            // This overload takes a direction: Vector3.right becomes the copy's up axis while
            // forward stays forward.
            GameObject turned = VisualizationUtils.SpawnVfx(prefab, Vector3.zero, Vector3.right, Vector3.one);

            CameraTests.AssertNear(new Vector3(1f, 2f, 3f), still.transform.position);
            CameraTests.AssertNear(new Vector3(2f, 2f, 2f), still.transform.localScale);
            CameraTests.AssertNear(Vector3.up, still.transform.rotation * Vector3.up);
            CameraTests.AssertNear(Vector3.right, turned.transform.rotation * Vector3.up);
            CameraTests.AssertNear(Vector3.forward, turned.transform.rotation * Vector3.forward);
            host.Step(6);
            // These checks rely on Unity's == for destroyed objects. The copy spawned with 0.5 is
            // gone after six steps, and the turned copy lasts until the 45 later steps have run.
            Assert.True(still == null);
            Assert.False(turned == null);
            host.Step(45);
            Assert.True(turned == null);
        }
    }
}
