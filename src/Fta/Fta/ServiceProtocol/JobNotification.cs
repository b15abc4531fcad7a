/*
 * State, percent progress and error message of one job, as sent to Xsquare.
 */
namespace Fta.ServiceProtocol
{
    public class JobNotification
    {
        public string JobId { get; set; }
        public JobState State { get; set; }
        public int Progress { get; set; }
        public string Error { get; set; }
    }
}
