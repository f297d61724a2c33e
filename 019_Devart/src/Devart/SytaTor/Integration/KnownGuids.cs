/*
 * Holds two fixed, read-only GUID values that other code can reference through static fields.
 */
using System;

namespace Devart.SytaTor.Integration
{
	internal class KnownGuids
	{
		public static readonly Guid PrimaryGuid = new Guid("{52692960-56BC-4989-B5D3-94C47A513E8D}");

		public static readonly Guid SecondaryGuid = new Guid("{316F4DE6-3CA4-4f0d-B003-962D28F65238}");
	}
}
