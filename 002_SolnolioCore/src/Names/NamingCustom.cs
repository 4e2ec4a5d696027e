/*
 * Enumerates naming customs, from inherited surnames to patronymic and Iberian forms.
 */
#nullable enable

namespace Solnolio.Core.Names;

public enum NamingCustom { Inherited, Patronymic, Spanish, Portuguese }
