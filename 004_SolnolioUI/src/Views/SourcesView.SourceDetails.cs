/*
 * Builds the read-only detail panel for the selected source as Avalonia controls in code, with no
 * markup file. BuildSourceDetails stacks a title bar, the field and link lists, and three boxes
 * for media, citations and notes. For each citation and note it calls BuildCitationRow or
 * BuildNoteRow through a FuncDataTemplate. Text, lists and visibility flags bind to the panel's
 * DataContext, while commands bind through ViewModelBinding, so one panel serves any selected
 * source. The separate media view model on the view is an exception: DetailsMedia supplies both
 * the media heading and the media commands.
 */
using Avalonia;
using Avalonia.Automation;
using Solnolio.UI.Controls;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.UI.ViewModels;
using Solnolio.Core.Localization;

namespace Solnolio.UI.Views;

/// <summary>Detail section for the selected source: title and actions, fields, links, media, citations and notes.</summary>
public partial class SourcesView : UserControl
{
    /// <summary>
    /// Builds the detail panel for one source. Plain paths such as "Title", "Fields" and
    /// "CitationsHeading" resolve against this panel's DataContext. ViewModelBinding paths
    /// climb to the hosting view's DataContext, which is where the
    /// commands live. The same services instance is passed into every row template, so each
    /// citation and note row gets the same provider.
    /// </summary>
    private Control BuildSourceDetails(global::System.IServiceProvider services)
    {
        // The root StackPanel lays out its children top to bottom in the order listed, 12 units
        // apart: title bar, fields, links, then the media, citations and notes boxes. It takes its
        // DataContext from wherever the caller places it, so every plain binding below is resolved
        // only once the panel is attached.
        var root = new StackPanel {
            Spacing = 12,
            Children = {
                new Grid {
                    // A star column and an auto column let the title take whatever width the
                    // buttons leave over. With wrapping switched on, a long title grows taller
                    // instead of pushing the buttons out of view.
                    ColumnDefinitions = {
                        new(new GridLength(1, GridUnitType.Star)), new(GridLength.Auto)
                    },
                    ColumnSpacing = 10,
                    Children = {
                        new SelectableTextBlock {
                            // With OneWay the title text only flows from the DataContext into the
                            // control, so selecting or copying the text never writes back to
                            // Title.
                            Classes = { "details-title" },
                            [!SelectableTextBlock.TextProperty] = new Binding("Title") { Mode = BindingMode.OneWay },
                            TextWrapping = Avalonia.Media.TextWrapping.Wrap
                        },
                        new StackPanel {
                            [Grid.ColumnProperty] = 1,
                            Orientation = Orientation.Horizontal,
                            VerticalAlignment = VerticalAlignment.Top,
                            Children = {
                                new Button {
                                    // The horizontal stack shows the buttons left to right in the
                                    // order they appear here: add task, copy, edit. Each icon is
                                    // looked up on Application.Current when the panel is built. If
                                    // there is no current application, the icon data stays null,
                                    // while the button and its command still work.
                                    Classes = { "flat", "square" },
                                    [ToolTip.TipProperty] = Texts.Sources.AddTaskSourceTip,
                                    [AutomationProperties.NameProperty] = Texts.Sources.AddTaskSource,
                                    [!Button.CommandProperty] = ViewModelBinding("AddTaskCommand"),
                                    Content = new Icon {
                                        Size = 15,
                                        [Icon.DataProperty] = Application.Current?.FindResource("Solnolio.Icon.Research")
                                    }
                                },
                                new Button {
                                    Classes = { "flat", "square" },
                                    [ToolTip.TipProperty] = Texts.Sources.CopySourceTip,
                                    [AutomationProperties.NameProperty] = Texts.Sources.CopySource,
                                    [!Button.CommandProperty] = ViewModelBinding("CopyCommand"),
                                    Content = new Icon {
                                        Size = 15,
                                        [Icon.DataProperty] = Application.Current?.FindResource("Solnolio.Icon.Copy")
                                    }
                                },
                                new Button {
                                    Classes = { "flat", "square" },
                                    [ToolTip.TipProperty] = Texts.Sources.EditTheSource,
                                    [AutomationProperties.NameProperty] = Texts.Sources.EditTheSource,
                                    [!Button.CommandProperty] = ViewModelBinding("EditCommand"),
                                    Content = new Icon {
                                        Size = 15,
                                        [Icon.DataProperty] = Application.Current?.FindResource("Solnolio.Icon.Edit")
                                    }
                                }
                            }
                        }
                    }
                },
                new ItemsControl {
                    [!ItemsControl.ItemsSourceProperty] = new Binding("Fields"),
                    ItemTemplate = this.FindResource("Solnolio.Template.DetailFields") as IDataTemplate
                },
                new ItemsControl {
                    [!ItemsControl.ItemsSourceProperty] = new Binding("Links"),
                    ItemTemplate = this.FindResource("Solnolio.Template.DetailLink") as IDataTemplate,
                    [!IsVisibleProperty] = new Binding("HasLinks")
                },
                new Border {
                    Classes = { "details-box" },
                    Child = new StackPanel {
                        Spacing = 6,
                        Children = {
                            new Grid {
                                // The heading gets the star column, and the link and import
                                // buttons each take an auto column. This grid sets no
                                // ColumnSpacing, so the two media buttons sit directly side by
                                // side.
                                ColumnDefinitions = {
                                    new(new GridLength(1, GridUnitType.Star)), new(GridLength.Auto), new(GridLength.Auto)
                                },
                                Children = {
                                    new TextBlock {
                                        // The media summary and the media commands are reached
                                        // through DetailsMedia on the view's DataContext, not
                                        // through this panel's own DataContext. LinkedMediaStrip
                                        // gets the same DetailsMedia as its DataContext, so the
                                        // header and the strip always show the same item.
                                        Classes = { "card-title" },
                                        VerticalAlignment = VerticalAlignment.Center,
                                        [!TextBlock.TextProperty] = ViewModelBinding("DetailsMedia.CountHeading")
                                    },
                                    new Button {
                                        [Grid.ColumnProperty] = 1,
                                        Classes = { "flat", "square" },
                                        [ToolTip.TipProperty] = Texts.Sources.LinkMediaTip,
                                        [AutomationProperties.NameProperty] = Texts.Sources.LinkMedia,
                                        [!Button.CommandProperty] = ViewModelBinding("DetailsMedia.LinkExistingCommand"),
                                        Content = new Icon {
                                            Size = 15,
                                            [Icon.DataProperty] = Application.Current?.FindResource("Solnolio.Icon.Link")
                                        }
                                    },
                                    new Button {
                                        [Grid.ColumnProperty] = 2,
                                        Classes = { "flat", "square" },
                                        [ToolTip.TipProperty] = Texts.Sources.ImportMediaTip,
                                        [AutomationProperties.NameProperty] = Texts.Sources.ImportMedia,
                                        [!Button.CommandProperty] = ViewModelBinding("DetailsMedia.ImportCommand"),
                                        Content = new Icon {
                                            Size = 15,
                                            [Icon.DataProperty] = Application.Current?.FindResource("Solnolio.Icon.Import")
                                        }
                                    }
                                }
                            },
                            new LinkedMediaStrip { [!LinkedMediaStrip.DataContextProperty] = ViewModelBinding("DetailsMedia") }
                        }
                    }
                },
                new Border {
                    Classes = { "details-box" },
                    Child = new StackPanel {
                        Children = {
                            new Grid {
                                // The citations header has three columns: the heading, a "show in
                                // list" link, and the add button. The link is bound to
                                // HasCitations, and the "not cited yet" sentence below is bound to
                                // !HasCitations. The leading "!" negates the boolean, so exactly
                                // one of the two is visible at a time.
                                ColumnDefinitions = {
                                    new(new GridLength(1, GridUnitType.Star)), new(GridLength.Auto), new(GridLength.Auto)
                                },
                                ColumnSpacing = 10,
                                Children = {
                                    new TextBlock {
                                        // CitationsHeading comes from the panel's DataContext,
                                        // unlike the media heading. On the link button the command
                                        // comes from the view's DataContext, while Record.Id comes
                                        // from the panel's. That id is what tells the command
                                        // which source's citations to show.
                                        Classes = { "card-title" },
                                        VerticalAlignment = VerticalAlignment.Center,
                                        [!TextBlock.TextProperty] = new Binding("CitationsHeading")
                                    },
                                    new Button {
                                        [Grid.ColumnProperty] = 1,
                                        Classes = { "link" },
                                        [ToolTip.TipProperty] = Texts.Sources.ShowSourceCitationsTip,
                                        [!Button.CommandProperty] = ViewModelBinding("ShowSourceCitationsCommand"),
                                        [!Button.CommandParameterProperty] = new Binding("Record.Id"),
                                        [!IsVisibleProperty] = new Binding("HasCitations"),
                                        VerticalAlignment = VerticalAlignment.Center,
                                        Content = new TextBlock {
                                            Text = Texts.Sources.ShowInList
                                        }
                                    },
                                    new Button {
                                        [Grid.ColumnProperty] = 2,
                                        Classes = { "flat", "square" },
                                        [ToolTip.TipProperty] = Texts.Sources.AddCitationTip,
                                        [AutomationProperties.NameProperty] = Texts.Sources.AddACitation,
                                        [!Button.CommandProperty] = ViewModelBinding("AddCitationCommand"),
                                        Content = new Icon {
                                            Size = 15,
                                            [Icon.DataProperty] = Application.Current?.FindResource("Solnolio.Icon.Plus")
                                        }
                                    }
                                }
                            },
                            new ItemsControl {
                                [!ItemsControl.ItemsSourceProperty] = new Binding("Citations"),
                                ItemTemplate = new FuncDataTemplate<DetailCitation>((item, scope) => (Control)BuildCitationRow(services))
                            },
                            new TextBlock {
                                Classes = { "muted", "small" },
                                Text = Texts.Sources.NotCitedYetSentence,
                                [!IsVisibleProperty] = new Binding("!HasCitations"),
                                Margin = new Thickness(0, 6, 0, 0)
                            },
                            new DockPanel {
                                [!IsVisibleProperty] = new Binding("HasIdentical"),
                                Margin = new Thickness(0, 6, 0, 0),
                                Children = {
                                    new Button {
                                        // Each hint row is a DockPanel with the button listed
                                        // first and docked right, so the button reserves its width
                                        // before the text is measured. The last child, the
                                        // TextBlock, then fills the space that is left and wraps.
                                        // If the button were listed last, it would become the
                                        // filling child and the text would lose its space. Each
                                        // row shows only while its own flag (HasIdentical,
                                        // HasLikely, HasLikelySource) is true, so any number of
                                        // the three can show at once, from none to all.
                                        [DockPanel.DockProperty] = Dock.Right,
                                        Classes = { "link" },
                                        Content = Texts.Common.Merge,
                                        [ToolTip.TipProperty] = Texts.Sources.MergeTip,
                                        [AutomationProperties.NameProperty] = Texts.Sources.MergeIdentical,
                                        [!Button.CommandProperty] = ViewModelBinding("MergeIdenticalCitationsCommand"),
                                        VerticalAlignment = VerticalAlignment.Center,
                                        Margin = new Thickness(10, 0, 0, 0)
                                    },
                                    new TextBlock {
                                        Classes = { "muted", "small" },
                                        [!TextBlock.TextProperty] = new Binding("IdenticalText"),
                                        TextWrapping = Avalonia.Media.TextWrapping.Wrap,
                                        VerticalAlignment = VerticalAlignment.Center
                                    }
                                }
                            },
                            new DockPanel {
                                [!IsVisibleProperty] = new Binding("HasLikely"),
                                Margin = new Thickness(0, 6, 0, 0),
                                Children = {
                                    new Button {
                                        // This row and the next show the same CompareLikely label
                                        // but set different automation names. That way screen
                                        // readers can tell apart comparing likely citations and
                                        // comparing a likely source. Neither button sets a
                                        // CommandParameter, so their commands receive null.
                                        [DockPanel.DockProperty] = Dock.Right,
                                        Classes = { "link" },
                                        Content = Texts.Sources.CompareLikely,
                                        [AutomationProperties.NameProperty] = Texts.Sources.CompareSourceName,
                                        [!Button.CommandProperty] = ViewModelBinding("CompareLikelyCitationsCommand"),
                                        VerticalAlignment = VerticalAlignment.Center,
                                        Margin = new Thickness(10, 0, 0, 0)
                                    },
                                    new TextBlock {
                                        Classes = { "muted", "small" },
                                        [!TextBlock.TextProperty] = new Binding("LikelyText"),
                                        TextWrapping = Avalonia.Media.TextWrapping.Wrap,
                                        VerticalAlignment = VerticalAlignment.Center
                                    }
                                }
                            },
                            new DockPanel {
                                [!IsVisibleProperty] = new Binding("HasLikelySource"),
                                Margin = new Thickness(0, 6, 0, 0),
                                Children = {
                                    new Button {
                                        // This row is bound to HasLikelySource rather than
                                        // HasLikely, and it calls CompareLikelySourceCommand. Its
                                        // visibility is separate from the likely-citations row
                                        // above.
                                        [DockPanel.DockProperty] = Dock.Right,
                                        Classes = { "link" },
                                        Content = Texts.Sources.CompareLikely,
                                        [AutomationProperties.NameProperty] = Texts.Sources.CompareLikelyName,
                                        [!Button.CommandProperty] = ViewModelBinding("CompareLikelySourceCommand"),
                                        VerticalAlignment = VerticalAlignment.Center,
                                        Margin = new Thickness(10, 0, 0, 0)
                                    },
                                    new TextBlock {
                                        Classes = { "muted", "small" },
                                        [!TextBlock.TextProperty] = new Binding("LikelySourceText"),
                                        TextWrapping = Avalonia.Media.TextWrapping.Wrap,
                                        VerticalAlignment = VerticalAlignment.Center
                                    }
                                }
                            }
                        }
                    }
                },
                new Border {
                    Classes = { "details-box" },
                    Child = new StackPanel {
                        Children = {
                            new Grid {
                                // The notes header has two columns, the heading and the add
                                // button. Like the media header, it sets no ColumnSpacing.
                                ColumnDefinitions = {
                                    new(new GridLength(1, GridUnitType.Star)), new(GridLength.Auto)
                                },
                                Children = {
                                    new TextBlock {
                                        // NotesHeading comes from the panel's DataContext. The
                                        // note list below takes its items from Notes, and the "no
                                        // notes" message is bound to !HasNotes. So that message
                                        // shows only when HasNotes is false, whatever Notes holds.
                                        Classes = { "card-title" },
                                        VerticalAlignment = VerticalAlignment.Center,
                                        [!TextBlock.TextProperty] = new Binding("NotesHeading")
                                    },
                                    new Button {
                                        [Grid.ColumnProperty] = 1,
                                        Classes = { "flat", "square" },
                                        [ToolTip.TipProperty] = Texts.Sources.AddANote,
                                        [AutomationProperties.NameProperty] = Texts.Sources.AddANote,
                                        [!Button.CommandProperty] = ViewModelBinding("AddNoteCommand"),
                                        Content = new Icon {
                                            Size = 15,
                                            [Icon.DataProperty] = Application.Current?.FindResource("Solnolio.Icon.Plus")
                                        }
                                    }
                                }
                            },
                            new ItemsControl {
                                [!ItemsControl.ItemsSourceProperty] = new Binding("Notes"),
                                ItemTemplate = new FuncDataTemplate<DetailNote>((item, scope) => (Control)BuildNoteRow(services))
                            },
                            new TextBlock {
                                Classes = { "muted", "small" },
                                Text = Texts.Sources.NoNotes,
                                [!IsVisibleProperty] = new Binding("!HasNotes"),
                                Margin = new Thickness(0, 6, 0, 0)
                            }
                        }
                    }
                }
            }
        };

        // The panel is returned fully built but not yet attached. Every binding stays unresolved
        // until the caller places it in the visual tree and a DataContext arrives.
        return root;
    }

    /// <summary>One citation of the source: the passage, its date and facts, and an edit button.</summary>
    private Control BuildCitationRow(global::System.IServiceProvider services) => new Grid {
        ColumnDefinitions = { new(new GridLength(1, GridUnitType.Star)), new(GridLength.Auto) },
        ColumnSpacing = 8,
        Margin = new Thickness(0, 3, 0, 3),
        Children = {
            new StackPanel {
                // The ItemsControl sets each row's DataContext to its DetailCitation, so Page,
                // Date and Facts resolve against that item and not the source. Only the passage
                // (Page) wraps; the date and facts lines are styled muted and small. The edit
                // button takes EditCitationCommand from the view's DataContext. An empty Binding()
                // passes the row's whole DetailCitation as the parameter, so one shared command
                // can tell which citation to edit. EditName gives each button its own accessible
                // name.
                Children = {
                    new TextBlock { TextWrapping = Avalonia.Media.TextWrapping.Wrap, [!TextBlock.TextProperty] = new Binding("Page") },
                    new TextBlock { Classes = { "muted", "small" }, [!TextBlock.TextProperty] = new Binding("Date") },
                    new TextBlock { Classes = { "muted", "small" }, [!TextBlock.TextProperty] = new Binding("Facts") }
                }
            },
            new Button {
                [Grid.ColumnProperty] = 1,
                Classes = { "flat", "square" },
                VerticalAlignment = VerticalAlignment.Top,
                [!AutomationProperties.NameProperty] = new Binding("EditName"),
                [!Button.CommandProperty] = ViewModelBinding("EditCitationCommand"),
                [!Button.CommandParameterProperty] = new Binding(),
                Content = new Icon { Size = 14, [Icon.DataProperty] = Application.Current?.FindResource("Solnolio.Icon.Edit") }
            }
        }
    };

    /// <summary>One note of the source: its kind and text, and an edit button.</summary>
    private Control BuildNoteRow(global::System.IServiceProvider services) => new Grid {
        ColumnDefinitions = { new(new GridLength(1, GridUnitType.Star)), new(GridLength.Auto) },
        ColumnSpacing = 8,
        Margin = new Thickness(0, 3, 0, 3),
        Children = {
            new StackPanel {
                // The note's Kind sits above its Text. Text is in a SelectableTextBlock bound
                // OneWay, so it can be selected and copied without writing back. As with
                // citations, the edit button passes the row's whole DetailNote to EditNoteCommand
                // through the empty Binding().
                Children = {
                    new TextBlock { Classes = { "muted", "small" }, [!TextBlock.TextProperty] = new Binding("Kind") },
                    new SelectableTextBlock { TextWrapping = Avalonia.Media.TextWrapping.Wrap, [!TextBlock.TextProperty] = new Binding("Text") { Mode = BindingMode.OneWay } }
                }
            },
            new Button {
                [Grid.ColumnProperty] = 1,
                Classes = { "flat", "square" },
                VerticalAlignment = VerticalAlignment.Top,
                [!AutomationProperties.NameProperty] = new Binding("EditName"),
                [!Button.CommandProperty] = ViewModelBinding("EditNoteCommand"),
                [!Button.CommandParameterProperty] = new Binding(),
                Content = new Icon { Size = 14, [Icon.DataProperty] = Application.Current?.FindResource("Solnolio.Icon.Edit") }
            }
        }
    };
}
