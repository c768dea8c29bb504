/*
 * Extends MVVM Light's navigation service with main-page navigation taking optional sync
 * arguments, plus a root page key.
 */
using GalaSoft.MvvmLight.Views;

namespace rCloud.Services
{
    public interface IRcloudNavigationService : INavigationService
    {
        void NavigateToMainPage(Common.MainPageSyncArgs args = null);
        string RootPageKey { get; }
    }
}
