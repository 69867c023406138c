// Stand-in for the maker's core framework (ElleLia.Core), not to be had: the coroutine, time and statistics managers.
using System;
using System.Collections;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Management.Logic
{
    public interface ICoroutinesSceneManager : ILogicManager<ISceneContainer>
    {
        /// <summary>
        /// Runs p_routine for p_owner as Unity does: the first step at once, then one step each tick.
        /// </summary>
        void StartCoroutine(IEnumerator p_routine, IContainerElement p_owner);
    }

    public class CoroutinesSceneManager : LogicManager<ISceneContainer>, ICoroutinesSceneManager
    {
        private readonly List<IEnumerator> _routines = new List<IEnumerator>();

        public CoroutinesSceneManager(ISceneContainer p_container) : base(p_container) { }

        public void StartCoroutine(IEnumerator p_routine, IContainerElement p_owner)
        {
            if (p_routine.MoveNext())
            {
                _routines.Add(p_routine);
            }
        }

        public void InitializeElement() { }

        public void TickElement() => _routines.RemoveAll(x => !x.MoveNext());

        public void DisposeElement() => _routines.Clear();
    }
}

namespace ElleLia.Core.Time.Logic
{
    public interface ITimeProjectManager : ILogicManager<IProjectContainer>
    {
        event Action OnCustomTick;
    }

    /// <summary>
    /// Raises <see cref="OnCustomTick"/> on each tick of the project.
    /// </summary>
    public class TimeProjectManager : LogicManager<IProjectContainer>, ITimeProjectManager
    {
        public event Action OnCustomTick;

        public TimeProjectManager(IProjectContainer p_container) : base(p_container) { }

        public void InitializeElement() { }

        public void TickElement() => OnCustomTick?.Invoke();

        public void DisposeElement() => OnCustomTick = null;
    }
}

namespace ElleLia.Core.Statistics.Logic
{
    public interface IStatisticsObjectManager : ILogicManager<IObjectContainer> { }

    /// <summary>
    /// The statistics of an object; the player's one publishes its effects' post-processing requests.
    /// </summary>
    public class StatisticsObjectManager : LogicManager<IObjectContainer>, IStatisticsObjectManager
    {
        public StatisticsObjectManager(IObjectContainer p_container) : base(p_container) { }

        public void InitializeElement() { }

        public void DisposeElement() { }
    }
}
