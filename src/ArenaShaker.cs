/*
 * Shakes an object sideways: after a delay it moves it in 0.05 s steps by a random 15 to 20 scaled
 * with Config.RealHeight, alternating around the saved position. When the duration runs out it
 * restores the position and disables itself.
 */
using UnityEngine;

public class ArenaShaker : MonoBehaviour
{
	public float delay;
	public float duration;
	
	private Vector3 save;
	private float time;
	
	void Start()
	{
		save = transform.localPosition;
	}
	
	void Update()
	{
		delay -= Time.deltaTime;
		if (delay <= 0f)
		{
			if (duration > 0f)
			{
				time += Time.deltaTime;
				if (time >= 0.05f)
				{
					duration -= 0.05f;
					time -= 0.05f;
					DoShake();
				}
			}
			else
			{
				transform.localPosition = save;
				enabled = false;
			}
		}
	}
	
	void DoShake()
	{	
		Vector3 trans = transform.localPosition;
		float rand =  NGUITools.RandomRange(15, 20) * Config.RealHeight * 0.002f;
		if(trans.x > save.x)
			rand = - rand;		
		trans.x = trans.x + rand;
		transform.localPosition = trans;
	}
	
	public void Shake(float delayTime, float durationTime)
	{
		// The rest position is saved only when idle, so a new shake during a running one still
		// returns the object to its original place.
		if (!enabled)
			save = transform.localPosition;
		delay = delayTime;
		duration = durationTime;
		enabled = true;
	}
}
