// Stand-in for Topshelf's ServiceControl (Topshelf is not served here): the service's Start and Stop.
namespace Topshelf
{
    public interface ServiceControl
    {
        bool Start(HostControl hostControl);

        bool Stop(HostControl hostControl);
    }
}
