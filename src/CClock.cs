/*
 * Measures whole seconds since its first ProcessTime call, and formats the current wall-clock time
 * as a bracketed stamp for log lines.
 */
using UnityEngine;
using System;

public class CClock
{ //영점시간으로부터 현재까지 걸린 시간

    long danceTime;                    // 프로세스 시간
    long startTime;                    // 시작 시간

	public CClock()
	{
	}

    void Start()
    {
    }

	public void Update()
	{
	}

    /// <summary>
    /// 프로세시 시간 반환 (s 단위)
    /// </summary>
    /// <returns>경과 시간(초)</returns>
    public long ProcessTime()
    {
        // The first call starts the clock, so that call reads 0.
        if (startTime == 0)
        {
            startTime = DateTime.Now.Ticks;
        }

        long temp = DateTime.Now.Ticks - startTime;
        // A tick is 100 ns, so 25,000,000 ticks give 2: whole seconds, with the fraction dropped.
        return temp/10000000 + (long)(temp % 10000000 * 1.0E-07);//초
    }

    public string GetTimeString()
    {
        DateTime now = DateTime.Now;
        string hour = now.Hour.ToString();
        string min = now.Minute.ToString();
        string sec = now.Second.ToString();
        // Each part is padded to two digits, so 9:05:07 gives "[09:05:07] " with a trailing space.
        if (hour.Length == 1)
        {
            hour = '0' + hour;
        }
        if (min.Length == 1)
        {
            min = '0' + min;
        }
        if (sec.Length == 1)
        {
            sec = '0' + sec;
        }

        return "[" + hour + ":" + min + ":" + sec + "] ";
    }
}
