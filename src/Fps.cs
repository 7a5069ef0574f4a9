using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Fps : MonoBehaviour {	
	public 	float updateInterval;
	public	Text tekst;
	private	float accum,timeleft;
	private	int frames;
	
	public Fps() {
		updateInterval=0.5f;
	}	
	
	public void Start () => timeleft = updateInterval;

	public void Update () {	
		// A paused frame (zero deltaTime) adds nothing and does not count.
		if(Time.deltaTime == 0) return;
		timeleft -= Time.deltaTime;		
		// Averages per-frame rate scaled by timeScale.
		accum += Time.timeScale/Time.deltaTime;	++frames;		
		if( timeleft <= 0.0 )
		{
			// Shows the average every updateInterval seconds with two decimals.
			tekst.text=(accum/frames).ToString("f2");
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}
}
