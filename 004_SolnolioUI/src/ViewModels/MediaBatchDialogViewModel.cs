using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The one place given to several recordings at once: set here, it has to reach every one of them or it
/// would be no use having set it once for the lot.
/// </summary>
public sealed partial class MediaBatchDialogViewModel : DialogViewModel
{
    public MediaBatchDialogViewModel(int count, DateInputParser? parser = null, DateFormatter? dates = null,
        bool normalizeDates = false)
    {
        Count = count;
        Date = new DateFieldViewModel(null, null, parser, dates, normalizeDates)
        {
            Confirm = () => { if (ConfirmCommand.CanExecute(null)) ConfirmCommand.Execute(null); },
        };
        // Typing a date decides whether the dialog can be confirmed.
        Date.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(DateFieldViewModel.Text)) ConfirmCommand.NotifyCanExecuteChanged(); };
    }

    public int Count { get; }

    public override bool IsResizable => true;

    /// <summary>Says how many recordings this will reach, because that is the whole point of it.</summary>
    public string Help => Texts.MediaDialogs.BatchHelp(Count);

    public DateFieldViewModel Date { get; }

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string Place { get; set; } = "";

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string Description { get; set; } = "";

    /// <summary>
    /// Confirming requires at least one field filled; blank fields mean "leave as is", not "clear".
    /// </summary>
    protected override bool CanConfirm() => !ToInput().IsEmpty;

    /// <summary>
    /// Whitespace-only input is treated as absent, so a stray space cannot wipe a value on every
    /// recording.
    /// </summary>
    public MediaBatchInput ToInput() => new(
        string.IsNullOrWhiteSpace(Date.Text) ? null : Date.ToColumns(),
        string.IsNullOrWhiteSpace(Place) ? null : Place,
        string.IsNullOrWhiteSpace(Description) ? null : Description);
}
