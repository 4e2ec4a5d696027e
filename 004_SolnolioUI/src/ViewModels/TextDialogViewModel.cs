/*
 * A text-entry dialog with an optional folder choice. Confirm is enabled only while Text holds
 * something other than whitespace.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public sealed partial class TextDialogViewModel : DialogViewModel
{
    /// <summary>
    /// Each edit makes ConfirmCommand ask CanConfirm again.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string? Text { get; set; } = string.Empty;

    [ObservableProperty]
    public partial string? Folder { get; set; }

    public required string Label { get; init; }
    public string Help { get; init; } = string.Empty;

    // returns the folder the user picked, or null if they cancelled
    public Func<Task<string?>>? ChooseFolder { get; init; }

    public bool HasFolder => Folder is not null;

    /// <summary>
    /// A null Text gives null, which is not greater than 0, so the result is false. "  " trims to
    /// length 0.
    /// </summary>
    protected override bool CanConfirm() => Text?.Trim().Length > 0;

    [RelayCommand]
    private async Task PickFolder()
    {
        // A null answer from the callback, meaning the user cancelled, keeps the earlier Folder.
        if (ChooseFolder is not null && await ChooseFolder() is { } folder)
        {
            Folder = folder;
        }
    }
}
