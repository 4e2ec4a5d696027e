/*
 * A message dialog whose Text is the message alone, or the message with UndoNote when IsUndoable.
 * A default note is used when UndoNote is null, and changing UndoNote also announces Text.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Solnolio.Core.Localization;

namespace Solnolio.UI.ViewModels;

public sealed partial class MessageDialogViewModel : DialogViewModel
{
    public required string Message { get; init; }

    public bool IsUndoable { get; init; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(Text))]
    public partial string? UndoNote { get; set; }

    public string Text => IsUndoable
        ? Texts.Dialogs.MessageWithUndoNote(Message, UndoNote ?? Texts.Dialogs.UndoNote)
        : Message;
}
