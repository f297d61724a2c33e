/*
 * Enters a write lock on construction and exits it on Dispose; a default instance holds no lock,
 * so Dispose does nothing.
 */
using System.Threading;


namespace Devart.Shell
{
  public struct WriteLockToken : System.IDisposable
  {
    ReaderWriterLockSlim rwLock;

    public WriteLockToken(ReaderWriterLockSlim @lock)
    {
      this.rwLock = @lock;
      this.rwLock.EnterWriteLock();
    }

    public void Dispose()
    {
      if (this.rwLock != null)
        this.rwLock.ExitWriteLock();
    }
  }
}
