/*
 * Shows Android alert dialogs one at a time and exposes each as an awaitable task whose result is
 * the label of the button pressed. One process-wide instance is created lazily. The static Info
 * field holds the current dialog and its TaskCompletionSource, and it is shared by every instance
 * and by the static Dismiss. ShowMessageAsync waits for any pending dialog, builds a new one
 * through CreateDialog, stores it in Info and awaits its task. CancelMessage and Dismiss end that
 * task from outside and clear Info.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using MvvmLightAppCompat.Views;

namespace DialogService.Droid
{
    public class DialogHelper : IMessageDialog
    {
        /// <summary>
        /// With PublicationOnly, threads that race here may each run the factory, but only one
        /// result is published and returned by Current.
        /// </summary>
        private static Lazy<IMessageDialog> Implementation =
            new Lazy<IMessageDialog>(() => CreateDialogService(), System.Threading.LazyThreadSafetyMode.PublicationOnly);
        private static AlertDialogInfo Info = null;

        // Property to access the singleton instance.
        public static IMessageDialog Current
        {
            get { return Implementation.Value; }
        }

        // Private method to create the dialog service.
        private static IMessageDialog CreateDialogService()
        {
            return new DialogHelper();
        }

        /// <summary>
        /// A dialog closed by its own button stays in Info, but its disposed handle makes this read
        /// false.
        /// </summary>
        public bool IsDialogActive => Info != null && Info.HasDialog && !Info.IsDialogDisposed && Info.IsShowing;

        /// <summary>
        /// Returns the label of the pressed button. For example, when confirmCommand is null the
        /// result is "OK", because CreateDialog falls back to that label. Buttons with equal labels
        /// give results that cannot be told apart.
        /// </summary>
        public async Task<string> ShowMessageAsync(string message, string title, DialogCommand confirmCommand, DialogCommand cancelCommand, DialogCommand extraCommand = null)
        {
            await WaitForDialogCompletionAsync();

            // Overwrites the previous Info without disposing it; the wait above has already let
            // that dialog finish.
            Info = CreateDialog(message, title, confirmCommand?.Label, cancelCommand?.Label, extraCommand?.Label);

            if (Info != null)
            {
                Info.Show();
                // Throws a cancellation exception if CancelMessage or disposal cancels the task.
                return await Info.Tcs.Task;
            }
            else
            {
                // Reached only when the current activity is finishing, so no dialog is shown.
                return "";
            }
        }

        public async Task ShowMessageAsync(string message, string title = null)
        {
            await ShowMessageAsync(message, title, null, null);
        }

        /// <summary>
        /// Cancels the task rather than completing it, so the awaiting caller gets a cancellation
        /// exception. Any exception thrown here is swallowed.
        /// </summary>
        public void CancelMessage()
        {
            try
            {
                if (Info != null)
                {
                    Info.Cancel();
                    Info.Dispose();
                    Info = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unlike CancelMessage, this completes the pending task with an empty string. It does
        /// nothing if the dialog is not on screen.
        /// </summary>
        public static void Dismiss()
        {
            if (Info != null && Info.IsShowing)
            {
                Info.Dismiss();
                Info.Dispose();
                Info = null;
            }
        }

        private static AlertDialogInfo CreateDialog(string message, string title = null, string positiveLabel = null, string negativeLabel = null, string neutralLabel = null)
        {
            // A null current activity does not return here, since null is not equal to true.
            if (AppCompatActivityBase.CurrentActivity?.IsFinishing == true)
                return null;

            TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();

            AlertDialog.Builder builder = new AlertDialog.Builder(AppCompatActivityBase.CurrentActivity);
            builder.SetMessage(message);

            if (title != null)
            {
                builder.SetTitle(title);
            }

            // Declared before the handlers so they capture it. It is assigned below before the
            // dialog can be shown, so a click always sees it.
            AlertDialog dialog = null;

            if (string.IsNullOrEmpty(positiveLabel))
            {
                positiveLabel = "OK";
            }

            if (!string.IsNullOrEmpty(positiveLabel))
            {
                builder.SetPositiveButton(positiveLabel, (s, args) =>
                {
                    // TrySetResult, unlike SetResult, does not throw if the task has already
                    // ended.
                    tcs.TrySetResult(positiveLabel);
                    if (dialog != null && dialog.Handle != IntPtr.Zero)
                    {
                        dialog.Dismiss();
                        dialog.Dispose();
                    }
                });
            }

            if (!string.IsNullOrEmpty(negativeLabel))
            {
                builder.SetNegativeButton(negativeLabel, (s, args) =>
                {
                    tcs.TrySetResult(negativeLabel);
                    if (dialog != null && dialog.Handle != IntPtr.Zero)
                    {
                        dialog.Dismiss();
                        dialog.Dispose();
                    }
                });
            }

            if (!string.IsNullOrEmpty(neutralLabel))
            {
                builder.SetNeutralButton(neutralLabel, (s, args) =>
                {
                    tcs.TrySetResult(neutralLabel);
                    if (dialog != null && dialog.Handle != IntPtr.Zero)
                    {
                        dialog.Dismiss();
                        dialog.Dispose();
                    }
                });
            }

            dialog = builder.Create();
            // The back key and outside touches cannot close the dialog, so only a button,
            // CancelMessage or Dismiss ends the task.
            dialog.SetCanceledOnTouchOutside(false);
            dialog.SetCancelable(false);

            return new AlertDialogInfo(dialog, tcs);
        }

        public async Task WaitForDialogCompletionAsync()
        {
            // Waits while the current pop-up's task is still running, and again for any pop-up
            // shown meanwhile, so queued callers show theirs one after another. A completed task or
            // a disposed dialog does not block new pop-ups.
            while (Info?.Tcs != null && !Info.Tcs.Task.IsCompleted && !Info.IsDialogDisposed)
            {
                // If the awaited task is cancelled, this await throws, so a queued
                // ShowMessageAsync caller fails with that cancellation instead of showing its
                // dialog.
                await Info.Tcs.Task;
            }
        }

        /// <summary>
        /// Pairs a dialog with the task source that reports its outcome. A zero Handle marks a
        /// dialog whose native peer was disposed, and each member checks it before touching the
        /// dialog.
        /// </summary>
        private class AlertDialogInfo : IDisposable
        {
            private AlertDialog _dialog;
            public TaskCompletionSource<string> Tcs;

            public bool IsShowing => _dialog != null && _dialog.Handle != IntPtr.Zero && _dialog.IsShowing;
            public bool HasDialog => _dialog != null;
            public bool IsDialogDisposed => _dialog == null || _dialog.Handle == IntPtr.Zero;

            public void Cancel()
            {
                if (_dialog != null && _dialog.Handle != IntPtr.Zero)
                {
                    _dialog.Cancel();
                }

                // Skipped when a button has already set a result, so that result stands.
                if (Tcs.Task?.IsCompleted != true)
                {
                    Tcs.TrySetCanceled();
                }
            }

            public void Dismiss()
            {
                if (_dialog != null && _dialog.Handle != IntPtr.Zero)
                {
                    _dialog.Dismiss();
                }

                if (Tcs.Task?.IsCompleted != true)
                {
                    Tcs.TrySetResult("");
                }
            }

            public void Show()
            {
                if (_dialog != null && _dialog.Handle != IntPtr.Zero)
                {
                    _dialog.Show();
                }
            }

            public AlertDialogInfo(AlertDialog alertDialog, TaskCompletionSource<string> tcs)
            {
                _dialog = alertDialog;
                Tcs = tcs;
            }

            private bool disposedValue;

            protected virtual void Dispose(bool disposing)
            {
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        if (_dialog != null && _dialog.Handle != IntPtr.Zero)
                        {
                            _dialog.Dispose();
                        }
                        _dialog = null;

                        // Cancels a still-pending task so that callers awaiting it are released
                        // with a cancellation.
                        if (Tcs.Task?.IsCompleted == false)
                        {
                            Tcs.TrySetCanceled();
                        }
                    }

                    disposedValue = true;
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }
        }
    }
}
