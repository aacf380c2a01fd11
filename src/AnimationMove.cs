/*
 * Slides this UI element back and forth between two anchored positions, taking m_timer seconds per
 * leg. Update advances one shared timer and swaps direction each time a leg completes.
 */
using UnityEngine;

public class AnimationMove : MonoBehaviour {
	[Header("use anchor position")]
	public Vector2 m_from = Vector2.zero;
	public Vector2 m_to = Vector2.zero;
	public float m_timer = 1;
	bool reverse = false;

	RectTransform rectTrans;
	float tempTimer = 0;

	void Awake()
	{
		rectTrans = GetComponent<RectTransform>();
	}

	void Update()
	{
		if(reverse)
		{
			tempTimer += Time.deltaTime;
			rectTrans.anchoredPosition = Vector2.Lerp(m_to, m_from, tempTimer / m_timer);
		}else{
			tempTimer += Time.deltaTime;
			rectTrans.anchoredPosition = Vector2.Lerp(m_from, m_to, tempTimer / m_timer);
		}

		// Vector2.Lerp clamps its factor to 1, so the end point is reached exactly. Any time past
		// m_timer is dropped when the timer resets. For example, with m_timer 1, a frame at 1.02 s
		// lands on the end point and restarts the next leg from 0.
		if(tempTimer >= m_timer)
		{
			reverse = !reverse;
			tempTimer = 0;
		}
	}
}
