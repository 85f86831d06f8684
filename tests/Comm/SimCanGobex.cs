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
    /// with one X1 node. Its constructor asks the WPF App for services, so it is made without it and
    /// given what GetInstance(ICanAccess) gives it: the lock, the CAN access and its session, and the
    /// size check the App registers.
    /// </summary>
    public sealed class SimCanGobex : IDisposable
    {
        private static readonly FieldInfo Instance = typeof(GobexHandler).GetField("_gobexHandler", BindingFlags.NonPublic | BindingFlags.Static);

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

            Install(("_canAccess", Proxy.Interface), ("_sdoSession", session));
        }

        /// <summary>
        /// Makes the GobexHandler that GetInstance() gives, with the lock, the size check and the given transport fields.
        /// </summary>
        internal static void Install(params (string Field, object Value)[] transport)
        {
            var gobex = RuntimeHelpers.GetUninitializedObject(typeof(GobexHandler));
            Set(gobex, "_gobexLock", new AutoResetEvent(true));
            Set(gobex, "_varTypeService", new VarTypeService(null));
            foreach (var (field, value) in transport)
            {
                Set(gobex, field, value);
            }

            Instance.SetValue(null, gobex);
        }

        internal static void Uninstall()
        {
            Instance.SetValue(null, null);
        }

        public SimNode Node { get; }

        public CanProxy Proxy { get; }

        private static void Set(object gobex, string field, object value)
        {
            typeof(GobexHandler).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gobex, value);
        }

        public void Dispose()
        {
            Uninstall();
            Proxy.Dispose();
            PortStack.StopCanOpenStack();
            SimBus.Clear();
        }
    }
}
