/*
 * Holds the state of a person page view model: the services, preference objects and callbacks it
 * is given, plus mutable cancellation sources, cached lookup tasks and flags. The class is
 * disposable and implements IPagePanels.
 */
using System.Threading;
using Solnolio.Core.Settings;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Solnolio.UI.Services;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

public partial class PersonViewModel : ViewModelBase, IDisposable, IPagePanels
{
    private readonly PaneViewModel _pane;
    private readonly IDatabaseService _database;
    private readonly PersonPageSettings _settings;
    private readonly Action<Action> _onUiThread;
    /// <summary>
    /// The date is read through a delegate, so each call gets the date at that moment rather than
    /// one fixed when the view model was built.
    /// </summary>
    private readonly Func<DateOnly> _today;
    private readonly Func<DialogViewModel, Task<bool>> _showDialog;
    private readonly EventImageOpener _eventImages;
    private readonly ResearchTaskActions _tasks;
    private readonly Func<DialogViewModel, Task<bool>> _showNestedDialog;
    private readonly Func<IFileDialogs> _fileDialogs;
    private readonly DatePreferences _datePreferences;
    private readonly PlacePreferences _places;
    private readonly PersonLayout _layout;
    private readonly ResearchPreferences _research;
    private readonly CollapsedSections _collapsed;
    private readonly PeopleDirectory _people;
    private readonly MediaThumbnails _thumbnails;
    /// <summary>
    /// This field is not readonly, so the source can be replaced with a new one.
    /// </summary>
    private CancellationTokenSource _load;
    private CancellationTokenSource _changeDelay;
    private bool _attached;
    private int _version;
    private PersonRecord? _record;
    /// <summary>
    /// The lookup is kept as a task, so once it has started, several callers can await it.
    /// </summary>
    private Task<IReadOnlyList<EventTypeRecord>>? _eventTypes;
    private Task<IReadOnlyList<RoleTypeRecord>>? _roles;
    private readonly bool _panelsRead;
    private Func<ResearchScoreSummary>? _scoreOf;
    private readonly SheetPrinting _printing;
    private CancellationTokenSource? _relationLoad;
    private Guid? _relationHome;
    private bool _settingChoices;
    private bool _settingTab;
    private OnlineSearchPanelViewModel? _onlineSearch;
}
