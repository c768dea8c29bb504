/*
 * Message asking for a dialog with the given title and text, addressed by RecipientType to one
 * kind of receiver.
 */
using GalaSoft.MvvmLight.Messaging;
using System;

namespace rCloudMobile.Droid.Messages
{
    public class ShowDialogMessage : MessageBase
    {
        public Type RecipientType { get; set; }

        public string Message { get; set; }

        public string Title { get; set; }

        public ShowDialogMessage(Type recipientType, string message, string title)
        {
            RecipientType = recipientType;
            Message = message;
            Title = title;
        }
    }
}
