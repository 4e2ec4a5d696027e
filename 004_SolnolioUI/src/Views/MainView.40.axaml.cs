/*
 * Hosts the editor view: it wires the diagram control to the history panel, the rules panel and
 * the read-only preview, seeds a demo combat graph when the diagram is empty, and forwards file
 * menu clicks to the encounter control. The constructor only subscribes handlers. Most setup runs
 * when a MainViewModel becomes the DataContext: the diagram's state is serialized, rolled back
 * through undo and handed to the preview, and then the live toggles are attached. Failures from
 * setup and file actions go through RaiseExceptions.
 */
using System;
using System.Runtime.InteropServices;
using Solnolio.Core.Models;
using Solnolio.Graph;
using Solnolio.Graph.Model;
using Solnolio.Graph.Serialization;
using Solnolio.Graph.TimeTravel;
using Solnolio.UI.Nodes;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    public MainView()
    {
        try
        {
            InitializeComponent();

            MainDiagram.ShowDebugConnectionCurves = false; // default off, will be overridden by ViewModel

            // Hook up shape creation and styling for the editor
            MainDiagram.CreateShape += CreateShape;
            MainDiagram.ApplyShapeStyling += StyleShape;

            // Drive the unified history panel whenever the graph is mutated.
            MainDiagram.HistoryChanged += (_, state) => HistoryPanel.Update(state);

            // Undo / Redo clicked inside the panel
            HistoryPanel.UndoRequested += (_, _) => MainDiagram.Undo();
            HistoryPanel.RedoRequested += (_, _) => MainDiagram.Redo();
            // A jump is carried out as repeated single undos, and the TemporalKind half of the
            // target is not used here. With stepsToApply of 3 the diagram undoes three times,
            // while zero or a negative count leaves the graph unchanged.
            HistoryPanel.JumpRequested  += (_, entry) =>
            {
                (TemporalKind kind, int stepsToApply) = entry.Target;
                // Apply `stepsToApply` undo steps to jump to the target row.
                for (int i = 0; i < stepsToApply; i++)
                    MainDiagram.Undo();
            };

            DataContextChanged += (_, _) =>
            {
                // Any other DataContext, including null, skips all of the setup below.
                if (DataContext is not MainViewModel mainViewModel) return;
                RulesPanel.DataContext = mainViewModel.RuleSearch;

                // Roll back the history and load the resulting snapshot into the read-only preview.
                var fullSnapshot = MainDiagram.Nodes.Count > 0
                    ? GraphSerializer.Save(MainDiagram.Nodes)
                    : mainViewModel.GraphSemanticState;

                // The snapshot starts from the live nodes when there are any, and otherwise from
                // the view model's stored state. The loop then undoes once per history entry,
                // re-reading HistoryCount on every pass, and saves again after each undo, so the
                // preview receives the state after the last one. The filter object is disposed
                // when this handler returns.
                using var filter = new FilterDisposable(MainDiagram);
                for (int i = 0; i < MainDiagram.HistoryCount; i++)
                {
                    MainDiagram.Undo();
                    fullSnapshot = GraphSerializer.Save(MainDiagram.Nodes);
                }

                GraphPreviewView.LoadSnapshot(fullSnapshot);

                // Toggle between the live editor and the read-only preview.
                mainViewModel.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName == nameof(MainViewModel.PreviewMode))
                    {
                        // Only the preview's visibility follows PreviewMode; the editor itself is
                        // not hidden here.
                        bool preview = mainViewModel.PreviewMode;
                        GraphPreviewView.IsVisible = preview;
                    }
                };

                // Show combat demo nodes on first load (empty graph) so interactivity is visible.
                if (MainDiagram.Nodes.Count == 0)
                {
                    // All six nodes are added through the graph manager first, so each connection
                    // below names nodes already in the graph.
                    var mgr = MainDiagram.NodeGraphManager;
                    var dmgSource = new DamageSourceNode { X = 60,  Y = 100, Title = "Damage Source", SourceAmount = 50.0, SourceTagId = "physical" };
                    // The target resists the physical tag and is weak to fire. Strike, Crit Setup
                    // and Hit and Run carry the resisted tag, while Fireball carries the weak one.
                    var target    = new DamageTargetNode { X = 450, Y = 80,  Title = "Target A",
                                                           CurrentHp = 80.0, MaxHp = 100.0,
                                                           ResistedTags = new System.Collections.Generic.List<string> { "physical" },
                                                           WeakTags     = new System.Collections.Generic.List<string> { "fire" } };
                    var strikeAbility = new AbilityNode { X = 270, Y = 100, Title = "Strike",       BaseDamage = 50.0, TagId = "physical", Cost = 0 };
                    var fireballNode  = new AbilityNode { X = 270, Y = 300, Title = "Fireball",       BaseDamage = 50.0, TagId = "fire",     Cost = 25 };
                    var critBuildup   = new AbilityNode { X = 270, Y = 500, Title = "Crit Setup",     BaseDamage = 40.0, TagId = "physical", Cost = 0 };
                    var hitAndRun     = new AbilityNode { X = 500, Y = 500, Title = "Hit and Run",    BaseDamage = 40.0, TagId = "physical", Cost = 10 };

                    mgr.AddNode(dmgSource);
                    mgr.AddNode(target);
                    mgr.AddNode(strikeAbility);
                    mgr.AddNode(fireballNode);
                    mgr.AddNode(critBuildup);
                    mgr.AddNode(hitAndRun);

                    // Every connection gets this same single origin point as its second argument.
                    var p0 = new Avalonia.Point(0, 0);
                    // Linear: Source → Strike → Target
                    MainDiagram.AddConnection(new Connection { TargetNodeId = strikeAbility.Id, InputPort  = DivergingNode.DataInPortName,     StartNodeId = dmgSource.Id,      OutputPort = ConnectorNode.OutPortName }, [p0]);
                    MainDiagram.AddConnection(new Connection { TargetNodeId = target.Id,        InputPort  = target.IncomingDamage,              StartNodeId = strikeAbility.Id,  OutputPort = DivergingNode.OutPortName }, [p0]);
                    // Linear: Source → Fireball → Target
                    MainDiagram.AddConnection(new Connection { TargetNodeId = fireballNode.Id,  InputPort  = DivergingNode.DataInPortName,     StartNodeId = dmgSource.Id,      OutputPort = ConnectorNode.OutPortName }, [p0]);
                    MainDiagram.AddConnection(new Connection { TargetNodeId = target.Id,        InputPort  = target.IncomingDamage,              StartNodeId = fireballNode.Id,   OutputPort = DivergingNode.OutPortName }, [p0]);
                    // Chain: Source → CritBuildup → HitAndRun → Target
                    MainDiagram.AddConnection(new Connection { TargetNodeId = critBuildup.Id,   InputPort  = DivergingNode.DataInPortName,     StartNodeId = dmgSource.Id,      OutputPort = ConnectorNode.OutPortName }, [p0]);
                    MainDiagram.AddConnection(new Connection { TargetNodeId = hitAndRun.Id,     InputPort  = DivergingNode.DataInPortName,     StartNodeId = critBuildup.Id,    OutputPort = DivergingNode.OutPortName }, [p0]);
                    MainDiagram.AddConnection(new Connection { TargetNodeId = target.Id,        InputPort  = target.IncomingDamage,              StartNodeId = hitAndRun.Id,      OutputPort = DivergingNode.OutPortName }, [p0]);

                    // Reanalysis starts at the damage source only after all seven connections
                    // exist, and it is skipped when the diagram has no evaluator.
                    MainDiagram.Evaluator?.Reanalyse(dmgSource);
                }

                // Default: debug curves off
                MainDiagram.ShowDebugConnectionCurves = false;
                mainViewModel.PropertyChanged += (_, args) =>
                {
                    // The current DataContext is read again when the event fires, so the value
                    // copied to the diagram comes from whichever MainViewModel is bound at that
                    // moment.
                    if (args.PropertyName == nameof(MainViewModel.ShowDebugConnectionCurves)
                        && DataContext is MainViewModel vm)
                        MainDiagram.ShowDebugConnectionCurves = vm.ShowDebugConnectionCurves;
                };
            };
        }
        catch (Exception ex)
        {
            // Any exception thrown while wiring up, including one from InitializeComponent, goes
            // to RaiseExceptions. The DataContextChanged handler runs later and is outside this
            // try.
            RaiseExceptions(ex);
        }
    }

    /// <summary>
    /// The four file handlers are async void event handlers, so each one catches inside itself and
    /// passes the failure to RaiseExceptions rather than letting it escape the awaited call.
    /// </summary>
    public async void EncounterFileClosedAsync(object? sender, RoutedEventArgs e)
    {
        try
        {
            await Encounter.CloseEncounterFileAsync();
        }
        catch (Exception ex)
        {
            RaiseExceptions(ex);
        }
    }


    public async void EncounterFileOpenedAsync(object? sender, RoutedEventArgs e)
    {
        try
        {
            await Encounter.OpenEncounterFileAsync();
        }
        catch (Exception ex)
        {
            RaiseExceptions(ex);
        }
    }

    public async void EncounterFileSavedAsync(object? sender, RoutedEventArgs e)
    {
        try
        {
            await Encounter.SaveEncounterFileAsync();
        }
        catch (Exception ex)
        {
            RaiseExceptions(ex);
        }
    }

    public async void EncounterFilePublishedAsync(object? sender, RoutedEventArgs e)
    {
        try
        {
            await Encounter.PublishEncounterFileAsync();
        }
        catch (Exception ex)
        {
            RaiseExceptions(ex);
        }
    }

    /// <summary>
    /// Rethrows when the exception's type name is one of the three listed or contains the text
    /// Exception. An exception whose type name matches neither returns silently and is therefore
    /// swallowed by the caller's catch.
    /// </summary>
    private void RaiseExceptions(Exception ex)
    {
        var name = ex.GetType().Name;
        if (name is "ClipboardException" or "XamlParseException" or "COMException" || name.Contains("Exception"))
            throw ex;
    }

    #region Shape styling helpers

    /// <summary>
    /// A shape factory on the item's implementation wins when it returns a FilledShape. If it
    /// returns null or another type, the fallback path below is used.
    /// </summary>
    private FilledShape CreateShape(IEditable newDataObject)
    {
        // The node implementation owns geometry for non-connection items.
        // Ask the implementation's factory hook first so node view-models
        // can hand back a composite visual.
        if (newDataObject.Implementation is IEditableShapeFactory shapeFactory
            && shapeFactory.CreateVisual(newDataObject) is FilledShape custom)
            return custom;

        // The fallback is a closed unit square path from (0,0) to (1,1).
        return new ViewportFilledPath { Geometry = PathGeometry.Parse("M0,0 L1,0 L1,1 L0,1 Z") };
    }

    /// <summary>
    /// Runs for every shape through ApplyShapeStyling and gives the outer shape a transparent fill
    /// and no stroke, whatever the item.
    /// </summary>
    private void StyleShape(FilledShape shape, IEditable item)
    {
        shape.Fill            = Brushes.Transparent;
        shape.StrokeThickness = 0;
    }

    #endregion
}
