/*
 * Holds the person page's observable display state: the layout of the people and relationships
 * panels, the event-category toggles with their counts and localized labels, and the shown
 * person's identity, avatar and birth details. The CommunityToolkit source generators create the
 * backing fields and change notifications for each ObservableProperty. NotifyPropertyChangedFor
 * makes computed properties such as PeopleExpanded, ShowsEventInfo and the count labels re-raise
 * whenever an input they read changes. Setters are private except for IsPeopleNarrow and the event
 * toggles.
 */
using System;
using Solnolio.Core.Localization;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public partial class PersonViewModel : ViewModelBase, IDisposable, IPagePanels
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(PeopleExpanded))]
    public partial bool IsPeopleNarrow { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(PeopleExpanded))]
    public partial bool IsPeopleOverlayOpen { get; private set; }

    /// <summary>
    /// In narrow layout the people panel counts as expanded only while its overlay is open;
    /// otherwise it follows ShowPeople. For example, narrow with the overlay closed yields false
    /// even when ShowPeople is true.
    /// </summary>
    public bool PeopleExpanded => IsPeopleNarrow ? IsPeopleOverlayOpen : ShowPeople;

    [ObservableProperty]
    public partial double PeopleWidth { get; private set; }

    [ObservableProperty]
    public partial bool IsPinned { get; private set; }

    [ObservableProperty]
    public partial double RelationshipsWidth { get; private set; }

    /// <summary>
    /// Every event toggle defaults to true, so ShowsEventInfo starts out true.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEventInfo))]
    public partial bool ShowFamilyEvents { get; set; } = true;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEventInfo))]
    public partial bool ShowNationalEvents { get; set; } = true;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEventInfo))]
    public partial bool ShowGlobalEvents { get; set; } = true;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEventInfo))]
    public partial bool ShowOwnHistoricalEvents { get; set; } = true;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEventInfo))]
    public partial bool ShowEventImages { get; set; } = true;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowsEventInfo))]
    public partial bool ShowEventDescriptions { get; set; } = true;

    /// <summary>
    /// True when any toggle is on, except that the own-historical toggle counts only when at least
    /// one such event exists. With every other toggle off, ShowOwnHistoricalEvents true and a count
    /// of 0 yields false.
    /// </summary>
    public bool ShowsEventInfo => ShowFamilyEvents
        || ShowNationalEvents
        || ShowGlobalEvents
        || (ShowOwnHistoricalEvents && OwnHistoricalEventCount > 0)
        || ShowEventImages
        || ShowEventDescriptions;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EventImagesLabel))]
    public partial int EventImageCount { get; private set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EventDescriptionsLabel))]
    public partial int EventDescriptionCount { get; private set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(FamilyEventsLabel))]
    public partial int FamilyEventCount { get; private set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(NationalEventsLabel))]
    public partial int NationalEventCount { get; private set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(GlobalEventsLabel))]
    public partial int GlobalEventCount { get; private set; }

    /// <summary>
    /// Also notifies ShowsEventInfo, because that property reads this count.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(OwnHistoricalEventsLabel))]
    [NotifyPropertyChangedFor(nameof(ShowsEventInfo))]
    public partial int OwnHistoricalEventCount { get; private set; }

    /// <summary>
    /// Each label formats its count through the localized text table, and each count property
    /// notifies its own label so the displayed text refreshes.
    /// </summary>
    public string OwnHistoricalEventsLabel => Texts.Person.OwnHistoricalEventsCount(OwnHistoricalEventCount);
    public string FamilyEventsLabel => Texts.Person.FamilyEventsCount(FamilyEventCount);
    public string NationalEventsLabel => Texts.Person.NationalEventsCount(NationalEventCount);
    public string GlobalEventsLabel => Texts.Person.GlobalEventsCount(GlobalEventCount);
    public string EventImagesLabel => Texts.Person.EventImagesCount(EventImageCount);
    public string EventDescriptionsLabel => Texts.Person.EventDescriptionsCount(EventDescriptionCount);

    [ObservableProperty]
    public partial Guid? PersonId { get; private set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(RemoveTagText))]
    public partial string Name { get; private set; } = string.Empty;
    /// <summary>
    /// Rebuilt from Name, and refreshed through Name's change notification.
    /// </summary>
    public string RemoveTagText => Texts.Tags.RemoveFrom(Name);

    [ObservableProperty]
    public partial string Initials { get; private set; } = string.Empty;

    /// <summary>
    /// A new avatar re-evaluates HasPicture and the can-execute state of the mark and remove
    /// picture commands, so their enablement follows the current avatar.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasPicture))]
    [NotifyCanExecuteChangedFor(nameof(MarkPictureCommand), nameof(RemovePictureCommand))]
    public partial PersonAvatar? Avatar { get; private set; }

    /// <summary>
    /// False both when there is no avatar and when the avatar has no picture.
    /// </summary>
    public bool HasPicture => Avatar?.Picture != null;

    [ObservableProperty]
    public partial string? BirthText { get; private set; }

    [ObservableProperty]
    public partial string? BirthPlace { get; private set; }
}
