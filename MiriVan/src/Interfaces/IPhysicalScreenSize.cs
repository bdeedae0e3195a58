/*
 * Contract for reading the screen size; the Android handler reports it in pixels.
 */
using MiriVan.Models;

namespace MiriVan.Interfaces
{
    public interface IPhysicalScreenSize
    {
        PhysicalScreenSize GetPhysicalScreenSize();
    }
}
