/*
 * Runs each transfer job on its own task with a processor from the factory. Each job reports
 * Running, then progress, then a final Completed, Cancelled or Failed state through the
 * notification sender. Every task is kept in a dictionary keyed by its cancellation source until
 * it ends, so CancelAllJobs can cancel them all and wait for them.
 */
using Fta.JobProcessors;
using Fta.ServiceProtocol;
using ProjectBase.Logging;
using ProjectBase.Tools.Logging.Wrapper;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Fta.Core
{
    public class JobHandler : IJobHandler
    {
        private static readonly ILogger Logger = LoggerHelper.LoggerFactory.GetLogger(typeof(JobHandler));

        private readonly INotificationSender _notificationSender;
        private readonly IJobProcessorFactory _processorFactory;
        private readonly ConcurrentDictionary<CancellationTokenSource, Task> _runningJobs = new ConcurrentDictionary<CancellationTokenSource, Task>();

        public JobHandler(INotificationSender notificationSender, IJobProcessorFactory processorFactory)
        {
            _notificationSender = notificationSender;
            _processorFactory = processorFactory;
        }

        public void StartJob(TransferJob job)
        {
            var cancellation = new CancellationTokenSource();
            // The task is created unstarted and registered before Start, so its finally block
            // cannot remove the entry before it is added and leave a stale one behind.
            var task = new Task(() => Run(job, cancellation));
            _runningJobs[cancellation] = task;
            task.Start();
        }

        public void CancelAllJobs()
        {
            foreach (var cancellation in _runningJobs.Keys)
            {
                cancellation.Cancel();
            }
            // Waits on a snapshot of the tasks still registered, so it returns only after each of
            // them has ended.
            Task.WaitAll(_runningJobs.Values.ToArray());
        }

        private void Run(TransferJob job, CancellationTokenSource cancellation)
        {
            // Holds the last reported percent so that the final notification carries it; a job
            // cancelled after reporting 40 ends as Cancelled with progress 40.
            var progress = 0;
            try
            {
                Notify(job, JobState.Running, progress, null);
                _processorFactory.CreateProcessor().Process(job, percent => Notify(job, JobState.Running, progress = percent, null), cancellation.Token);
                Notify(job, JobState.Completed, progress, null);
            }
            catch (OperationCanceledException)
            {
                Notify(job, JobState.Cancelled, progress, null);
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("Job {0} failed: {1}", job.JobId, e.Message);
                Notify(job, JobState.Failed, progress, e.Message);
            }
            finally
            {
                _runningJobs.TryRemove(cancellation, out _);
            }
        }

        private void Notify(TransferJob job, JobState state, int progress, string error)
        {
            _notificationSender.Send(new JobNotification { JobId = job.JobId, State = state, Progress = progress, Error = error });
        }
    }
}
