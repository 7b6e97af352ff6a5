// Stand-in for the Cinemachine camera package (Cinemachine), written for this project's scripts:
// plain camera settings the scripts set and read; nothing is rendered.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        // The highest priority camera is the live one.
        public int Priority = 10;
        public Transform m_Follow;
        public Transform m_LookAt;
        public Transform Follow { get { return m_Follow; } set { m_Follow = value; } }
        public Transform LookAt { get { return m_LookAt; } set { m_LookAt = value; } }

        // A pipeline stage such as the noise lives on the camera's object; null when it has none.
        public T GetCinemachineComponent<T>() where T : MonoBehaviour
        {
            return GetComponent<T>();
        }
    }

    // Camera shake noise: amplitude 0 means no shake.
    public class CinemachineBasicMultiChannelPerlin : MonoBehaviour
    {
        public float m_AmplitudeGain;
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public enum UpdateMethod { FixedUpdate, LateUpdate, SmartUpdate }

        public UpdateMethod m_UpdateMethod = UpdateMethod.SmartUpdate;
    }
}
