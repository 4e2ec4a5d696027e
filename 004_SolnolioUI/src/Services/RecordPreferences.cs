using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.Services
{
    /// <summary>An option of <paramref name="Years"/> years, shown as <paramref name="Label"/>.</summary>
    public sealed record LivingYearsOption(int Years, string Label)
    {
        /// <summary>
        /// ToString returns the label, so a list that shows an item as text shows its label.
        /// </summary>
        public override string ToString() => Label;
    }

    /// <summary>An option of whether living, shown as <paramref name="Label"/>.</summary>
    public sealed record UndecidedOption(bool Living, string Label)
    {
        /// <summary>
        /// Shows the label when the option is displayed as text.
        /// </summary>
        public override string ToString() => Label;
    }

    /// <summary>
    /// An option of a LivingNameForm value, shown as its label.
    /// </summary>
    public sealed record LivingNamesOption(LivingNameForm Form, string Label)
    {
        public override string ToString() => Label;
    }
}
