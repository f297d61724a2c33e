/*
 * Holds two fixed GUID values as static read-only fields; the instance constructor does nothing.
 */
using System;

namespace Devart.SytaTor.Integration.Internal
{
	internal class KnownGuids
	{
		public KnownGuids()
		{
		}

		public static readonly Guid FirstGuid = new Guid("{52692960-56BC-4989-B5D3-94C47A513E8D}");

		public static readonly Guid SecondGuid = new Guid("{316F4DE6-3CA4-4f0d-B003-962D28F65238}");
	}
}
