using System;
using Devart.SytaTor.Integration.Interfaces;

namespace Devart.SytaTor.Integration
{
  /// <summary>The host's command as its command target receives it: the command set and the id.</summary>
  internal sealed class IdentifiedCommand : IVsCommand
  {
    public IdentifiedCommand(Guid group, uint id)
    {
      Group = group;
      Id = id;
    }

    public Guid Group { get; }

    public uint Id { get; }
  }
}
