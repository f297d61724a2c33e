/*
 * Handler signature that receives a service object together with its Guid id.
 */
using System;

namespace Devart.Shell;

public delegate void ServiceCreatedEventHandler(Guid serviceId, object service);
