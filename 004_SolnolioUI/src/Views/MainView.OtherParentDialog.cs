/*
 * Builds in code the dialog where the user picks a person, either from a list of partners or with
 * a search picker, and checks the relations that would be created, then returns it as one Avalonia
 * control tree. Nearly every text, visibility flag and command comes from a binding by property
 * name, so the tree keeps no state of its own and shows whatever its data context holds. The
 * layout runs top to bottom: a title with an optional intro, then a scrolling field area with the
 * person section and a relations table, then a footer with an optional new-person button beside
 * cancel and confirm. Fixed labels come from Texts and are set once while the tree is built.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    /// <summary>
    /// Each call builds a new, separate tree and keeps no reference to it, so the caller owns the
    /// result. The bindings expect the data context to expose Title, Intro, HasIntro,
    /// ChoosesPerson, HasPerson, Person, PersonNotice, HasPersonNotice, ShowsPersonSearch,
    /// HasSuggestions, Suggestions, PersonSearch, TableHeading, Table, OffersNewPerson, CancelText,
    /// ConfirmText and four commands. If the context lacks one of these names, only that binding
    /// stays unresolved.
    /// </summary>
    private Control BuildOtherParentDialog()
    {
        // The rows "Auto,*,Auto" give the header and footer their natural height and leave the
        // rest to the field area in row 1, so only the middle scrolls when the dialog is short.
        // The header panel sets no Grid.Row, so it falls into row 0. The ScrollViewer disables
        // horizontal scrolling, which limits its content to the viewport width and lets wrapped
        // texts wrap instead of growing sideways. The relations table at the bottom of the fields
        // gets a binding to Table, and its heading is bound to TableHeading.
        return new Grid
        {
            Classes = { "dialog" },
            RowDefinitions = new RowDefinitions("Auto,*,Auto"),
            Children =
            {
                new StackPanel
                {
                    // The intro has its own visibility binding, so a dialog whose HasIntro is
                    // false shows only the title in this header.
                    Spacing = 2,
                    Children =
                    {
                        new TextBlock
                        {
                            // The title wraps so that a long title grows taller rather than
                            // widening the dialog.
                            Classes = { "h2" },
                            [!TextBlock.TextProperty] = new Binding("Title"),
                            TextWrapping = TextWrapping.Wrap
                        },
                        new TextBlock
                        {
                            Classes = { "muted" },
                            [!TextBlock.TextProperty] = new Binding("Intro"),
                            [!Visual.IsVisibleProperty] = new Binding("HasIntro"),
                            TextWrapping = TextWrapping.Wrap
                        }
                    }
                },
                new ScrollViewer
                {
                    [Grid.RowProperty] = 1,
                    Classes = { "dialog-fields" },
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                    Content = new StackPanel
                    {
                        Classes = { "fields" },
                        Children =
                        {
                            new StackPanel
                            {
                                // This whole block is hidden when ChoosesPerson is false. That
                                // includes the relation message and the partner chooser, so
                                // neither can appear on its own outside this section.
                                Classes = { "field" },
                                [!Visual.IsVisibleProperty] = new Binding("ChoosesPerson"),
                                Children =
                                {
                                    new TextBlock
                                    {
                                        // This heading is assigned directly rather than bound, so
                                        // its text stays as it was when the tree was built. The
                                        // row below shows the chosen person only when HasPerson is
                                        // true. Its columns are "Auto,*,Auto": the avatar and the
                                        // Change button keep their size, and the name column takes
                                        // the width left between them. HasPerson, HasPersonNotice
                                        // and ShowsPersonSearch are separate flags, so the view
                                        // model decides which of these parts appear together.
                                        Classes = { "field-group" },
                                        Text = Texts.Links.OtherParentHeading
                                    },
                                    new Border
                                    {
                                        Classes = { "participant-row" },
                                        [!Visual.IsVisibleProperty] = new Binding("HasPerson"),
                                        Child = new Grid
                                        {
                                            ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                                            ColumnSpacing = 10,
                                            Children =
                                            {
                                                new Border
                                                {
                                                    // The person icon data is fetched once with
                                                    // FindResource from this view's resource scope and
                                                    // then set as a plain value. If that resource is
                                                    // replaced later, this icon does not pick up the
                                                    // change.
                                                    Classes = { "avatar-small" },
                                                    Child = new Icon
                                                    {
                                                        [Icon.DataProperty] = this.FindResource("Solnolio.Icon.Person"),
                                                        Size = 14,
                                                        HorizontalAlignment = HorizontalAlignment.Center,
                                                        VerticalAlignment = VerticalAlignment.Center
                                                    }
                                                },
                                                new DockPanel
                                                {
                                                    [Grid.ColumnProperty] = 1,
                                                    Classes = { "name-life" },
                                                    VerticalAlignment = VerticalAlignment.Center,
                                                    Children =
                                                    {
                                                        new TextBlock
                                                        {
                                                            // A DockPanel fills its last child by default. That
                                                            // is why the life text is docked right and listed
                                                            // first, and the NameBlock comes last and takes the
                                                            // remaining width. Swapping the two would let the
                                                            // life text fill the row instead. The fallbacks
                                                            // cover a missing Person. With Person null,
                                                            // Person.Life cannot resolve, so the text gets null
                                                            // and IsVisible gets false. With a Person whose Life
                                                            // is null, IsNotNull returns false. Either way the
                                                            // muted text is hidden. NameBlock receives both the
                                                            // name parts and the plain name.
                                                            [DockPanel.DockProperty] = Dock.Right,
                                                            Classes = { "muted", "small" },
                                                            [!TextBlock.TextProperty] = new Binding("Person.Life") { FallbackValue = null },
                                                            VerticalAlignment = VerticalAlignment.Center,
                                                            [!Visual.IsVisibleProperty] = new Binding("Person.Life")
                                                            {
                                                                Converter = ObjectConverters.IsNotNull,
                                                                FallbackValue = false
                                                            }
                                                        },
                                                        new NameBlock
                                                        {
                                                            [!NameBlock.PersonNameProperty] = new Binding("Person.Parts") { FallbackValue = null },
                                                            [!NameBlock.TextProperty] = new Binding("Person.Name") { FallbackValue = null },
                                                            VerticalAlignment = VerticalAlignment.Center
                                                        }
                                                    }
                                                },
                                                new Button
                                                {
                                                    [Grid.ColumnProperty] = 2,
                                                    Classes = { "outlined" },
                                                    Content = Texts.Common.Change,
                                                    [!Button.CommandProperty] = new Binding("ChangePersonCommand"),
                                                    VerticalAlignment = VerticalAlignment.Center,
                                                    [ToolTip.TipProperty] = Texts.Links.ChooseSomeoneElse,
                                                    [AutomationProperties.NameProperty] = Texts.Links.ChooseAnotherPerson
                                                }
                                            }
                                        }
                                    },
                                    new TextBlock
                                    {
                                        Classes = { "small-help", "relation-message", "error" },
                                        [!TextBlock.TextProperty] = new Binding("PersonNotice"),
                                        [!Visual.IsVisibleProperty] = new Binding("HasPersonNotice"),
                                        TextWrapping = TextWrapping.Wrap
                                    },
                                    new StackPanel
                                    {
                                        Spacing = 6,
                                        [!Visual.IsVisibleProperty] = new Binding("ShowsPersonSearch"),
                                        Children =
                                        {
                                            new Border
                                            {
                                                // The partner list reuses the "duplicates" styling.
                                                // The list only shows when HasSuggestions is true, so
                                                // an empty partner set leaves no heading standing
                                                // alone. The search picker below can still be shown.
                                                Classes = { "duplicates" },
                                                [!Visual.IsVisibleProperty] = new Binding("HasSuggestions"),
                                                Child = new StackPanel
                                                {
                                                    Spacing = 6,
                                                    Children =
                                                    {
                                                        new TextBlock
                                                        {
                                                            // The heading is fixed text. In the list below, each
                                                            // Suggestions entry gets a fresh control from
                                                            // BuildOtherParentChoice. The template ignores both
                                                            // of its arguments, so an item reaches that control
                                                            // only as the data context of its container. Because
                                                            // the template is typed to PersonOption, only items
                                                            // of that type match it.
                                                            Classes = { "duplicates-heading", "small-help" },
                                                            Text = Texts.Links.PartnersHeading
                                                        },
                                                        new ItemsControl
                                                        {
                                                            [!ItemsControl.ItemsSourceProperty] = new Binding("Suggestions"),
                                                            [AutomationProperties.NameProperty] = Texts.Links.PartnersToChoose,
                                                            ItemTemplate = new FuncDataTemplate<PersonOption>((_, _) => BuildOtherParentChoice())
                                                        }
                                                    }
                                                }
                                            },
                                            new Panel
                                            {
                                                [!Visual.IsVisibleProperty] = new Binding("PersonSearch") { Converter = ObjectConverters.IsNotNull },
                                                Children =
                                                {
                                                    new PersonPicker
                                                    {
                                                        // The picker's DataContext is bound to
                                                        // PersonSearch, which resolves against the dialog's
                                                        // own data context. When PersonSearch is null, the
                                                        // surrounding Panel is hidden, so the picker is
                                                        // never shown without a model behind it.
                                                        [!StyledElement.DataContextProperty] = new Binding("PersonSearch")
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            },
                            new TextBlock
                            {
                                Classes = { "field-group" },
                                [!TextBlock.TextProperty] = new Binding("TableHeading")
                            },
                            RelationTemplates.BuildNewRelationsPanel(new Binding("Table"))
                        }
                    }
                },
                new Grid
                {
                    [Grid.RowProperty] = 2,
                    ColumnDefinitions = new ColumnDefinitions("Auto,*"),
                    Children =
                    {
                        new Button
                        {
                            // The first footer column is Auto. When OffersNewPerson is false this
                            // button is hidden and the column collapses. The cancel and confirm
                            // buttons then keep their place in the star column.
                            Classes = { "outlined" },
                            Content = Texts.Links.NewPerson,
                            [!Button.CommandProperty] = new Binding("AddNewCommand"),
                            [!Visual.IsVisibleProperty] = new Binding("OffersNewPerson"),
                            VerticalAlignment = VerticalAlignment.Bottom,
                            [ToolTip.TipProperty] = Texts.Links.NewPersonTip
                        },
                        new StackPanel
                        {
                            [Grid.ColumnProperty] = 1,
                            Classes = { "dialog-buttons" },
                            Children =
                            {
                                new Button
                                {
                                    // Cancel comes before confirm in the dialog-buttons panel.
                                    // Both labels are bound, so the view model chooses their
                                    // wording. Each button's enabled state follows its command's
                                    // CanExecute, which means the view model can keep confirm
                                    // disabled until a choice is valid without touching this view.
                                    Classes = { "outlined" },
                                    [!ContentControl.ContentProperty] = new Binding("CancelText"),
                                    [!Button.CommandProperty] = new Binding("CancelCommand")
                                },
                                new Button
                                {
                                    Classes = { "primary" },
                                    [!ContentControl.ContentProperty] = new Binding("ConfirmText"),
                                    [!Button.CommandProperty] = new Binding("ConfirmCommand")
                                }
                            }
                        }
                    }
                }
            }
        };
    }
}
