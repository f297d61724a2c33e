/*
 * Signature for building a node's child list, whose ref errorAction lets the callee read and
 * change how hierarchy errors are handled.
 */
using System.Collections;

namespace Devart.Shell.Common.AsyncOperation;

public delegate IList CreateChildrenDelegate(INode parentNode, bool recursive, bool rootBranch, ref HierarchyErrorAction errorAction);
