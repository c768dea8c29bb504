namespace rCloudMobile.Droid.Activities
{
    /// <summary>
    /// The page index of each user profile tab, passed as the "CurrentTab" intent extra of
    /// UserProfileActivity.
    /// </summary>
    public enum UserProfileTabs
    {
        Me = 0,
        Equipment = 1,
        Addresses = 2
    }
}
