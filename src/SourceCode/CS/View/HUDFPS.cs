using System;

using UnityEngine;

public class HUDFPS : MonoBehaviour {
    public float updateInterval = 0.5f;
    public string fpsText = string.Empty;
    float accum   = 0.0f; // FPS accumulated over the interval
    int frames  = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval
    
    void Start()
    {
        timeleft = updateInterval;    
    }
    
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Averages the per-frame rates instead of counting frames. For example, frames of 0.02s
        // and 0.04s at timeScale 1 give (50+25)/2 = 37.5. When timeScale is 0, frames add 0.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;
        
        // Interval ended - update GUI text and start new interval
        if( timeleft <= 0.0 )
        {
            // display two fractional digits (f2 format)
            float fps = accum/frames;
            string format = System.String.Format("{0:F2} FPS",fps);

            fpsText = format;            
            // Restarts from the full interval, so any time past zero is dropped.
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
