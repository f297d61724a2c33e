/*
 * Which thread a handler runs on: the publisher's, the UI thread or a background one.
 */
namespace Devart.Shell;

public enum ThreadOption
{
    PublisherThread,
    UIThread,
    BackgroundThread
}
