using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>The dialog describing one event — some happening in a person's life (or their family's).</summary>
public partial class EventDialogViewModel : ObservableObject
{
    /// <summary>The event types to choose from, grouped; offered only when there are choices.</summary>
    public EventTypeMenu? TypeMenu { get; set; }

    /// <summary>Whether the event has a detail of its own.</summary>
    [ObservableProperty]
    public partial bool ShowsValue { get; set; }

    /// <summary>What the event's detail is called.</summary>
    [ObservableProperty]
    public partial string? ValueLabel { get; set; }

    /// <summary>The event's detail, for an event which has one.</summary>
    [ObservableProperty]
    public partial string? Value { get; set; }

    /// <summary>Research still to be done about the detail, or none.</summary>
    [ObservableProperty]
    public partial FieldTaskViewModel? ValueResearchTask { get; set; }

    /// <summary>Whether the event has a descriptor of its own.</summary>
    [ObservableProperty]
    public partial bool ShowsDescriptor { get; set; }

    /// <summary>What the event's descriptor is called.</summary>
    [ObservableProperty]
    public partial string? DescriptorLabel { get; set; }

    /// <summary>The event's descriptor.</summary>
    [ObservableProperty]
    public partial string? Descriptor { get; set; }

    /// <summary>When it happened.</summary>
    public DateFieldViewModel Date { get; set; } = new();

    /// <summary>Where it happened.</summary>
    public PlaceFieldViewModel Place { get; set; } = new();

    /// <summary>The latitude of the place.</summary>
    [ObservableProperty]
    public partial string? Latitude { get; set; }

    /// <summary>The longitude of the place.</summary>
    [ObservableProperty]
    public partial string? Longitude { get; set; }

    /// <summary>Whether the coordinates can be found by a lookup.</summary>
    [ObservableProperty]
    public partial bool OffersLookup { get; set; }

    /// <summary>The command finding the coordinates of the place.</summary>
    public IAsyncRelayCommand? LookUpCoordinatesCommand { get; set; }

    /// <summary>What to say about the coordinates.</summary>
    [ObservableProperty]
    public partial string? CoordinatesHelp { get; set; }

    /// <summary>The event's description.</summary>
    [ObservableProperty]
    public partial string? Description { get; set; }
}
