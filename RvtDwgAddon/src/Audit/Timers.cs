/*
 * Adds up long durations under string keys in one shared instance. Callers add time repeatedly and
 * read or clear a key's running total.
 */
using System.Collections.Generic;

namespace RvtDwgAddon.Audit
{
  class Timers
  {
    static Timers _instance = new Timers();
    private Dictionary<string, long> _timers = new Dictionary<string, long>();

    internal void AddTime(string strTimer, long nTime)
    {
      long time = 0;
      // A missing key starts from 0, so the first AddTime stores nTime as is.
      _timers.TryGetValue(strTimer, out time);
      _timers[strTimer] = (time + nTime);
    }

    internal void ResetTime(string strTimer)
    {
      _timers.Remove(strTimer);
    }

    internal long GetTime(string strTimer)
    {
      long nTime = -1;
      // TryGetValue resets nTime to 0 when the key is absent, so an unknown timer reads 0.
      _timers.TryGetValue(strTimer, out nTime);
      return nTime;
    }

    internal static Timers Instance { get { return _instance; } }
  }
}
