/*
 * Builds one person row for the statistics view in code, with every part bound by path to the
 * row's data context. A name link fills the top-left cell, and the value, with its tooltip, sits
 * at the top right. Life text and a partner link prefixed by "& " share the second row, each shown
 * by its own flag.
 */
using System;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;

namespace Solnolio.UI.Views;

public partial class StatisticsView : UserControl
{
	private static Control BuildPersonRow()
	{
		var grid = new Grid
		{
			ColumnDefinitions = new ColumnDefinitions("*,Auto"),
			RowDefinitions = new RowDefinitions("Auto,Auto"),
			ColumnSpacing = 12,
		};
		grid.Classes.Add("stats-person");

		// With no row or column set, the link lands in row 0, column 0.
		grid.Children.Add(CreatePersonLink("PersonId", "Name"));

		var life = new TextBlock();
		grid.Children.Add(life);
		Grid.SetRow(life, 1);
		life.Classes.Add("people-life");
		life.Bind(TextBlock.TextProperty, new Binding("Life"));
		life.Bind(Visual.IsVisibleProperty, new Binding("HasLife"));

		var partner = new DockPanel();
		grid.Children.Add(partner);
		// This shares row 1, column 0 with the life text, so both overlap if both flags are true.
		Grid.SetRow(partner, 1);
		partner.Bind(Visual.IsVisibleProperty, new Binding("HasSecond"));

		var ampersand = new TextBlock();
		partner.Children.Add(ampersand);
		ampersand.Classes.Add("people-life");
		ampersand.Text = "& ";
		DockPanel.SetDock(ampersand, Dock.Left);

		partner.Children.Add(CreatePersonLink("SecondId", "SecondName"));

		var value = new TextBlock();
		grid.Children.Add(value);
		Grid.SetColumn(value, 1);
		value.Classes.Add("stats-value");
		value.Bind(TextBlock.TextProperty, new Binding("Value"));
		value.Bind(ToolTip.TipProperty, new Binding("ValueTip"));

		return grid;
	}

	private static Button CreatePersonLink(string idPath, string namePath)
	{
		var button = new Button();
		button.Classes.Add("link");
		// The path starts at the ancestor UserControl, so the command comes from the view's data
		// context rather than the row's.
		button.Bind(Button.CommandProperty, new Binding("DataContext.OpenPersonCommand")
		{
			RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) },
		});
		button.Bind(Button.CommandParameterProperty, new Binding(idPath));
		// The same id path feeds both the command parameter and this attached property.
		button.Bind(OpenInNewTab.PersonProperty, new Binding(idPath));
		AutomationProperties.SetName(button, Texts.Statistics.OpenPerson);

		var name = new NameBlock();
		button.Content = name;
		name.Bind(NameBlock.PersonNameProperty, new Binding(namePath));
		name.Text = Texts.Common.UnknownLower;

		return button;
	}
}
