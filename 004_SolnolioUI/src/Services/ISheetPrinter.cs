/*
 * Renders a PrintDocument for a given paper size, returning a string.
 */
using Solnolio.Core.Printing;

namespace Solnolio.UI.Services;

public interface ISheetPrinter
{
    string Write(PrintDocument document, PaperSize paper);
}
