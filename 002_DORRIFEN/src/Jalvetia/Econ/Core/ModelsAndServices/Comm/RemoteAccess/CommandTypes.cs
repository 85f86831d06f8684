/*
 * Holds two fixed strings naming remote-access command types; the class has no other state.
 */
namespace Jalvetia.Econ.Core.ModelsAndServices.Comm.RemoteAccess
{
    public class CommandTypes
    {
        public CommandTypes() { }        
        
        public static readonly string AuthLost = "AuthLost";
        public static readonly string Authenticated = "Authenticated";
    }
}
