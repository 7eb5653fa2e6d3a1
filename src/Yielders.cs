/*
 * Caches coroutine yield instructions so repeated waits reuse one object instead of allocating a
 * new one. The end-of-frame and fixed-update instances are shared, and WaitForSeconds objects are
 * kept per exact duration and created on first request.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public static class Yielders
{
  static Dictionary<float, WaitForSeconds> _timeInterval = new Dictionary<float, WaitForSeconds>(100, new FloatComparer());
  static WaitForEndOfFrame _endOfFrame = new WaitForEndOfFrame();
  static WaitForFixedUpdate _fixedUpdate = new WaitForFixedUpdate();

  public static WaitForEndOfFrame EndOfFrame {
    get { return _endOfFrame; }
  }
  public static WaitForFixedUpdate FixedUpdate {
    get { return _fixedUpdate; }
  }

  /// <summary>
  /// Keys use exact float equality, so slightly different durations each get their own entry, and
  /// the cache never shrinks.
  /// </summary>
  public static WaitForSeconds Get(float seconds)
  {
    WaitForSeconds wfs;
    if (!_timeInterval.TryGetValue(seconds, out wfs))
      _timeInterval.Add(seconds, wfs = new WaitForSeconds(seconds));
    return wfs;
  }

  class FloatComparer : IEqualityComparer<float>
  {
    bool IEqualityComparer<float>.Equals(float x, float y)
    {
      return x == y;
    }
    int IEqualityComparer<float>.GetHashCode(float obj)
    {
      return obj.GetHashCode();
    }
  }
}
