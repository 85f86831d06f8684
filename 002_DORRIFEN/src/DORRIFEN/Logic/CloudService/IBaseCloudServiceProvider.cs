/*
 * Shared base for cloud providers, exposing only a signature check.
 */
namespace DORRIFEN.Logic.CloudService
{
    public interface IBaseCloudServiceProvider
    {
        bool HasEconSignature();
    }
}
