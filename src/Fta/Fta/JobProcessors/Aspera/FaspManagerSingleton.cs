/*
 * Holds one FaspManager shared by all processors, created on first access under a lock; Destroy
 * disposes it and clears the field, so the next access builds a new one.
 */
using Aspera;

namespace Fta.JobProcessors.Aspera
{
    public static class FaspManagerSingleton
    {
        private static readonly object Lock = new object();
        private static FaspManager _instance;

        public static FaspManager Instance
        {
            get
            {
                lock (Lock)
                {
                    return _instance ?? (_instance = new FaspManager());
                }
            }
        }

        public static void Destroy()
        {
            lock (Lock)
            {
                _instance?.Dispose();
                _instance = null;
            }
        }
    }
}
