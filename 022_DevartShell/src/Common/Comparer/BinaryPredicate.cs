/*
 * Generic signature for a test on two values of one type that returns true or false.
 */
using System.Collections.Generic;

namespace Devart.Shell.Common.Comparer;

public delegate bool BinaryPredicate<T>(T op1, T op2);
