/*
 * Lets a running instance receive another launch's command-line arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DORRIFEN.Utilities.SingleInstance
{
    public interface ISingleInstanceApp
    {
        Task<bool> SignalExternalCommandLineArgs(IList<string> args);
    }
}
