// Stand-in for Cinemachine: plain, it holds the lens values and blends nothing.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float FieldOfView;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens;
    }

    public class CinemachineBlenderSettings : ScriptableObject { }
}
