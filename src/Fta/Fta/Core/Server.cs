using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;

namespace Fta.Core
{
    public class Server<T> : IEndpointBehavior, IDispatchMessageInspector where T : class
    {
        private readonly ServiceHost _host;
        private readonly CultureInfo _culture;

        public event EventHandler<Message> JobReceived;

        private Server(T service, CultureInfo culture)
        {
            Service = service;
            _culture = culture;
            // Hosting an instance requires a singleton service, as the services here declare.
            _host = new ServiceHost(service, new Uri(string.Format("http://{0}:{1}/{2}/", Dns.GetHostName(), FreePort(), typeof(T).Name)));
            // First throws if T implements no interface marked with ServiceContract.
            var contract = typeof(T).GetInterfaces().First(i => i.IsDefined(typeof(ServiceContractAttribute), false));
            _host.AddServiceEndpoint(contract, new BasicHttpBinding(), "").Behaviors.Add(this);
        }

        public static Server<T> CreateServer(T service, CultureInfo culture)
        {
            return new Server<T>(service, culture);
        }

        public T Service { get; }

        public ReadOnlyCollection<Uri> BaseAddresses
        {
            get { return _host.BaseAddresses; }
        }

        public void Start()
        {
            _host.Open();
        }

        public void Stop()
        {
            _host.Close();
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            Thread.CurrentThread.CurrentCulture = _culture;
            var handler = JobReceived;
            if (handler != null)
            {
                // A message can be read only once, so it is buffered and the dispatcher and the
                // handler each get their own copy; int.MaxValue puts no limit on the buffer size.
                var buffer = request.CreateBufferedCopy(int.MaxValue);
                request = buffer.CreateMessage();
                handler(this, buffer.CreateMessage());
            }
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick an unused port, which is read back and then released for
            // the host.
            var listener = new TcpListener(IPAddress.Any, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
