/*
 * Event data that carries an optional dialog title, which can also be set after construction.
 */
using System;

namespace rCloudMobile.Droid
{
    public class DialogEventArgs: EventArgs
    {
        public string Title { get; set; }

        public DialogEventArgs(string title)
        {
            Title = title;
        }

        public DialogEventArgs()
        {
        }
    }
}
