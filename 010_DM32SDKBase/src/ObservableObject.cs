using System;
using System.ComponentModel;

namespace DM32SDKBase
{
	/// <summary>
	/// Base for property-change notification used by the gauge and manager types.
	/// </summary>
	public abstract class ObservableObject : INotifyPropertyChanged
	{
		public virtual event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Used to raise an event on data changes
		/// </summary>
		/// <param name="name"></param>
		protected virtual void RaisePropertyChanged(string name)
		{
			// Handler exceptions are logged and swallowed so a failing subscriber cannot break the
			// caller. This needs DM32ManagerBase.Logger to be set.
			try
			{
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
			}
			catch (Exception e)
			{
				DM32ManagerBase.Logger.LogDebugMessage(e.ToString());
			}
		}
	}
}
