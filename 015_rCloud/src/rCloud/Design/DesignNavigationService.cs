/*
 * No-op navigation service that satisfies both navigation interfaces: every navigation call
 * returns without doing anything, CurrentPageKey is never assigned and stays null, and RootPageKey
 * is a fixed constant.
 */
using GalaSoft.MvvmLight.Views;

using rCloud.Common;
using rCloud.Services;

namespace rCloud.Design
{
    public class DesignNavigationService : IRcloudNavigationService, INavigationService
    {
        public void GoBack() { }

        public void NavigateTo(string pageKey) { }
        public void NavigateTo(string pageKey, object parameter) { }
        public void NavigateToMainPage(MainPageSyncArgs args = null) { }

        public string CurrentPageKey { get; }
        public string RootPageKey => "--ROOT--";

    }
}
