/*
 * Contract for reading device details; the Android handler fills the model and manufacturer.
 */
using MiriVan.Models;

namespace MiriVan.Interfaces
{
    public interface IDeviceInfo
    {
        DeviceDetails GetDeviceDetails();
    }
}
