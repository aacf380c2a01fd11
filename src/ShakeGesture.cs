/*
 * Detects shakes from the accelerometer. A low-pass filter tracks the slow, gravity-like part of
 * the signal, and whatever is left over is treated as motion. While m_isActive is true, each frame
 * above the threshold stores a timestamp. Once enough timestamps fall within shakeTimer seconds,
 * cbOverShakeCount fires once and is then cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ShakeGesture : MonoBehaviour
{
    public bool m_isActive;

    private float accelerometerUpdateInterval = 1.0f / 60.0f;
    private float lowPassKernelWidthInSeconds = 1.0f;
    private float lowPassFilterFactor;

    private Vector3 lowPassValue = Vector3.zero;
    private Vector3 acceleration;
    private Vector3 deltaAcceleration;

    private float shakeDetectionThreshold = 4.0f;
    /// <summary>
    /// 定義搖晃時間內搖晃n次才算數
    /// </summary>
    [HideInInspector]
    public float shakeTimer = 3f;
    public int shakeCount;

    private List<float> shakeCounter = new List<float>();

    public Action cbOverShakeCount;

    void Start()
    {
        // With these settings the factor is (1/60) / 1 ≈ 0.0167. The baseline moves about 1.7%
        // toward the raw reading each frame.
        lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
        // The threshold is squared once so it can be compared with sqrMagnitude. The test is then
        // |delta| ≥ 4 with no square root.
        shakeDetectionThreshold *= shakeDetectionThreshold;
        lowPassValue = Input.acceleration;
    }

    void Update()
    {
        acceleration = Input.acceleration;
        // The filter runs even while the gesture is inactive, so the baseline is current when
        // detection is switched on.
        lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
        deltaAcceleration = acceleration - lowPassValue;
        {
            if (m_isActive)
            {
                if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold)
                {
                    float currTime = Time.time;
                    // Every frame over the threshold adds a timestamp, so one strong shake lasting
                    // several frames counts several times. Entries older than shakeTimer are then
                    // dropped.
                    shakeCounter.Insert(0, currTime);
                    shakeCounter.RemoveAll((float o) => o < currTime - shakeTimer);

                    if (cbOverShakeCount != null)
                    {
                        if (shakeCounter.Count >= shakeCount)
                        {
                            cbOverShakeCount();

                            // Clearing the callback makes it fire once. It must be assigned again
                            // to detect another shake.
                            cbOverShakeCount = null;
                        }
                    }

                    Debug.Log("Shake event detected at time " + Time.time + "|count:" + shakeCounter.Count);
                }
            }
        }
    }
}
