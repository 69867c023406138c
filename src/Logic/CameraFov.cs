using System;
using UnityEngine;

namespace ElleLia.VF.Visualization.Logic
{
    /// <summary>
    /// Object holds information and functionality for custom FOV handling.
    /// </summary>
    [Serializable]
    public class CameraFov
    {
        /// <summary>
        /// The start and end values for FOV.
        /// </summary>
        public Vector2Int FovRange = new Vector2Int(60, 90);
        /// <summary>
        /// The required arms position for the start of the FOV range.
        /// </summary>
        public Vector3 PlayerArmsPositionForMinFov = new Vector3(0f, 1.65f, 0.1f);
        /// <summary>
        /// The required arms position for the end of the FOV range.
        /// </summary>
        public Vector3 PlayerArmsPositionForMaxFov = new Vector3(0f, 1.65f, 0f);
    }
}
