/*
 * Generic signature of a function that returns an int hash code for one value.
 */
namespace Devart.Shell.Common.Comparer;

public delegate int GetHashCode <T>(T obj);
