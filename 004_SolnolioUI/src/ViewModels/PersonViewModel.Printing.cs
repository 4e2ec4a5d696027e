using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>Printing of the open person's record.</summary>
public partial class PersonViewModel
{
    /// <summary>Whether printing is available.</summary>
    public bool CanPrint => _printing is not null;

    [RelayCommand]
    private Task Print()
    {
        // With no printing service or no loaded record the command does nothing.
        if (_printing is null || _record is not { } record)
            return Task.CompletedTask;

        return _printing.PrintPersonAsync(record.Id);
    }
}
