/*
 * Averages per-frame rates, scaled by Time.timeScale, over each updateInterval seconds and stores
 * the result as text in fps.
 */
using UnityEngine;

[RequireComponent(typeof(DontDestroy))]
public class FramesPerSecond : MonoBehaviour
{
	private float accum = 0;
	private int frames = 0;
	private float timeleft;
	private string fps = "0";

	public float updateInterval = 1;
	//FPS跳变问题 又被坑 存在疑问, 帧率统一设置为60
	public int frameRates = 60;	

	private const string DemoMark = "Demo";

	void Start()
	{
		timeleft = updateInterval;
	}

	void OnDestroy()
	{
		
	}

	void OnEvent(string eventId, object para)
	{
		
	}

	void Update()
	{
		timeleft -= Time.deltaTime;
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		// Interval ended - start new interval
		if (timeleft <= 0.0)
		{
			// The cast applies to accum before dividing, so this is integer division. For example,
			// 60 frames of 1/60 s at timeScale 1 give accum 3600 and fps '60'.
			fps = "" + (int)accum / frames;
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
