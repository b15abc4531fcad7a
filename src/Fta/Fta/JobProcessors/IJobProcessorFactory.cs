/*
 * Creates the processor used for a job.
 */
namespace Fta.JobProcessors
{
    public interface IJobProcessorFactory
    {
        IJobProcessor CreateProcessor();
    }
}
