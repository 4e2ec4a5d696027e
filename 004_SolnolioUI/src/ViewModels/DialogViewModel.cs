/*
 * Base for dialog view models whose answer is a single true or false. Confirm, Cancel and Finish
 * all go through Close, which completes the Result task for awaiting callers and then raises
 * Closed. CanConfirm gates only the Confirm command, so Finish accepts even when it returns false.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Solnolio.Core.Localization;

namespace Solnolio.UI.ViewModels;

public abstract partial class DialogViewModel : ViewModelBase
{
    private readonly TaskCompletionSource<bool> _result = new();

    public required string Title { get; init; }
    public string ConfirmText { get; init; } = Texts.Common.Ok;
    public string CancelText { get; init; } = Texts.Common.Cancel;
    public bool IsDestructive { get; init; }
    public bool HasCancel => CancelText.Length > 0;
    public virtual bool IsResizable => false;

    public virtual bool IsWide => false;

    public virtual bool IsViewer => false;

    public Task<bool> Result => _result.Task;

    public event EventHandler? Closed;

    [RelayCommand(CanExecute = nameof(CanConfirm))]
    private void Confirm() => Close(true);

    [RelayCommand]
    private void Cancel() => Close(false);

    protected virtual bool CanConfirm() => true;

    // accepts without running validation.
    public void Finish() => Close(true);

    protected void Close(bool confirmed)
    {
        // TrySetResult succeeds only the first time, so a later close neither changes the answer
        // nor raises Closed again.
        if (_result.TrySetResult(confirmed))
        {
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
