/*
 * Wraps one PersonEventView with its display name, passed on to TreeOption.
 */
namespace Solnolio.UI.ViewModels;

public sealed record EventViewChoice(PersonEventView Value, string Name) : TreeOption(Name)
{
    public bool IsTimeline => Value == PersonEventView.Timeline;
}
