/*
 * Callback signatures used while connecting to the chair: progress through ConnectState steps,
 * error text, device topology info and upload progress. The open-session delegates hand over a
 * CAN, Bluetooth or remote proxy together with the discovered device list.
 */
using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel;
using DORRIFEN.Communication.BluetoothAccess;
using DORRIFEN.Communication.CanAccess;
using DORRIFEN.Communication.RemoteAccess;

namespace DORRIFEN.Logic.Connector
{
    public delegate void ConnectStateEventHandler(ConnectState connectState);

    public delegate void ErrorEventHandler(string errorMessage);

    public delegate void FirmwareErrorEventHandler(string errorMessage);

    /// <summary>
    /// The Bluetooth, CAN and remote session delegates share one shape: a transport proxy plus a
    /// list of X1NetTopoDevice.
    /// </summary>
    public delegate void GetBthOpenSession(BthProxy bthAccess, List<X1NetTopoDevice> deviceInfo);

    public delegate void GetCanOpenSession(CanProxy canAccess, List<X1NetTopoDevice> deviceList);

    /// <summary>
    /// Takes the device library's Exception type, fully qualified, not System.Exception.
    /// </summary>
    public delegate void GetExceptionHandlerDataEvent(List<jalvetia.ex1.logicalMaster.errorHandling.Exception> exceptionData);

    public delegate void GetRemoteOpenSession(RemoteProxy remoteAccess, List<X1NetTopoDevice> deviceInfo);

    public delegate void TopoDeviceInfoEventHandler(X1NetTopoDevice logimadev);

    /// <summary>
    /// Carries a status text and an integer percent in a single call.
    /// </summary>
    public delegate void UploadProgressEventHandler(string text, int percent);
}
