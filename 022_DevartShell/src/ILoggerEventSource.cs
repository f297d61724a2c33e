/*
 * Publishes logging events for success, messages, errors, warnings and progress, plus operation
 * start and finish, which share LoggerOperationEventHandler.
 */
using System;

namespace Devart.Shell
{
    public interface ILoggerEventSource
    {
        event LoggerSuccessEventHandler Success;

        event LoggerMessageEventHandler Message;

        event LoggerErrorEventHandler Error;

        event LoggerWarningEventHandler Warning;

        event LoggerProgressEventHandler Progress;

        event LoggerOperationEventHandler OperationStarted;

        event LoggerOperationEventHandler OperationFinished;
    }
}
