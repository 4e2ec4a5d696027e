/*
 * A progress dialog that gives the running work a cancellation token and cancels it when the
 * dialog is cancelled.
 */
using System.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using Solnolio.Core.Localization;

namespace Solnolio.UI.ViewModels;

public sealed partial class ProgressDialogViewModel : DialogViewModel
{
    private readonly CancellationTokenSource _cancel = new();

    public required string Message { get; init; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(Percent))]
    public partial double Progress { get; set; }

    /// <summary>
    /// Progress is a fraction, so 0.42 is passed on as 42.
    /// </summary>
    public string Percent => Texts.Dialogs.Percent(Progress * 100);

    public CancellationToken CancellationToken => _cancel.Token;

    public ProgressDialogViewModel()
    {
        Closed += (_, _) =>
        {
            // Only a false result cancels. Confirm or Finish close with true and leave the token
            // untouched.
            if (Result.IsCompletedSuccessfully && !Result.Result)
            {
                _cancel.Cancel();
            }
        };
    }
}
