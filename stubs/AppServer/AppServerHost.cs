// Stand-in for the application server behind IKNmHfareWCF, which can't be had here: a plain host whose
// answers come from what each call receives. Start it as `mono AppServer.exe PORT`; the tests open it
// in-process.
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using KactusDiscovery;
using KNmHfareBD.ServiceReference;

namespace AppServer
{
    /// <summary>Listens at net.tcp://localhost:PORT/IKNmHfareWCF from construction until Close.</summary>
    public class AppServerHost : ServiceHost
    {
        /// <summary>Where the service writes its line for each call.</summary>
        public TextWriter Log { get; private set; }

        public AppServerHost(int port, TextWriter log) : base(typeof(AppService))
        {
            Log = log;
            KnownTypesMend.Apply(AddServiceEndpoint(typeof(IKNmHfareWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/IKNmHfareWCF"));
            Open();
        }

        static void Main(string[] args)
        {
            using (new AppServerHost(int.Parse(args[0]), Console.Out))
            {
                Console.WriteLine("Listening on port " + args[0]);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
