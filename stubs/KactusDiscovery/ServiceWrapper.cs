// Replacement for the maker's channel helper KactusDiscovery.ServiceWrapper<T>, which can't be had
// here. It opens a WCF channel of contract T to net.tcp://{host}:{port}/{name of T}.
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name));
            KnownTypesMend.Apply(factory.Endpoint);
            Channel = factory.CreateChannel();
        }
    }
}
