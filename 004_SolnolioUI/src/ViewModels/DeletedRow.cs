using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One deleted change as it shows in its selectable list (see <see cref="DeletedChange"/>).
/// </summary>
public sealed partial class DeletedRow(DeletedChange change) : ObservableObject
{
    /// <summary>The change as deleted.</summary>
    public DeletedChange Change { get; } = change;

    /// <summary>What was deleted.</summary>
    public string Description => Change.Description.ToString();

    /// <summary>When it was deleted, and how much of it there was.</summary>
    public string Detail
    {
        get
        {
            // The deletion time is stored as Unix milliseconds in UTC and shown in local time, so
            // the same row can read differently on machines in other time zones.
            DateTimeOffset when = DateTimeOffset.FromUnixTimeMilliseconds(Change.DeletedAt).ToLocalTime();
            // The month name follows the current culture, for example "3 Mar 2024 14:05" in
            // English, and Rows is passed through as given.
            return Core.Localization.Texts.Storage.DeletedDetail(
                when.ToString("d MMM yyyy HH:mm", System.Globalization.CultureInfo.CurrentCulture),
                Change.Rows);
        }
    }

    /// <summary>Whether it is among the changes to be restored.</summary>
    [ObservableProperty]
    public partial bool IsSelected { get; set; }
}
