/*
 * A login provider whose Login and RegisterDevice calls take no credentials, unlike
 * ICloudServiceProvider.
 */
using System.Threading.Tasks;
using Jalvetia.Econ.Cloud.DataTypes.Enums;

namespace DORRIFEN.Logic.CloudService
{
    public interface IOidcServiceProvider : IBaseCloudServiceProvider
    {
        Task<bool> Login();
        Task<ResponseStatusCode> RegisterDevice();
    }
}
