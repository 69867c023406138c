using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Visualization.Data;
using Cinemachine;
using System;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace ElleLia.VF.Visualization.Logic
{
    /// <summary>
    /// API and logic for managing everything that serves as a camera.
    /// </summary>
    public interface ICameraSceneManager : ILogicManager<ISceneContainer>
    {
        #region Properties
        /// <summary>
        /// The main camera.
        /// </summary>
        Camera Camera { get; }

        /// <summary>
        /// The object that holds the camera.
        /// </summary>
        GameObject CameraHolder { get; }

        /// <summary>
        /// The <see cref="CinemachineVirtualCamera"/> that is used to handle the main camera.
        /// </summary>
        CinemachineVirtualCamera MainVCam { get; }

        /// <summary>
        /// The <see cref="CinemachineBlenderSettings"/> that are used to blend between <see cref="CinemachineVirtualCamera"/>.
        /// </summary>
        CinemachineBlenderSettings Blender { get; }

        /// <summary>
        /// The <see cref="HDAdditionalCameraData"/> that holds high-definition information about the camera.
        /// </summary>
        HDAdditionalCameraData HDCameraData { get; }

        /// <summary>
        /// The default position of the camera inside the holder as well as the default rotation of the holder.
        /// </summary>
        CameraTransform DefaultHolderTransform { get; }

        /// <summary>
        /// Information about whether or not the focus mode is currently being switched.
        /// </summary>
        bool IsSwitchingFocusMode { get; }

        /// <summary>
        /// Information about whether or not the focus mode is currently on.
        /// </summary>
        bool IsFocusModeOn { get; }
        #endregion
        #region Events
        /// <summary>
        /// An event that is raised when focus mode is switched on or of.
        /// </summary>
        event Action OnFocusModeChanged;
        #endregion
        #region Methods
        /// <summary>
        /// Method that triggers a visual focus mode.
        /// </summary>
        void SwitchFocusMode(VignetteParams p_vignetteParams, ColorAdjustmentsParams p_colorParams, float p_switchTime, IContainerElement p_publisher);

        /// <summary>
        /// Method that resets the rotation of the camera holder.
        /// </summary>
        void ResetCameraHolderRotation(float p_time);

        /// <summary>
        /// Method that sets the position of the camera inside the holder back to default.
        /// </summary>
        void ResetCameraHolderPosition(float p_time);

        /// <summary>
        /// Method that changes the FOV of the camera.
        /// </summary>
        void UpdateFov(float p_fov);
        #endregion
    }

    /// <summary>
    /// Basic struct for storing local transform information.
    /// </summary>
    public struct CameraTransform
    {
        /// <summary>
        /// Used as the holder's default pose, which the reset methods return the camera and holder
        /// to.
        /// </summary>
        public Vector3 CameraHolderLocalPosition;
        public Quaternion CameraHolderLocalRotation;
    }

}
