/*
 * Requires implementers to expose a read-only LiteDB ObjectId identifier.
 */
using LiteDB;

namespace Devart.Shell.DocumentHistory
{
    internal interface IIdentifiable
    {
        ObjectId Id { get; }
    }
}
