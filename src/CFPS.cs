/*
 * Turns per-frame Update calls into a frame rate. Frames are counted over a window of checkTime
 * seconds, and when a window closes a rate and a copy capped at 60 are stored. Update must be
 * called once a frame for the numbers to mean anything, and turning isFPSOn off freezes all
 * counters.
 */
using UnityEngine;

public class CFPS
{
    private bool isFPSOn = true;
    private float fps;
    private float fpsInInterval;
    private float checkTime = 1.0f;
    private float elapsedTime;
    private int frameCount;
    private int totalFrameCount;

    public CFPS()
    {
	}
    void Start()
    {
    }

    public void Update()
    {
        CalFPS();
    }

    //############################ PRIVATE MEMBER FUNCTION ######################################
    void CalFPS()
    {
        if (this.isFPSOn == true)
        {
            this.elapsedTime = this.elapsedTime + Time.deltaTime;
            this.frameCount++;
            this.totalFrameCount++;

            // The window closes only once elapsed time passes checkTime, and the reset below
            // discards the overshoot instead of carrying it into the next window.
            if (this.elapsedTime > this.checkTime)
            {
                // The count is scaled to one second: 45 frames in a 0.5 s window give 90, and the
                // capped copy of that is 60.
                this.fps = (float)this.frameCount * (1.0f / this.checkTime);

                this.elapsedTime = 0.0f;
                this.frameCount = 0;

                if (this.fps > 60.0f)
                {
                    this.fpsInInterval = 60.0f;
                }
                else
                {
                    this.fpsInInterval = this.fps;
                }
            }
        }
    }

    public bool IsFPSOn
    {
        get
        {
            return this.isFPSOn;
        }
        set
        {
            this.isFPSOn = value;
        }
    }

    public float FPS
    {
        get
        {
            return this.fps;
        }

        set
        {
            this.fps = value;
        }
    }

    public float FPSInOneSecondInterval
    {
        get
        {
            return this.fpsInInterval;
        }

        set
        {
            this.fpsInInterval = value;
        }
    }

    public float FPSCheckTime
    {
        get
        {
            return this.checkTime;
        }
        set
        {
            this.checkTime = value;
        }
    }

    /// <summary>
    /// Returns totalFrameCount, the frames counted while the counter was on since creation; CalFPS
    /// never resets it, and only this setter can.
    /// </summary>
    public int FPSCountInOneSecondInterval
    {
        get
        {
            return this.totalFrameCount;
        }

        set
        {
            this.totalFrameCount = value;
        }
    }

}
