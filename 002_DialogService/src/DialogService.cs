using System.Threading.Tasks;

namespace DialogService
{
    /// <summary>
    /// Represents a command in a dialog or message box.
    /// </summary>
    public class DialogCommand
    {
        /// <summary>
        /// Gets or sets the label of the command.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogCommand"/> class.
        /// </summary>
        /// <param name="label">The label for the command.</param>
        public DialogCommand(string label)
        {
            // The label is stored as given, with no check for null, empty or duplicate text. The
            // two-button-or-more ShowMessageAsync overload returns the label of the chosen
            // command, not the command itself. Callers therefore tell buttons apart only by this
            // text, so two commands in one dialog with equal labels give the same result. Label
            // stays settable after construction, so a command whose label changes before the
            // dialog returns is reported under the new text.
            Label = label; // set the label property
        }
    }

    /// <summary>
    /// Interface for showing message dialogs.
    /// </summary>
    public interface IMessageDialog
    {
        /// <summary>
        /// Shows a message dialog asynchronously.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="title">The title of the dialog.</param>
        /// <param name="confirmCommand">The confirm command.</param>
        /// <param name="cancelCommand">The cancel command.</param>
        /// <param name="extraCommand">The extra command (optional).</param>
        /// <returns>The label of the selected command.</returns>
        Task<string> ShowMessageAsync(string message, string title, DialogCommand confirmCommand, DialogCommand cancelCommand, DialogCommand extraCommand = null);

        /// <summary>
        /// Shows a message dialog with only an OK button asynchronously.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="title">The title of the dialog.</param>
        Task ShowMessageAsync(string message, string title = null);

        /// <summary>
        /// Cancels the current message dialog.
        /// </summary>
        void CancelMessage();

        /// <summary>
        /// Gets a value indicating whether a dialog is currently active.
        /// </summary>
        bool IsDialogActive { get; }

        /// <summary>
        /// Waits until the current dialog has completed.
        /// </summary>
        Task WaitForDialogCompletionAsync();
    }
}
