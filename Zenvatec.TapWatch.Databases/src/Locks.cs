/*
 * Wraps ReaderWriterLockSlim so that constructing a ReadLock or WriteLock enters the lock and
 * disposing it exits, normally in a using block on one lock instance that all callers share. Entry
 * and exit must happen on the same thread.
 */
using System;
using System.Threading;

namespace Zenvatec.TapWatch.Databases
{
    /// <summary>Reader/writer locks held for the length of a using block.</summary>
    public static class Locks
    {
        /// <summary>
        /// Each call makes a new lock, so callers must share one instance for their locks to
        /// exclude each other.
        /// </summary>
        public static ReaderWriterLockSlim GetLockInstance(LockRecursionPolicy recursionPolicy)
        {
            return new ReaderWriterLockSlim(recursionPolicy);
        }
    }

    public sealed class ReadLock : IDisposable
    {
        private readonly ReaderWriterLockSlim rwLock;
        public ReadLock(ReaderWriterLockSlim rwLock) { this.rwLock = rwLock; rwLock.EnterReadLock(); }
        /// <summary>
        /// Disposing twice exits twice; ReaderWriterLockSlim throws SynchronizationLockException
        /// when this thread no longer holds the lock.
        /// </summary>
        public void Dispose() { rwLock.ExitReadLock(); }
    }

    public sealed class WriteLock : IDisposable
    {
        private readonly ReaderWriterLockSlim rwLock;
        public WriteLock(ReaderWriterLockSlim rwLock) { this.rwLock = rwLock; rwLock.EnterWriteLock(); }
        public void Dispose() { rwLock.ExitWriteLock(); }
    }
}
