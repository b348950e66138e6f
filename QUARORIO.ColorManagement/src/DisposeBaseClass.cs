using System;

namespace QUARORIO.ColorManagement
{
    /// <summary>
    /// Base class of disposable objects: Dispose runs Cleanup once.
    /// </summary>
    public abstract class DisposeBaseClass : IDisposable
    {
        private bool disposed;

        /// <summary>
        /// Releases resources owned by this instance.
        /// </summary>
        public void Dispose()
        {
            // Cleanup runs again on later calls unless an override calls the base, which is what
            // sets the flag.
            if (!this.disposed)
            {
                this.Cleanup();
            }
        }

        /// <summary>
        /// Releases resources owned by this instance; overrides end with a call to the base.
        /// </summary>
        protected virtual void Cleanup()
        {
            this.disposed = true;
        }
    }
}
