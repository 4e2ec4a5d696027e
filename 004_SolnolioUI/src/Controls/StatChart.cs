using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;

namespace Solnolio.UI.Controls;

/// <summary>
/// A statistics chart drawn from <see cref="ChartData"/>: columns or lines per category over a value
/// axis with round steps (<see cref="ChartScale"/>), the series in the chart colours, with a legend
/// when there is more than one. Hovering a category tells its values.
/// </summary>
public sealed class StatChart : Control
{
    public static readonly StyledProperty<ChartData?> DataProperty =
        AvaloniaProperty.Register<StatChart, ChartData?>(nameof(Data));

    private const double ChartHeight = 180;
    private const double FontSize = 11;

    static StatChart() => AffectsRender<StatChart>(DataProperty);

    public ChartData? Data
    {
        get => GetValue(DataProperty);
        set => SetValue(DataProperty, value);
    }

    protected override Size MeasureOverride(Size availableSize)
        => new(double.IsFinite(availableSize.Width) ? availableSize.Width : 320, ChartHeight);

    private IBrush Brush(string key, IBrush fallback)
        => this.TryFindResource(key, ActualThemeVariant, out var found) && found is IBrush brush ? brush : fallback;

    private IBrush SeriesBrush(int index) => index % 2 == 0
        ? Brush("Solnolio.Brush.ChartSeries1", Brushes.SteelBlue)
        : Brush("Solnolio.Brush.ChartSeries2", Brushes.Orange);

    private FormattedText Label(string text, IBrush brush) => new(text, CultureInfo.CurrentCulture,
        FlowDirection.LeftToRight, Typeface.Default, FontSize, brush);

    /// <summary>Where the plot lies, and the axis: its top value and step.</summary>
    private (Rect Plot, double Top, double Step)? Layout(ChartData data)
    {
        var max = data.Series.SelectMany(s => s.Values).Where(v => v.HasValue).Select(v => v!.Value).DefaultIfEmpty(0).Max();
        var step = ChartScale.Step(max, 4, data.Whole);
        var top = ChartScale.Top(max, step);
        var muted = Brushes.Gray;
        var left = Label(data.Format(top), muted).Width + 8;
        var legend = data.Series.Count > 1 ? FontSize + 10 : 0;
        var plot = new Rect(left, 6 + legend, Math.Max(1, Bounds.Width - left - 4), Math.Max(1, Bounds.Height - 26 - legend));
        return data.Categories.Count == 0 ? null : (plot, top, step);
    }

    public override void Render(DrawingContext context)
    {
        if (Data is not { IsEmpty: false } data || Layout(data) is not var (plot, top, step)) return;
        var muted = Brush("Solnolio.Brush.TextMuted", Brushes.Gray);
        var grid = new Pen(Brush("Solnolio.Brush.Border", Brushes.LightGray), 1);
        double Y(double value) => plot.Bottom - value / top * plot.Height;

        // The value axis: a line and a label at each step.
        for (var value = 0d; value <= top + step / 2; value += step)
        {
            var y = Math.Round(Y(value)) + 0.5;
            context.DrawLine(grid, new Point(plot.Left, y), new Point(plot.Right, y));
            var label = Label(data.Format(value), muted);
            context.DrawText(label, new Point(plot.Left - label.Width - 6, y - label.Height / 2));
        }

        var count = data.Categories.Count;
        var slot = plot.Width / count;
        for (var s = 0; s < data.Series.Count; s++)
        {
            var values = data.Series[s].Values;
            var brush = SeriesBrush(s);
            if (data.Kind == ChartKind.Columns)
            {
                var width = slot * 0.7 / data.Series.Count;
                for (var i = 0; i < count && i < values.Count; i++)
                    if (values[i] is { } value && value > 0)
                        context.FillRectangle(brush, new Rect(plot.Left + i * slot + slot * 0.15 + s * width, Y(value), Math.Max(1, width - 1), plot.Bottom - Y(value)));
                continue;
            }
            // A missing value breaks the line rather than joining its neighbours.
            var pen = new Pen(brush, 2, lineJoin: PenLineJoin.Round);
            Point? last = null;
            for (var i = 0; i < count && i < values.Count; i++)
            {
                if (values[i] is not { } value) { last = null; continue; }
                var point = new Point(plot.Left + (i + 0.5) * slot, Y(value));
                if (last is { } from) context.DrawLine(pen, from, point);
                context.DrawEllipse(brush, null, point, 2.5, 2.5);
                last = point;
            }
        }

        // The categories under the plot, as many as have room.
        var labels = data.Categories.Select(c => Label(c, muted)).ToList();
        var every = Math.Max(1, (int)Math.Ceiling((labels.Max(l => l.Width) + 8) / slot));
        for (var i = 0; i < count; i += every)
            context.DrawText(labels[i], new Point(plot.Left + (i + 0.5) * slot - labels[i].Width / 2, plot.Bottom + 4));

        if (data.Series.Count > 1)
        {
            var x = plot.Right;
            for (var s = data.Series.Count - 1; s >= 0; s--)
            {
                var name = Label(data.Series[s].Name, muted);
                x -= name.Width;
                context.DrawText(name, new Point(x, 2));
                x -= FontSize + 4;
                context.FillRectangle(SeriesBrush(s), new Rect(x, 2 + (name.Height - FontSize) / 2, FontSize, FontSize));
                x -= 12;
            }
        }
    }

    protected override void OnPointerMoved(PointerEventArgs e)
    {
        base.OnPointerMoved(e);
        if (Data is not { IsEmpty: false } data || Layout(data) is not var (plot, _, _)) return;
        var point = e.GetPosition(this);
        var i = (int)Math.Floor((point.X - plot.Left) / (plot.Width / data.Categories.Count));
        ToolTip.SetTip(this, !plot.Contains(point) || i < 0 || i >= data.Categories.Count ? null
            : data.Categories[i] + "\n" + string.Join("\n", data.Series.Select(s =>
                (data.Series.Count > 1 ? s.Name + ": " : "") + (i < s.Values.Count && s.Values[i] is { } v ? data.Format(v) : "–"))));
    }
}
