/*
 * Two fixed GUID values, named for telemetry, exposed as shared static read-only fields.
 */
using System;

namespace Devart.SytaTor.Integration.SSMS2018 {

    internal class TelemetryGuids {

        public static readonly Guid VSTelemetryGuid = new Guid("{52692960-56BC-4989-B5D3-94C47A513E8D}");

        public static readonly Guid VSTelemetryPIIGuid = new Guid("{316F4DE6-3CA4-4f0d-B003-962D28F65238}");
    }
}
