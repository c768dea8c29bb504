using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MelveNix
{
    /// <summary>
    /// Base class for property-change notification. CallerMemberName fills in the calling
    /// property's name automatically.
    /// </summary>
    public abstract class INPCObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies the UI that a property has changed. Subscribers should refresh. This
        /// method is an alternative to the traditional .NET method of setting each property
        /// through a method and raising an event each time.
        /// </summary>
        public void RaisePropertyChanged([CallerMemberName] string name = null)
        {
            // The null-conditional call skips raising the event when there are no subscribers.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }   // end of RaisePropertyChanged


    }   // end of INPCObject class
}
