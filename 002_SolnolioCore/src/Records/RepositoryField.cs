/*
 * Names the fields of a repository record, from its name to its contact details.
 */
using Solnolio.Core.Maps;

namespace Solnolio.Core.Records;

public enum RepositoryField { Name, Type, Address, Phone, Email, Description }
