// Stand-in for the maker's core framework (ElleLia.Core), not to be had: quest steps and localized texts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Quests.Logic
{
    /// <summary>
    /// A quest step; the quest system initializes, enables and disables it for the player.
    /// </summary>
    public abstract class QuestNode : ScriptableObject
    {
        /// <summary>
        /// Raised each time the step reports that its objective is met.
        /// </summary>
        public event Action<QuestNode> OnProcess;

        public IObjectContainer PlayerContainer { get; private set; }

        #region Methods
        public void Initialize(IObjectContainer p_playerContainer)
        {
            PlayerContainer = p_playerContainer;
            OnInitialize(p_playerContainer);
        }

        public void Enable() => OnEnabled(PlayerContainer);
        public void Disable() => OnDisabled(PlayerContainer);
        protected void PublishOnProcess() => OnProcess?.Invoke(this);

        protected abstract void OnInitialize(IObjectContainer p_playerContainer);
        protected abstract void OnEnabled(IObjectContainer p_playerContainer);
        protected abstract void OnDisabled(IObjectContainer p_playerContainer);
        public abstract string GetObjectiveText();
        protected abstract string SaveRegisterGuid();
        #endregion
    }

    public static class LocalizationManager
    {
        /// <summary>
        /// The text under p_key in the table Localization/{p_table}.json beside the program.
        /// </summary>
        public static string GetLocalizedText(string p_table, string p_key)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Localization", p_table + ".json");
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))[p_key];
        }
    }
}
