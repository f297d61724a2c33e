/*
 * Enters a read lock on construction and exits it on Dispose; a default instance holds no lock, so
 * Dispose does nothing.
 */
using System.Threading;


namespace Devart.Shell
{
  public struct ReadLockToken : System.IDisposable
  {
    ReaderWriterLockSlim rwLock;
    
    public ReadLockToken(ReaderWriterLockSlim @lock)
    {
      this.rwLock = @lock;
      this.rwLock.EnterReadLock();
    }
    
    public void Dispose()
    {
      if (this.rwLock != null)
        this.rwLock.ExitReadLock();
    }
  }
}
