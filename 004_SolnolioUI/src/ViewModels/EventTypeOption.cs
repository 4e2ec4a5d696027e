using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

// One checkable event type in a coverage row's picker.
public sealed partial class EventTypeOption : ViewModelBase
{
    /// <summary>
    /// Code is what gets saved and Name is what gets shown. A code missing from the catalog passes
    /// its code as the name too.
    /// </summary>
    public EventTypeOption(string code, string name)
    {
        Code = code;
        Name = name;
    }

    public string Code { get; }
    public string Name { get; }
    [ObservableProperty] private bool _isChecked;
}
