/*
 * Checks the darkvision effect through the effects manager. On the player it pushes exposure
 * compensation from the 0.5 base to 2 over its lerp time, removing it brings the value back, and
 * the same effect on the tracks object leaves exposure alone. The second test writes an effect's
 * data into a SaveRegister and reads it into a new Data object, running the register's save and
 * load callbacks in between.
 */
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Visualization.Data;
using ElleLia.VF.Visualization.Example;
using UnityEngine.Rendering.HighDefinition;
using Xunit;

namespace ElleLia.VF.Visualization.Tests
{
    public class DarkvisionTests
    {
        [Fact]
        public void DarkvisionBrightensOnlyThePlayerAndReturnsToTheBase()
        {
            SceneHost host = new SceneHost();
            host.Profile.TryGet(out Exposure exposure);

            IEffectData data = host.Effects.AddEffect(host.Darkvision, host.Player);
            // After five steps the value must sit between base and target rather than jump. Six
            // more steps complete the lerp, whose LerpTime of 1 the save test reads back.
            host.Step(5);
            Assert.InRange(exposure.compensation.value, 0.6f, 1.9f);
            host.Step(6);
            Assert.Equal(2f, exposure.compensation.value);
            // Removal lerps back down, so eleven steps run before the base is checked.
            host.Effects.RemoveEffect(data);
            host.Step(11);
            Assert.Equal(0.5f, exposure.compensation.value);

            // The effect is added to the tracks instead of the player, so exposure must stay at
            // the base.
            host.Effects.RemoveEffect(host.Effects.AddEffect(host.Darkvision, host.Tracks));
            host.Step(11);
            Assert.Equal(0.5f, exposure.compensation.value);
        }

        [Fact]
        public void DarkvisionDataSavesAndLoadsItsValuesAndConditions()
        {
            SceneHost host = new SceneHost();
            IEffectData data = host.Effects.AddEffect(host.Darkvision, host.Player, new DurationCondition { Duration = 30f }, new DurationCondition { Duration = 5f });
            SaveRegister register = new SaveRegister();

            // Saving twice before the callbacks run must not duplicate anything. The conditions
            // are expected back once each and in the order they were given.
            data.Save(register, host.EffectsDatabase);
            data.Save(register, host.EffectsDatabase);
            register.RunSaveCallbacks();
            DarkvisionEffect.Data loaded = new DarkvisionEffect.Data();
            loaded.Load(register, host.EffectsDatabase, host.Project);
            register.RunLoadCallbacks();

            Assert.Equal(2f, loaded.Params.Compensation);
            Assert.Equal(1f, loaded.Params.LerpTime);
            Assert.Same(host.Player, loaded.Container);
            Assert.Equal(new[] { 30f, 5f }, System.Array.ConvertAll(loaded.Conditions, x => ((DurationCondition)x).Duration));

            // Copy must return a separate Parameters object, so changing the copy leaves the
            // loaded Compensation at 2.
            DarkvisionEffect.Parameters copy = (DarkvisionEffect.Parameters)loaded.Params.Copy();
            copy.Compensation = 7f;
            Assert.Equal(2f, loaded.Params.Compensation);
        }
    }
}
