/*
 * Declares a disposable link that sets and requests numbered parameter values. GetParameterValue
 * returns nothing, and the only member that carries a BaseParameter back is the ReadParamDelegate
 * handler.
 */
using System;
using Jalvetia.Econ.Core.DataModel;

namespace Core.Logic.ProgrammerAccess
{
  public delegate void ReadParamDelegate(object sender, BaseParameter param);

  public interface IDeviceAccess : IDisposable
  {
    event EventHandler WrongResponse;
    UInt32 SetParameterValue(UInt32 parameter, UInt32 parameterValue);
    void GetParameterValue(UInt32 parameter);
    void SetReadParameterHandler(ReadParamDelegate handler);
    void RemoveReadParameterHandler(ReadParamDelegate handler);
  }
}
