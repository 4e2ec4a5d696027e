/*
 * Builds, in code, the person page's events card: a bordered card whose header carries add,
 * event-info, overview-filter and table-or-timeline controls, with the event rows below. Controls
 * take their state mostly from bindings on the card's inherited data context and its Page, so the
 * build runs once and keeps no state of its own. The small helpers after it make the shared
 * pieces: icons looked up by resource key, labels that can collapse, flyout menus, and menu
 * headings, separators, check boxes and command rows. BuildEventsCard composes them into the card.
 */
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
	#region Events card

	/// <summary>The events card. Its header holds the section grip, title,
	/// count and collapse toggle, the add, event-info and overview-filter
	/// buttons, and the table-or-timeline switch. Below the header are the
	/// event rows, shown either as a table or as a timeline.</summary>
	private Control BuildEventsCard()
	{
		// Bindings on this card resolve against the data context it inherits, which carries Title
		// and IsCollapsed directly and everything else under Page.
		var card = new Border { Classes = { "card", "person-card" } };
		// The "collapsed" class follows IsCollapsed; the info button, the view switch and
		// the rows also bind to it and hide while the card is collapsed.
		card.BindClass("collapsed", new Binding("IsCollapsed"), null);
		// Binds the card's attached MapHighlight.Map to Page.Map.
		card.Bind(MapHighlight.MapProperty, new Binding("Page.Map"));

		var body = new StackPanel();
		card.Child = body;

		// Header children come in the order they are added: the title group, then add, info,
		// filter and the view switch.
		var header = new HeaderBar { Classes = { "card-header" } };
		body.Children.Add(header);

		var titleText = new TextBlock { Classes = { "card-title" } };
		titleText.Bind(TextBlock.TextProperty, new Binding("Title"));
		var countText = new TextBlock { Classes = { "card-count" } };
		countText.Bind(TextBlock.TextProperty, new Binding("Page.EventCountText"));
		// The grip and collapse hosts sit on either side of the title and count, in one horizontal
		// group with a spacing of 6.
		header.Children.Add(new StackPanel
		{
			Orientation = Orientation.Horizontal,
			Spacing = 6,
			Children =
			{
				SectionTemplateHost("Solnolio.Template.SectionGrip"),
				titleText,
				countText,
				SectionTemplateHost("Solnolio.Template.SectionCollapse"),
			},
		});

		// Add event
		var add = new Button { Classes = { "outlined" } };
		add.Bind(Button.CommandProperty, new Binding("Page.AddEventCommand"));
		// Its visibility follows only Page.CanEdit, so unlike the info button and the switch it
		// stays visible while the card is collapsed.
		add.Bind(Visual.IsVisibleProperty, new Binding("Page.CanEdit"));
		ToolTip.SetTip(add, Texts.Person.AddEventTip);
		AutomationProperties.SetName(add, Texts.Person.AddEventTitle);
		// Only this icon gets an explicit size of 15; icons from ResourceIcon elsewhere keep the
		// Icon control's own size.
		var addIcon = ResourceIcon("Solnolio.Icon.Plus");
		addIcon.Size = 15;
		add.Content = new StackPanel
		{
			Classes = { "navitem" },
			Children = { addIcon, FitLabel(Texts.Common.Add) },
		};
		header.Children.Add(add);

		// Which events to show, and what to show with each
		var info = new Button { Classes = { "flat" } };
		// The engaged class marks the button while Page.ShowsEventInfo is true.
		info.BindClass("engaged", new Binding("Page.ShowsEventInfo"), null);
		info.Bind(Visual.IsVisibleProperty, new Binding("!IsCollapsed"));
		ToolTip.SetTip(info, Texts.Person.EventInfoTip);
		AutomationProperties.SetName(info, Texts.Person.EventInfo);
		// Two groups of check boxes: which kinds of events to include, and what to show with each.
		// Each box takes its label and checked state from Page paths, so the menu holds no values
		// of its own.
		info.Flyout = LayoutMenuFlyout(new StackPanel
		{
			Classes = { "layout-menu" },
			Children =
			{
				MenuHeading(Texts.Person.ShowAmongEventsHeading),
				MenuCheckBox("Page.FamilyEventsLabel", "Page.ShowFamilyEvents", Texts.Person.FamilyEventsTip),
				MenuCheckBox("Page.NationalEventsLabel", "Page.ShowNationalEvents", Texts.Person.NationalEventsTip),
				MenuCheckBox("Page.GlobalEventsLabel", "Page.ShowGlobalEvents", Texts.Person.GlobalEventsTip),
				MenuCheckBox("Page.OwnHistoricalEventsLabel", "Page.ShowOwnHistoricalEvents", Texts.Person.OwnHistoricalEventsTip),
				MenuSeparator(),
				MenuHeading(Texts.Person.ShowWithEachEventHeading),
				MenuCheckBox("Page.EventImagesLabel", "Page.ShowEventImages", Texts.Person.EventImagesTip),
				MenuCheckBox("Page.EventDescriptionsLabel", "Page.ShowEventDescriptions", Texts.Person.EventDescriptionsTip),
				MenuSeparator(),
			},
		});
		info.Content = IconLabel("Solnolio.Icon.Globe", Texts.Person.EventInfo);
		header.Children.Add(info);

		// Overview filter
		var filter = new Button { Classes = { "flat" } };
		// Shown only while Page.IsOverview is true, whether or not the card is collapsed.
		filter.Bind(Visual.IsVisibleProperty, new Binding("Page.IsOverview"));
		ToolTip.SetTip(filter, Texts.Person.OverviewFilterTip);
		AutomationProperties.SetName(filter, Texts.Person.OverviewFilterTip);

		// One entry per item of Page.OverviewEventChoices, drawn with the PersonHeaderTemplate
		// resource. If that resource is missing or is not an IDataTemplate, the as cast leaves
		// ItemTemplate null.
		var choices = new ItemsControl
		{
			ItemTemplate = this.FindResource("PersonHeaderTemplate") as IDataTemplate,
		};
		choices.Bind(ItemsControl.ItemsSourceProperty, new Binding("Page.OverviewEventChoices"));

		var othersSeparator = new Separator { Classes = { "menu" } };
		// The separator and the check box below both bind to Page.HasOthersEvents, so they appear
		// and disappear together.
		othersSeparator.Bind(Visual.IsVisibleProperty, new Binding("Page.HasOthersEvents"));

		var others = new CheckBox { Content = Texts.Person.OthersEvents };
		others.Bind(ToggleButton.IsCheckedProperty, new Binding("Page.ShowOthersEventsOnOverview"));
		others.Bind(Visual.IsVisibleProperty, new Binding("Page.HasOthersEvents"));
		ToolTip.SetTip(others, Texts.Person.OthersEventsTip);

		// The two rows at the bottom run Page commands that reset the type choices to all or to
		// the defaults.
		filter.Flyout = LayoutMenuFlyout(new StackPanel
		{
			Classes = { "layout-menu" },
			Children =
			{
				MenuHeading(Texts.Person.ShowOnOverviewHeading),
				choices,
				othersSeparator,
				others,
				MenuSeparator(),
				new TextBlock
				{
					Classes = { "muted", "small", "menu-hint" },
					TextWrapping = TextWrapping.Wrap,
					Text = Texts.Person.OverviewFilterHelp,
				},
				MenuRow("Page.ShowAllOverviewEventsCommand", Texts.Person.ShowAllTypesTip, "Solnolio.Icon.Check", Texts.Person.ShowAllTypes),
				MenuRow("Page.ShowDefaultOverviewEventsCommand", Texts.Person.DefaultTypesTip, "Solnolio.Icon.Restore", Texts.Person.DefaultTypes),
			},
		});
		filter.Content = IconLabel("Solnolio.Icon.Filter", Texts.Person.Filter);
		header.Children.Add(filter);

		// Table or timeline
		var viewSwitch = new ListBox
		{
			Classes = { "segmented" },
			ItemsPanel = this.FindResource("PersonItemsPanel") as ITemplate<Panel?>,
			ItemTemplate = this.FindResource("PersonItemTemplate") as IDataTemplate,
		};
		viewSwitch.Bind(ItemsControl.ItemsSourceProperty, new Binding("Page.EventViews"));
		// The selection is two-way through EventView, and that choice is what decides
		// Page.IsTimeline for the rows below.
		viewSwitch.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("Page.EventView"));
		viewSwitch.Bind(Visual.IsVisibleProperty, new Binding("!IsCollapsed"));
		AutomationProperties.SetName(viewSwitch, Texts.Person.TableOrTimeline);
		header.Children.Add(viewSwitch);

		// Event rows
		var rows = new StackPanel();
		// Hiding this one panel on collapse hides the table, the timeline, the empty text and the
		// more link together.
		rows.Bind(Visual.IsVisibleProperty, new Binding("!IsCollapsed"));
		// Attaches the Down reveal kind to the rows panel, the part that shows and hides with
		// collapse.
		Motion.SetReveal(rows, MotionKind.Down);
		body.Children.Add(rows);

		// FuncDataTemplate<PersonEventRow> matches only PersonEventRow items. The builder ignores
		// both arguments, so each built row has to get its event from the data context of its item
		// container.
		var table = new ItemsControl
		{
			ItemTemplate = new FuncDataTemplate<PersonEventRow>((_, _) => BuildEventTableRow()),
		};
		table.Bind(ItemsControl.ItemsSourceProperty, new Binding("Page.Events"));
		// The table and the timeline share Page.Events, and exactly one of them is visible at a
		// time, chosen by Page.IsTimeline.
		table.Bind(Visual.IsVisibleProperty, new Binding("!Page.IsTimeline"));
		// Only the table is marked as a TableRowPanel shared scope; the timeline is not.
		TableRowPanel.SetIsSharedScope(table, true);
		rows.Children.Add(table);

		var timeline = new ItemsControl
		{
			Classes = { "timeline" },
			ItemTemplate = new FuncDataTemplate<PersonEventRow>((_, _) => BuildEventTimelineRow()),
		};
		timeline.Bind(ItemsControl.ItemsSourceProperty, new Binding("Page.Events"));
		timeline.Bind(Visual.IsVisibleProperty, new Binding("Page.IsTimeline"));
		rows.Children.Add(timeline);

		var empty = new TextBlock { Classes = { "empty-text" } };
		empty.Bind(TextBlock.TextProperty, new Binding("Page.EventsEmptyText"));
		// This binding reads the table itself, not the data context. With zero items, !ItemCount
		// is true and the empty text shows. The timeline lists the same Page.Events, so the check
		// also holds in timeline view.
		empty.Bind(Visual.IsVisibleProperty, new Binding("!ItemCount") { Source = table });
		rows.Children.Add(empty);

		var more = new Button { Classes = { "link", "events-more" } };
		more.Bind(Button.CommandProperty, new Binding("Page.ShowEventsTabCommand"));
		// The link appears only while Page.HasHiddenEvents is true, which sends the user to the events
		// tab for the rows not listed here.
		more.Bind(Visual.IsVisibleProperty, new Binding("Page.HasHiddenEvents"));
		ToolTip.SetTip(more, Texts.Person.OpenEventsTabTip);
		var moreText = new TextBlock { Classes = { "small" } };
		// The link's label comes from Page.HiddenEventsText.
		moreText.Bind(TextBlock.TextProperty, new Binding("Page.HiddenEventsText"));
		more.Content = moreText;
		rows.Children.Add(more);

		return card;
	}

	/// <summary>A content host that shows the card's own data context through
	/// a shared section template (the grip or the collapse toggle).</summary>
	private ContentControl SectionTemplateHost(string templateKey)
	{
		// A missing key or a non-template resource leaves ContentTemplate null through the as
		// cast.
		var host = new ContentControl { ContentTemplate = this.FindResource(templateKey) as IDataTemplate };
		// A Binding with no path makes the content the inherited data context itself, and the
		// section template then renders it.
		host.Bind(ContentControl.ContentProperty, new Binding());
		return host;
	}

	private Icon ResourceIcon(string iconKey)
	{
		var icon = new Icon();
		// Puts whatever resource the key finds into the icon's Data property through the property
		// indexer.
		icon[Icon.DataProperty] = this.FindResource(iconKey);
		return icon;
	}

	/// <summary>
	/// The text is fixed when the label is built; the Collapser with the fit-label class is what
	/// lets it fold away.
	/// </summary>
	private static Collapser FitLabel(string text)
		=> new Collapser { Classes = { "fit-label" }, Child = new TextBlock { Text = text } };

	/// <summary>A header button face: an icon that always shows, and a label
	/// that collapses when the header runs out of room.</summary>
	private StackPanel IconLabel(string iconKey, string text)
		=> new StackPanel
		{
			Orientation = Orientation.Horizontal,
			Children =
			{
				new Panel { Classes = { "fit-icon" }, Children = { ResourceIcon(iconKey) } },
				FitLabel(text),
			},
		};

	private static Flyout LayoutMenuFlyout(Control content)
	{
		// BottomEdgeAlignedRight opens the menu below the button, with the right edges of the menu
		// and the button aligned.
		var flyout = new Flyout { Placement = PlacementMode.BottomEdgeAlignedRight, Content = content };
		// This class goes on the presenter that hosts the menu, apart from the layout-menu class
		// carried by the content panels passed in.
		flyout.FlyoutPresenterClasses.Add("layout-menu");
		return flyout;
	}

	private static TextBlock MenuHeading(string text)
		=> new TextBlock { Classes = { "menu-heading" }, Text = text };

	private static Separator MenuSeparator()
		=> new Separator { Classes = { "menu" } };

	private static CheckBox MenuCheckBox(string labelPath, string checkedPath, string tip)
	{
		var check = new CheckBox();
		// The label is bound rather than fixed text, so it follows the Page value it names.
		check.Bind(ContentControl.ContentProperty, new Binding(labelPath));
		// CheckBox IsChecked binds two-way by default in Avalonia, so ticking a box writes back to
		// the Page property.
		check.Bind(ToggleButton.IsCheckedProperty, new Binding(checkedPath));
		ToolTip.SetTip(check, tip);
		return check;
	}

	/// <summary>
	/// A menu button whose command is looked up by binding path, showing the icon first and the
	/// text 10 units to its right.
	/// </summary>
	private Button MenuRow(string commandPath, string tip, string iconKey, string text)
	{
		var row = new Button { Classes = { "menu-row" } };
		row.Bind(Button.CommandProperty, new Binding(commandPath));
		ToolTip.SetTip(row, tip);
		row.Content = new StackPanel
		{
			Classes = { "navitem" },
			Children =
			{
				ResourceIcon(iconKey),
				new TextBlock { Text = text, Margin = new Thickness(10, 0, 0, 0) },
			},
		};
		return row;
	}

	#endregion
}
