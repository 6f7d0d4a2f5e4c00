// Stand-in for Cinemachine: a virtual camera whose noise component holds the shake amplitude. It moves no camera.
using UnityEngine;

namespace Cinemachine
{
    /// <summary>Its pipeline components sit on its own object.</summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public T GetCinemachineComponent<T>() => GetComponent<T>();
    }

    public class CinemachineBasicMultiChannelPerlin : MonoBehaviour
    {
        public float m_AmplitudeGain;
    }
}
