/*
 * Declares enums for where a surname comes from (a parent, the parents or a sibling), regional
 * patronymic and gendered surname styles, and whether a patronymic marks a son, a daughter or
 * neither.
 */
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Solnolio.Core.Records;

namespace Solnolio.Core.Names;

public enum SurnameSource
{ Patronymic, Matronymic, Father, Mother, Parents, Sibling }

public enum PatronymicStyle
{ None, Danish, Swedish, Icelandic, Dutch }

public enum GenderedStyle { None, EastSlavic, Polish, Czech, Lithuanian, Latvian, Greek }

public enum PatronymicForm { Son, Daughter, Neutral }
