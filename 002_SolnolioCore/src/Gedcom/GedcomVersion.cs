/*
 * No explicit values are given, so Gedcom7 is 0 and the default.
 */
namespace Solnolio.Core.Gedcom;

public enum GedcomVersion
{
    Gedcom7,
    Gedcom551,
}
