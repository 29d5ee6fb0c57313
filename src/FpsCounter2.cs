/*
 * Shows the current frame rate and a minimum each frame, coloring each value red below 30, yellow
 * below 60 and green otherwise. Every 1 s the minimum is reset to the current frame rate, so it
 * tracks only the latest interval. At 0.02 s per frame it shows 50.00 in yellow.
 */
using UnityEngine;
using UnityEngine.UI;

public class FpsCounter2 : MonoBehaviour {

	public Text fpsText;
	public Text minText;
	float timeLeft;
	float updateInterval = 1.0F;
	float minFps;
	
	void Start() 
	{ 
		timeLeft = updateInterval;
		// Starts high so that the first measured frame becomes the minimum.
		minFps = 120.0f;
	} 
	
	void Update() 
	{ 
		float timerate = Time.deltaTime;

		float fps = 1.0f / timerate;
		UpdateText("FPS:", fps, fpsText);

		if(fps < minFps)
		{
			minFps = fps;
		}
		UpdateText("min:", minFps, minText);
		
		timeLeft -= timerate;
		
		if( timeLeft <= 0.0 )
		{
			minFps = fps;
			timeLeft = updateInterval; 
		}
	} 

	private void UpdateText(string prefix, float fps, Text text)
	{
		text.text = string.Format("{0} {1:F2}", prefix, fps);
		if(fps < 30)
		{
			text.color = Color.red;
		}
		else if(fps < 60)
		{
			text.color = Color.yellow;
		}
		else
		{
			text.color = Color.green;
		}
	}
}
