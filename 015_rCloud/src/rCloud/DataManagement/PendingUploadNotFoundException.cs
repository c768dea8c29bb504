/*
 * Exception subclass that only passes its message to the base.
 */
using System;

namespace rCloud.DataManagement
{
    public class PendingUploadNotFoundException : Exception
    {
        public PendingUploadNotFoundException(string message) : base(message)
        {
        }

    }
}
