/*
 * Delegate type for dialog events that carry DialogEventArgs.
 */
namespace rCloudMobile.Droid
{
    public delegate void DialogEventHandler(object sender, DialogEventArgs e);
}
