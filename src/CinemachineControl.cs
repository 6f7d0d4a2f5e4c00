/*
 * Screen shake for a Cinemachine virtual camera. ShakeCam sets the Perlin noise amplitude and a
 * timer, and Update zeroes the amplitude once the timer reaches zero. Callers reach it through the
 * static Instance, which is set in Awake.
 */
using Cinemachine;
using UnityEngine;

public class CinemachineControl : MonoBehaviour
{
    public static CinemachineControl Instance { get; private set; }

    private CinemachineVirtualCamera camera;
    private float shakeTimer;
    private CinemachineBasicMultiChannelPerlin multiChannelPerlin;

    private void Awake()
    {
        Instance = this;
        camera = GetComponent<CinemachineVirtualCamera>();
        multiChannelPerlin = camera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
    }

    private void Update()
    {
        shakeTimer -= Time.deltaTime;
        if (shakeTimer <= 0f)
        {
            multiChannelPerlin.m_AmplitudeGain = 0f;
        }
    }

    public void ShakeCam(float intensity, float time)
    {
        multiChannelPerlin.m_AmplitudeGain = intensity;
        shakeTimer = time;
    }
}
