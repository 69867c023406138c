// The host's part, done here as Unity, Zenject's scene context and the core framework would do it: not part of the module.
using System;
using System.Reflection;
using Cinemachine;
using DG.Tweening;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Statistics.Logic;
using ElleLia.Core.Time.Logic;
using ElleLia.VF.Visualization.Data;
using ElleLia.VF.Visualization.Logic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using Zenject;

namespace ElleLia.VF.Visualization.Example
{
    /// <summary>
    /// One loaded scene: the objects the installer's fields point at, the core containers, the installer run
    /// through Zenject, and a frame loop.
    /// </summary>
    public class SceneHost
    {
        #region Variables
        public readonly ProjectContainer Project = new ProjectContainer();
        public readonly SceneContainer Scene;
        public readonly ObjectContainer Player;
        public readonly ObjectContainer Tracks;
        public readonly DiContainer Container = new DiContainer();
        public readonly GameObject CameraHolder = new GameObject("Camera_Holder");
        public readonly GameObject PlayerArms = new GameObject("Player_Arms");
        public readonly CinemachineVirtualCamera VirtualCamera;
        public readonly CustomPassVolume FocusPass = new GameObject("Focus Custom Pass").AddComponent<CustomPassVolume>();
        public readonly VolumeProfile Profile = ScriptableObject.CreateInstance<VolumeProfile>();
        public readonly Material FootprintMaterial = new Material();
        public readonly CameraFov Fov = new CameraFov();
        public readonly DarkvisionEffectDefinitionSO Darkvision = ScriptableObject.CreateInstance<DarkvisionEffectDefinitionSO>();
        public readonly EffectsDatabaseSO EffectsDatabase = ScriptableObject.CreateInstance<EffectsDatabaseSO>();
        #endregion

        #region Properties
        public ICameraSceneManager Camera => Container.Resolve<ICameraSceneManager>();
        public IPostProcessingSceneManager PostProcessing => Container.Resolve<IPostProcessingSceneManager>();
        public IEffectsSceneManager Effects => Scene.GetElement<IEffectsSceneManager>(true);
        public IStatisticsObjectManager PlayerStats => Player.GetElement<IStatisticsObjectManager>(true);
        private ElementsContainer[] Containers => new ElementsContainer[] { Project, Scene, Player, Tracks };
        #endregion

        #region Constructors
        public SceneHost()
        {
            // The player, with the camera holder at eye height; the main camera, the virtual camera
            // and the arms sit in the holder, and the tracks lie 6 m ahead.
            GameObject player = new GameObject("Player");
            CameraHolder.transform.SetParent(player.transform);
            CameraHolder.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            GameObject mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
            mainCamera.AddComponent<HDAdditionalCameraData>();
            mainCamera.transform.SetParent(CameraHolder.transform);
            VirtualCamera = new GameObject("CM vcam").AddComponent<CinemachineVirtualCamera>();
            VirtualCamera.transform.SetParent(CameraHolder.transform);
            VirtualCamera.m_Lens.FieldOfView = 100f;
            PlayerArms.transform.SetParent(CameraHolder.transform);
            GameObject tracks = new GameObject("Tracks");
            tracks.transform.localPosition = new Vector3(0f, 0f, 6f);
            tracks.AddComponent<BoxCollider>().size = new Vector3(1f, 0.2f, 2f);

            // The global volume's profile has one authored component.
            Volume globalVolume = new GameObject("Global Volume").AddComponent<Volume>();
            globalVolume.sharedProfile = Profile;
            Profile.Add<Exposure>(true).compensation.value = 0.5f;
            DarkvisionEffect.Parameters darkvision = (DarkvisionEffect.Parameters)Darkvision.Parameters;
            darkvision.Compensation = 2f;
            darkvision.LerpTime = 1f;
            EffectsDatabase.SaveRegisters.ConditionRegisters.AddRegister(typeof(DurationCondition), ScriptableObject.CreateInstance<RegisterDefinitionSO>());

            new TimeProjectManager(Project);
            Scene = new SceneContainer(Project);
            new CoroutinesSceneManager(Scene);
            new EffectsSceneManager(Scene);
            Player = new ObjectContainer(Scene, player, true);
            new StatisticsObjectManager(Player);
            Project.Player = Player;
            Tracks = new ObjectContainer(Scene, tracks);

            VisualizationSceneInstaller installer = new GameObject("Scene Context").AddComponent<VisualizationSceneInstaller>();
            SetSerializedField(installer, "_blender", ScriptableObject.CreateInstance<CinemachineBlenderSettings>());
            SetSerializedField(installer, "_mainCamera", mainCamera.AddComponent<UnityEngine.Camera>());
            SetSerializedField(installer, "_cameraHolder", CameraHolder);
            SetSerializedField(installer, "_playerArms", PlayerArms);
            SetSerializedField(installer, "_focusCustomPass", FocusPass);
            SetSerializedField(installer, "_cameraFov", Fov);
            SetSerializedField(installer, "_globalVolume", globalVolume);
            SetSerializedField(installer, "_sunLight", new GameObject("Sun").AddComponent<Light>());
            SetSerializedField(installer, "_moonLight", new GameObject("Moon").AddComponent<Light>());
            SetSerializedField(installer, "_footprintFocusMaterial", FootprintMaterial);
            SetSerializedField(installer, "_bloodDecalFocusMaterial", new Material());
            SetSerializedField(installer, "_darkvisionEffectDef", Darkvision);

            // Zenject's scene context: the installer binds, the NonLazy managers are built, then the
            // core containers initialize their elements.
            Container.Bind<ISceneContainer>().FromInstance(Scene);
            installer.Container = Container;
            installer.InstallBindings();
            Container.ResolveRoots();
            Array.ForEach(Containers, x => x.InitializeElements());
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs p_frames frames of p_deltaTime seconds: the containers tick, then the tweens move on.
        /// </summary>
        public void Step(int p_frames, float p_deltaTime = 0.1f)
        {
            for (int i = 0; i < p_frames; i++)
            {
                Time.deltaTime = p_deltaTime;
                Time.time += p_deltaTime;
                Array.ForEach(Containers, x => x.TickElements());
                DOTween.ManualUpdate(p_deltaTime, p_deltaTime);
            }
        }

        /// <summary>
        /// The scene's end: the containers dispose their elements.
        /// </summary>
        public void End() => Array.ForEach(Containers, x => x.DisposeElements());

        /// <summary>
        /// The quest system's part: the focus-mode step, pointed at p_tracksGuid, set up for the player and enabled.
        /// </summary>
        public FocusModeQuestNode StartFocusQuest(string p_tracksGuid)
        {
            FocusModeQuestNode node = ScriptableObject.CreateInstance<FocusModeQuestNode>();
            SetSerializedField(node, "_tracksGUID", p_tracksGuid);
            node.Initialize(Player);
            node.Enable();
            return node;
        }

        /// <summary>
        /// Sets a private [SerializeField] field, as Unity's loader does from the scene file.
        /// </summary>
        public static void SetSerializedField(object p_target, string p_field, object p_value)
        {
            p_target.GetType().GetField(p_field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(p_target, p_value);
        }
        #endregion
    }
}
