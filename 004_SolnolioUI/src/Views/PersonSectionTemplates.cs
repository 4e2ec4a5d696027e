/*
 * Routes a person-section view model to one of nine settable templates chosen by its Kind, then
 * builds that template against the section itself; Match accepts any section view model.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Solnolio.UI.ViewModels;
using Solnolio.UI.Services;
namespace Solnolio.UI.Views;

/// <summary>
/// Selects the content template for the current <see cref="PersonSectionViewModel"/> kind.
/// The template is chosen each time content is built, so a section's kind is evaluated on demand.
/// </summary>
public sealed class PersonSectionTemplates : IDataTemplate
{
    /// <summary>
    /// Each property may stay null; a section whose kind maps to an unset template builds no
    /// control.
    /// </summary>
    public IDataTemplate? Timeline { get; set; }
    public IDataTemplate? Names { get; set; }
    public IDataTemplate? Events { get; set; }
    public IDataTemplate? Sources { get; set; }
    public IDataTemplate? Notes { get; set; }
    public IDataTemplate? Tasks { get; set; }
    public IDataTemplate? Media { get; set; }
    public IDataTemplate? Map { get; set; }
    public IDataTemplate? OnlineSearch { get; set; }

    public bool Match(object? data) => data is PersonSectionViewModel;

    public Control? Build(object? param)
    {
        // Anything other than a section view model yields no control, consistent with Match.
        if (param is not PersonSectionViewModel section)
        {
            return null;
        }
        var template = For(section.Kind);
        return template?.Build(section);
    }

    /// <summary>
    /// Kinds outside the nine listed cases map to null, so an unknown kind also builds nothing.
    /// </summary>
    private IDataTemplate? For(PersonSection kind) => kind switch
    {
        PersonSection.Timeline => Timeline,
        PersonSection.Names => Names,
        PersonSection.Events => Events,
        PersonSection.Sources => Sources,
        PersonSection.Notes => Notes,
        PersonSection.Tasks => Tasks,
        PersonSection.Media => Media,
        PersonSection.Map => Map,
        PersonSection.OnlineSearch => OnlineSearch,
        _ => null,
    };
}
