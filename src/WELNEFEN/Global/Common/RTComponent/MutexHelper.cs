/*
 * Wraps a named system Mutex so that processes using the same name can take turns on a shared
 * resource. CreateMutex must run before Wait or ReleaseMutex, otherwise they do nothing and Wait
 * returns false.
 */
using System;
using System.Threading;

namespace WELNEFEN.Global.Common.RTComponent
{
    public sealed class MutexHelper
    {
        private Mutex mutexLock;
        private string _name = "";
        public MutexHelper(string name)
        {
            this._name = name;
        }

        public void CreateMutex()
        {
            if (mutexLock == null)
            {
                bool createdmutexLock;
                // Opens the mutex without taking ownership, and whether it was newly created is
                // ignored.
                mutexLock = new Mutex(false, this._name, out createdmutexLock);
            }
        }

        public bool Wait()
        {
            bool mutexAcquired = false;

            try
            {
                if (mutexLock != null)
                {
                    mutexAcquired = mutexLock.WaitOne();
                }
            }
            catch (AbandonedMutexException)
            {
                mutexAcquired = true;
            }
            catch (Exception)
            {
            }

            return mutexAcquired;
        }

        /// <summary>
        /// Returns false on timeout, and Timeout.Infinite (-1) waits forever.
        /// </summary>
        public bool Wait(int milliseconds)
        {
            bool mutexAcquired = false;

            try
            {
                if (mutexLock != null)
                {
                    mutexAcquired = mutexLock.WaitOne(milliseconds);
                }
            }
            catch (AbandonedMutexException)
            {
                mutexAcquired = true;
            }
            catch (Exception)
            {
            }

            return mutexAcquired;
        }

        public void ReleaseMutex()
        {
            // Errors are swallowed, such as releasing a mutex this thread does not own.
            try
            {
                if (mutexLock != null)
                {
                    mutexLock.ReleaseMutex();
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            if (mutexLock != null)
            {
                mutexLock.Dispose();
                // Clearing the field lets CreateMutex open the mutex again later.
                mutexLock = null;
            }
        }
    }
}
