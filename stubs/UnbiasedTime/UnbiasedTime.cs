// Stand-in for the Unbiased Time plugin: the device clock is trusted here, so Now() is the wall clock.
using System;

public class UnbiasedTime
{
    public static UnbiasedTime Instance { get; } = new UnbiasedTime();

    public DateTime Now() => DateTime.Now;
}
