/*
 * Contract for handling a back press asynchronously, returning a bool result.
 */
using System.Threading.Tasks;

namespace rCloudMobile.Droid.Interfaces
{
    public interface IOnBackPressedHandler
    {
        Task<bool> BackPressed();
    }
}
