/*
 * Callback reporting as a single bool whether an initialisation succeeded.
 */
namespace Jalvetia.Econ.Core.Logic
{
    public delegate void InitializedEvent(bool aSuccess);
}
