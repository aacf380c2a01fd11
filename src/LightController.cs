/*
 * Pulses this object's image alpha on a sine wave.
 */
using UnityEngine;
using System;

public class LightController : MonoBehaviour
{
    public float baseValue = 0f;
    private float value = 0f;

    private float timer = 0f;

    public float speed = 1f;

    private bool flag = true;
    // Use this for initialization
    void Start()
    {

    }
	
	// Update is called once per frame
	void Update () {
        UnityEngine.UI.Image image = GetComponent<UnityEngine.UI.Image>();
        timer += Time.deltaTime;
        double x = timer * 2f * Math.PI;
        // Alpha runs from baseValue to baseValue + 1 with a period of speed seconds, so with speed
        // 2 one full pulse takes 2 s.
        float value = (float)(0.5 * Math.Sin(x / speed)) + 0.5f + baseValue;
        image.color = new Color(1f, 1f, 1f, value);
	}
}
