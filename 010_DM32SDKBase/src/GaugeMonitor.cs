/*
 * Runs a background loop for a DM32ManagerBase that polls its managed gauges about every two
 * seconds. On each pass it asks connected, non-reconnecting gauges for their serial number and
 * disposes gauges judged dead. The constructor's flag picks the rule: with it set, any initialized
 * gauge that is not connected is disposed; otherwise only those whose client reports
 * CannotReconnect. Start and Stop toggle IsRunning around one task and its cancellation source,
 * and Dispose cancels without waiting.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DM32SDKBase
{
	public sealed class GaugeMonitor : IDisposable
	{
		#region Private variables

		private Task _monitorTask;
		private CancellationTokenSource _monitorCTS;
		private readonly DM32ManagerBase _manager;
		private bool _disposeDisconnected;
		private bool _disposed;
		private readonly object _managedGaugesLocker = new object();

		#endregion Private variables

		#region Constructor

		internal GaugeMonitor(DM32ManagerBase manager, bool disposeDisconnected)
		{
			_manager = manager;
			_disposeDisconnected = disposeDisconnected;
			IsRunning = false;
		}

		#endregion Constructor

		#region Public Properties

		public bool IsRunning { get; private set; }

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Creates a new cancellation source and task on each start; calls while IsRunning is true
		/// are ignored.
		/// </summary>
		public void Start()
		{
			if (!IsRunning)
			{
				DM32ManagerBase.Logger.LogDebugMessage("GaugeMonitor.Start() - Starting");
				_monitorCTS = new CancellationTokenSource();
				_monitorTask = Task.Run(() =>
				{
					MonitorTask(_monitorCTS.Token);
				}, _monitorCTS.Token);

				IsRunning = true;
			}
		}

		/// <summary>
		/// Cancels the loop and waits up to one second for it to finish. IsRunning is cleared
		/// whether or not the task ended in time, and a later Start creates a fresh task.
		/// </summary>
		public void Stop()
		{
			if (IsRunning)
			{
				if (_monitorTask == null)
				{
					return;
				}

				if (_monitorTask != null)
				{
					if (_monitorCTS.Token.CanBeCanceled)
					{
						DM32ManagerBase.Logger.LogDebugMessage("GaugeMonitor.Stop() - Stopping");
						_monitorCTS.Cancel();

						try
						{
							if (!_monitorTask.GetAwaiter().IsCompleted)
							{
								_monitorTask.Wait(1000);
							}
						}
						catch (AggregateException)
						{
							DM32ManagerBase.Logger.LogDebugMessage("GaugeMonitor.Stop() - _monitorTask already cancelled");
						}
						catch (TaskCanceledException)
						{
							DM32ManagerBase.Logger.LogDebugMessage("GaugeMonitor.Stop() - _monitorTask already cancelled");
						}
					}
				}

				IsRunning = false;
			}
		}

		#endregion Public Methods

		#region Helpers

		/// <summary>
		/// Walks gauges from the last index down, checking Count before each access. Disposing a
		/// gauge does not remove it from ManagedGauges here.
		/// </summary>
		private void MonitorTask(CancellationToken cancelMonitor)
		{
			while (!cancelMonitor.IsCancellationRequested)
			{
				lock (_managedGaugesLocker)
				{
					for (int i = _manager.ManagedGauges.Count - 1; i >= 0; i--)
					{
						if (_manager.ManagedGauges.Count > 0 && _manager.ManagedGauges[i].IsConnected &&
													!_manager.ManagedGauges[i].Reconnecting)
						{
							_manager.ManagedGauges[i]?.GetSerialNumber();
						}

						// If _disposeDisconnected is true, dispose disconnected gauges immediately - 
						if (_disposeDisconnected)
						{
							if (_manager.ManagedGauges.Count > 0 && _manager.ManagedGauges[i].IsInitialized && !_manager.ManagedGauges[i].IsConnected)
							{
								_manager.ManagedGauges[i]?.Dispose();
							}
						}
						// Otherwise, we check for gauges than can't reconnect and remove those instead - 
						else
						{
							if (_manager.ManagedGauges.Count > 0 && _manager.ManagedGauges[i].IsInitialized)
							{
								if (_manager.ManagedGauges[i].GaugeClient?.ConnectionState == DM32ClientConnectionState.CannotReconnect)
								{
									_manager.ManagedGauges[i]?.Dispose();
								}
							}
						}
					}
				}

				// WaitOne on a never-signalled event always waits the full 2000 ms, so a
				// cancellation is noticed only on the next check.
				using (AutoResetEvent monitorWaitHandle = new AutoResetEvent(false))
				{
					// Check for disconnected gauges every 2 seconds - 
					monitorWaitHandle.WaitOne(2000);
				}
			}
		}

		/// <summary>
		/// Cancels and disposes the source once and clears IsRunning, but does not wait for the
		/// loop; repeat calls do nothing.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					if (_monitorCTS != null)
					{
						if (!_monitorCTS.IsCancellationRequested)
						{
							_monitorCTS.Cancel();
						}
						_monitorCTS.Dispose();
					}

					IsRunning = false;
				}

				_disposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion Helpers
	}
}
