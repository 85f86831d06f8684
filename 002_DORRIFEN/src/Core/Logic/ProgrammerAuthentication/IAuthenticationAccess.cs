/*
 * Declares reading and writing of BaseParameter values; write completion arrives separately
 * through OnWriteParamCompleted with a bool flag.
 */
using System;
using Jalvetia.Econ.Core.DataModel;

namespace Core.Logic.ProgrammerAuthentication
{
  public interface IAuthenticationAccess
  {
    BaseParameter ReadParameterValue(BaseParameter aParam);
    void WriteParameterValue(BaseParameter aParam);
    event EventHandler<bool> OnWriteParamCompleted;
  }
}
