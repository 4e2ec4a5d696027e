/*
 * Records which partner is shown from a list and counts partners left hidden.
 */
using System;
using System.Collections.Generic;

namespace Solnolio.Graph.Layout
{
    public sealed record TreePartnerChoice(IReadOnlyList<Guid> Partners, Guid? Shown, Guid? OptionShown)
    {
        public Guid? AlwaysShown { get; init; }
        public bool IsDefault => Shown == OptionShown;
        /// <summary>
        /// Four partners with Shown unlike a set AlwaysShown give 4 - 2 = 2; null Shown gives 0.
        /// </summary>
        public int HiddenCount => Shown == null
            ? 0
            : Partners.Count - (AlwaysShown != null && Shown != AlwaysShown ? 2 : 1);
    }
}
