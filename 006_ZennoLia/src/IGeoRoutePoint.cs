/*
 * Extends a position with heading, speed and time for route tracking.
 */
using System;

namespace ZennoLia
{
    public interface IGeoRoutePoint : IGeoPosition
    {
        double Heading { get; set; }
        double Speed { get; set; }
        DateTimeOffset Timestamp { get; set; }
    }
}
