/*
 * Contracts for remembering list scroll positions by name, ordered child rows, and a delegate that
 * builds a page for a pane.
 */
using Solnolio.Core.Settings;

namespace Solnolio.UI.ViewModels;

public interface IListPlaces
{
    SavedListPlace? ListPlace(string list);

    void RememberScroll(string list, double x, double y);
}

public interface IOrderedChildRow
{
    Guid PersonId { get; }

    ChildOrderList Order { get; }
}

public delegate ViewModelBase PageFactory(PaneViewModel pane);
