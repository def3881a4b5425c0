using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using EHR.Entities;
using STOR.Processes;
using VCLib.Common;
using VCLib.Entities;
using GEst.Common;
using GEst.Common.Connection;
using GEst.Common.Holders;
using GEst.Common.Processes;
using GEst.DAL;
using GEst.Expression;

namespace STOR.Entities
{
  /// <summary>
  /// Описывает настойки, которые заполняются на клиентском месте
  /// </summary>
  public static class LocalConfiguration
  {
    /// <summary>
    /// Unused by the code shown; only lockObj guards the clock state.
    /// </summary>
    static object obj = new object();
    static object lockObj = new object();
    
    private static DateTime _date;
    private static long _tick;

    /// <summary>
    /// Возвращает текущее время сервера; на клиенте время запрашивается у сервера
    /// и далее досчитывается по тикам до наступления следующих суток
    /// </summary>
    /// <returns></returns>
    public static DateTime GetDateTime()
    {
      //если мы на сервере - возвращаем текущее время, если нет - придется запросить его у сервера
      if (Starter.CurrentStarter.IsServerSide)
        return DateTime.Now;
      //если запрошено время не с сервера - придется его запросить
      lock (lockObj)
      {
        // TickCount wraps after about 49.7 days; the uint cast makes it non-negative, and after a
        // wrap tick < _tick forces a fresh server request.
        uint tick = (uint)Environment.TickCount;
        //если тики были получены с сервера
        if (_tick != 0 && _tick <= tick)
        {
          // Example: _date 23:59:50 on the 5th, 15000 ms elapsed gives 00:00:05 on the 6th; the
          // day changes, so the server is asked again instead of trusting the local extrapolation
          // across midnight.
          int date = _date.Day;
          DateTime precalc = _date.AddMilliseconds((double)(tick - _tick));
          //если полночь все еще не прошла - возвращем посчитанное время
          if (date == precalc.Day)
          {
            _date = precalc;
          }
          else //если полночь прошла - получаем новое время с сервера
            _date = (DateTime)ServerConfigurationProcess.Run("GetDateTime");
        }
        else //если тиков нет - получаем новое время
          _date = (DateTime)ServerConfigurationProcess.Run("GetDateTime");
        // Tick is stored after every call, so each extrapolation covers only the time since the
        // previous call.
        _tick = tick;
        return _date;
      }
    }

    /// <summary>
    /// Возвращает текущего пользователя
    /// </summary>
    public static BASE_USERS CurrentUser
    {
      // Cast throws if the current user is not a BASE_USERS; null passes through.
      get { return (BASE_USERS)ParametersHolder.CurrentHolder.GetCurrentUser(); }
    }

    /// <summary>
    /// Возвращает текущую аптеку
    /// </summary>
    public static POST CurrentPost
    {
      get { return StorageHolder.CurrentHolder.CurrentPost; }
    }

    /// <summary>
    /// Возвращает текущий склад
    /// </summary>
    public static STORAGE Storage
    {
      // Runs a process on every access; "as" gives null when no warehouse is configured.
      get { return GetLocalConfigurationParametersProcess.Run("Storage") as STORAGE; }
    }
  }
}
