using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using CanOpenSim;
using DORRIFEN.Communication.CanAccess;
using DORRIFEN.Logic;
using DORRIFEN.Logic.VarType;
using GalviTix.CanOpen;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Tests.Comm
{
    /// <summary>
    /// The program's GobexHandler (the one GobexHandler.GetInstance() gives) on the simulated CAN bus
    /// with one X1 node, given what GetInstance(ICanAccess) gives it: the CAN access and its session.
    /// </summary>
    public sealed class SimCanGobex : IDisposable
    {
        public SimCanGobex()
        {
            Node = SimBus.AddX1Node(2);
            var handle = new ManualResetEvent(false);
            PortStack.ConfigureNode(49, false, CanDriverApi.CONN_SIM, 0);
            PortStack.OpenCanDriver(1000);
            PortStack.StartCanOpenStack();
            PortStack.RunCanOpenStack(handle);
            CanJobDispatcher.Start(handle);
            PortStack.OpenSdoSession(2, out var session);
            CanJobDispatcher.AddSession(session);
            Proxy = new CanProxy();
            Proxy.Interface.LogicalMasterDev = new X1NetTopoDevice { Session = session };
            GobexHandlerInstance.Install(("_canAccess", Proxy.Interface), ("_sdoSession", session));
        }

        public SimNode Node { get; }

        public CanProxy Proxy { get; }

        public void Dispose()
        {
            GobexHandlerInstance.Uninstall();
            Proxy.Dispose();
            PortStack.StopCanOpenStack();
            SimBus.Clear();
        }
    }

    /// <summary>
    /// The GobexHandler that GetInstance() gives. Its constructor asks the WPF App for services, so it is
    /// made without it and given the lock, the size check the App registers, and the transport's fields.
    /// </summary>
    internal static class GobexHandlerInstance
    {
        private static readonly FieldInfo Instance = typeof(GobexHandler).GetField("_gobexHandler", BindingFlags.NonPublic | BindingFlags.Static);

        public static GobexHandler Install(params (string Field, object Value)[] transport)
        {
            var gobex = RuntimeHelpers.GetUninitializedObject(typeof(GobexHandler));
            Set(gobex, "_gobexLock", new AutoResetEvent(true));
            Set(gobex, "_varTypeService", new VarTypeService(null));
            foreach (var (field, value) in transport)
            {
                Set(gobex, field, value);
            }

            Instance.SetValue(null, gobex);
            return (GobexHandler)gobex;
        }

        public static void Uninstall()
        {
            Instance.SetValue(null, null);
        }

        private static void Set(object gobex, string field, object value)
        {
            typeof(GobexHandler).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gobex, value);
        }
    }
}
