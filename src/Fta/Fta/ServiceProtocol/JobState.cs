/*
 * A job stays Running until it ends as Completed, Failed or Cancelled.
 */
namespace Fta.ServiceProtocol
{
    public enum JobState
    {
        Running,
        Completed,
        Failed,
        Cancelled
    }
}
