/*
 * Signature for a callback that refreshes one node, with a flag to force it.
 */
namespace Devart.Shell.Common.AsyncOperation;

public delegate void RefreshDelegate(INode node, bool force);
