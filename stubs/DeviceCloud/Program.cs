// Stands in for the device cloud (REST service and relay) that Zenvatec.DataLogger.EzIpClient calls:
// starts the stand-in on this machine for tries.
using System;
using System.Threading;

namespace DeviceCloud
{
    static class Program
    {
        // DeviceCloud.exe PORT USER PASSWORD [MODEL-SERIAL:PASSWORD ...]
        // REST on PORT (http), relay on PORT+1 (https, self-signed for localhost); USER sees every device given.
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: DeviceCloud.exe PORT USER PASSWORD [MODEL-SERIAL:PASSWORD ...]");
                return 1;
            }
            int port = int.Parse(args[0]);
            DeviceCloudServer cloud = new DeviceCloudServer(port, port + 1, DeviceCloudServer.SelfSignedCertificate("localhost"));
            cloud.AddAccount(args[1], args[2]);
            for (int index = 3; index < args.Length; index++)
            {
                string[] login = args[index].Split(':');
                string[] name = login[0].Split(new[] { '-' }, 2);
                cloud.AddAccount(login[0], login[1]);
                cloud.AddDevice(name[0], name[1], args[1]);
            }
            Console.WriteLine("BaseURI  {0}\nRelayURI {1}\nStop with Ctrl+C.", cloud.BaseUri, cloud.RelayUri);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
