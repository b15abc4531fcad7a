// Stand-in for Topshelf's HostControl (Topshelf is not served here): the host handed to a ServiceControl.
namespace Topshelf
{
    public interface HostControl
    {
    }
}
