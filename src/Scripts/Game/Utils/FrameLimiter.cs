/*
 * Caps the frame rate by busy-waiting inside Update until 1/desiredFPS seconds of clock time have
 * passed; Start leaves it off.
 */
using System;
using UnityEngine;

public class FrameLimiter : MonoBehaviourSingletonPersistent<FrameLimiter> 
{
    //Frame cap we want
    private int desiredFPS;

    private bool enableLimiter;

    void Start()
    {
        enableLimiter = false;
    }
    
    void Update()
    {
        if (!enableLimiter) return;
        
        long preUpdateTicks = DateTime.Now.Ticks;
        long msStep = preUpdateTicks;
        // With desiredFPS 30 the loop spins about 0.033 s each frame, added to the frame's other
        // work.
        float frameDuration = 1f / desiredFPS;
        
        while (true)
        {
            msStep = DateTime.Now.Ticks;
            float deltaTimeMS = (float)new TimeSpan(msStep - preUpdateTicks).TotalSeconds;
            if (deltaTimeMS >= frameDuration)
            {
                break;
            }
        }
    }
}
