/*
 * Hands out a new AsperaJobProcessor on every call.
 */
using Fta.JobProcessors.Aspera;

namespace Fta.JobProcessors
{
    public class JobProcessorFactory : IJobProcessorFactory
    {
        public IJobProcessor CreateProcessor()
        {
            return new AsperaJobProcessor();
        }
    }
}
