using System;
using System.Collections.Generic;

namespace Devart.SytaTor
{
  /// <summary>
  /// A kind of database object, or a set of kinds (parts 008, 009, 015, 016): the known kinds are bits that combine
  /// with |, Contains tells whether a set holds a kind, FromString gives the kind of a type name ("View" ...), and a
  /// name that is no known kind becomes a kind of its own, equal to others of that name.
  /// </summary>
  public sealed class DbObjectType : IEquatable<DbObjectType>, IComparable<DbObjectType>, IComparable
  {
    private static readonly Dictionary<string, DbObjectType> known = new Dictionary<string, DbObjectType>(StringComparer.OrdinalIgnoreCase);

    public static readonly DbObjectType Server = Define("Server", 1L << 0);
    public static readonly DbObjectType Database = Define("Database", 1L << 1);
    public static readonly DbObjectType Schema = Define("Schema", 1L << 2);
    public static readonly DbObjectType Table = Define("Table", 1L << 3);
    public static readonly DbObjectType View = Define("View", 1L << 4);
    public static readonly DbObjectType Procedure = Define("Procedure", 1L << 5);
    public static readonly DbObjectType ScalarFunction = Define("ScalarFunction", 1L << 6);
    public static readonly DbObjectType TableValuedFunction = Define("TableValuedFunction", 1L << 7);
    public static readonly DbObjectType Function = Define("Function", ScalarFunction.mask | TableValuedFunction.mask | 1L << 8);
    public static readonly DbObjectType Trigger = Define("Trigger", 1L << 9);
    public static readonly DbObjectType Synonym = Define("Synonym", 1L << 10);
    public static readonly DbObjectType Index = Define("Index", 1L << 11);

    /// <summary>The kinds that live inside a database (all but the server and the database itself).</summary>
    public static readonly DbObjectType DatabaseLevelObjects = Schema | Table | View | Procedure | Function | Trigger | Synonym | Index;

    private readonly string name;
    private readonly long mask;

    private DbObjectType(string name, long mask)
    {
      this.name = name;
      this.mask = mask;
    }

    private static DbObjectType Define(string name, long mask)
    {
      var type = new DbObjectType(name, mask);
      known[name] = type;
      return type;
    }

    public static DbObjectType FromString(string name)
    {
      if (string.IsNullOrEmpty(name))
        return null;
      DbObjectType type;
      return known.TryGetValue(name, out type) ? type : new DbObjectType(name, 0);
    }

    /// <summary>True when every kind of <paramref name="type"/> is in this one (a named kind only contains itself).</summary>
    public bool Contains(DbObjectType type)
    {
      if (type is null)
        return false;
      if (type.mask == 0 || mask == 0)
        return Equals(type);
      return (mask & type.mask) == type.mask;
    }

    public static DbObjectType operator |(DbObjectType left, DbObjectType right)
    {
      if (left is null || left.mask == 0 && left.Equals(right))
        return right;
      if (right is null)
        return left;
      return new DbObjectType(left.name + ", " + right.name, left.mask | right.mask);
    }

    public static bool operator ==(DbObjectType left, DbObjectType right)
    {
      return left is null ? right is null : left.Equals(right);
    }

    public static bool operator !=(DbObjectType left, DbObjectType right)
    {
      return !(left == right);
    }

    public bool Equals(DbObjectType other)
    {
      if (other is null)
        return false;
      return mask != 0 || other.mask != 0 ? mask == other.mask : string.Equals(name, other.name, StringComparison.OrdinalIgnoreCase);
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as DbObjectType);
    }

    public override int GetHashCode()
    {
      return mask != 0 ? mask.GetHashCode() : StringComparer.OrdinalIgnoreCase.GetHashCode(name);
    }

    public int CompareTo(DbObjectType other)
    {
      if (other is null)
        return 1;
      int result = mask.CompareTo(other.mask);
      return result != 0 || mask != 0 ? result : string.Compare(name, other.name, StringComparison.OrdinalIgnoreCase);
    }

    int IComparable.CompareTo(object obj)
    {
      return CompareTo(obj as DbObjectType);
    }

    public override string ToString()
    {
      return name;
    }
  }
}
