/*
 * A job's id, source path and destination, given by the submitter.
 */
namespace Fta.ServiceProtocol
{
    public class TransferJob
    {
        public string JobId { get; set; }
        public string Source { get; set; }
        public string Destination { get; set; }
    }
}
