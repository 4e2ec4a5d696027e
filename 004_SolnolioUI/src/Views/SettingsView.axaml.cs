/*
 * Code-behind for a settings view. The constructor builds item templates in code for the settings
 * lists and adds view-wide input handlers. Tunnel-phase key and pointer handlers drive shortcut
 * recording on the shortcuts view model, which is found through the DataContext. A click handler
 * keeps keyboard focus inside the view. Static converters turn bound values into localized text
 * for XAML bindings.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;

using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;

using Solnolio.Core.Localization.Texts;


namespace Solnolio.UI.Views;

public partial class SettingsView:UserControl
{
    /// <summary>
    /// Each converter wraps a one-argument text function. XAML can then format a bound value, such
    /// as a name or a deletion time, into display text.
    /// </summary>
    public static readonly IValueConverter OpenNamed=Text<string>(SettingsDatabases.OpenNamed);
    public static readonly IValueConverter DeleteNamed=Text<string>(SettingsDatabases.DeleteNamed);
    public static readonly IValueConverter RestoreNamed=Text<string>(SettingsDatabases.RestoreNamed);
    public static readonly IValueConverter BackupsOf=Text<string>(SettingsDatabases.BackupsOf);
    public static readonly IValueConverter RestoreBackupFrom=Text<string>(SettingsDatabases.RestoreBackupFrom);
    public static readonly IValueConverter DeletedAt=Text<DateTimeOffset> (when=> SettingsDatabases.DeletedAt(when));
    public static readonly IValueConverter KinColorName=Text<string>(KinshipSettingsViewModel.ColorName);
    
    /// <summary>
    /// This is looked up again on every access. It is null when the DataContext is not a
    /// MainViewModel, and then both recording handlers return without doing anything.
    /// </summary>
    private ShortcutsSettingsViewModel? Shortcuts=>(DataContext as MainViewModel)?.Settings.Shortcuts;
    
    #region Record shortcuts
    
    public SettingsView()
    {
        InitializeComponent();
        // Each template lambda ignores its arguments and builds a fresh control tree for every
        // item.
        PackList.ItemTemplate=new FuncDataTemplate<PlacePackRow>((_,_)=>BuildSettingRow());
        MapList.ItemTemplate=new FuncDataTemplate<MapDownloadRow>((_,_)=>BuildMapSetting());
        ShortcutGroups.ItemTemplate=new FuncDataTemplate<ShortcutGroupViewModel>((_,_)=>BuildShortcutGroup());
        // These two lists reuse prebuilt template objects instead of creating a new
        // FuncDataTemplate.
        FixedShortcutGroups.ItemTemplate=ShortcutGroupTemplate;
        SyncDevices.ItemTemplate=SyncDeviceRowTemplate;
        SyncConflicts.ItemTemplate=new FuncDataTemplate<SyncConflictRow>((_,_)=>BuildSyncConflictRow());
        DeletedList.ItemTemplate=new FuncDataTemplate<DeletedDatabaseInfo>((_,_)=>BuildDeletedDatabaseRow());
        CreditGroups.ItemsPanel=new FuncTemplate<Panel?>(BuildCreditsItemsPanel);
        CreditGroups.ItemTemplate=new FuncDataTemplate<CreditGroupRow>((_,_)=>BuildCreditsGroup());
        
        // Both hook on Tunnel so that a recording shortcut sees the input before any child control does.
        AddHandler(KeyDownEvent,OnKeyDownToRecord,RoutingStrategies.Tunnel);
        // handledEventsToo means a press that a child control has already handled still reaches
        // the stop-recording check.
        AddHandler(PointerPressedEvent,OnPressedWhileRecording,RoutingStrategies.Tunnel,handledEventsToo:true);
        
        // After any button click inside the view, keep the keyboard focus within it.
        AddHandler(Button.ClickEvent,OnButtonClicked,RoutingStrategies.Bubble,handledEventsToo:true);
        
        // The view must be focusable so that Arrange can move the focus to the view itself.
        Focusable=true;
    }
    
    /// <summary>Once the click is processed, take the focus back unless it already rests on a usable element inside this view.</summary>
    private void OnButtonClicked(object? sender,RoutedEventArgs e)
    {
        // Posting at Input priority runs the check after the click has been handled, so it sees
        // where the focus ended up.
        Avalonia.Threading.Dispatcher.UIThread.Post(Arrange,DispatcherPriority.Input);
        
        void Arrange()
        {
            var target=TopLevel.GetTopLevel(this)?.FocusManager?.GetFocusedElement() as InputElement;
            
            // The focus is still on something usable inside this view: leave it there.
            if(target!=null&&target.IsEffectivelyEnabled&&target.IsEffectivelyVisible&&this.IsVisualAncestorOf(target))
                 return;

            // A view that is not visible does not take the focus back.
            if(IsEffectivelyVisible)
                    this.Focus(NavigationMethod.Unspecified);
        }
    }
    #endregion
    
    #region Controlling shortcut recording of <see cref="ShortcutsSettingsViewModel"/>
    
     private void OnKeyDownToRecord(object? sender,KeyEventArgs e)
    {
        var shortcuts=Shortcuts;
        // The key is marked handled only when Record accepts the gesture. Keys it rejects, and all
        // keys while not recording, still reach the child controls.
        if(shortcuts?.IsRecording==true && shortcuts.Record(new KeyGesture(e.Key,e.KeyModifiers)))
            e.Handled=true;
    }

    /// <summary>
    /// A press anywhere but on the record button of the shortcut being recorded stops the recording.
    /// </summary>
    private void OnPressedWhileRecording(object? sender,PointerPressedEventArgs e)
    {
        var shortcuts=Shortcuts;
        var shortcut=shortcuts?.Recording;
        if(shortcut==null)return;
        var button=(e.Source as Visual)?.FindAncestorOfType<Button>(includeSelf:true);
        
        // Recording continues only if the press lands in a button that has the "shortcut-record"
        // class and whose DataContext is the shortcut being recorded. Any other press, including
        // one on another shortcut's record button, stops it.
        if(button?.DataContext!=shortcut||button?.Classes.Contains("shortcut-record")!=true)
            shortcuts!.StopRecording();
    }
    #endregion

    
    /// <summary>
    /// The URL comes from the sender's Tag. Senders without a string Tag are ignored.
    /// </summary>
    private async void OpenLink(object? sender,RoutedEventArgs e)
    {
        if(sender is Control {Tag:string url})
            await WebLinks.OpenAsync(this,url);
    }
    
    
    private static Avalonia.Data.Converters.FuncValueConverter<T,string> Text<T>(Func<T,string> text)
        => new(text);
}
