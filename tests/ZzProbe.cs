using System.IO;
using Xunit;
namespace Tests
{
    public class ZzProbe
    {
        [Fact]
        public void Probe()
        {
            Servers.ServerHost.Start();
            while (!File.Exists("/tmp/x/stop"))
            {
                System.Threading.Thread.Sleep(200);
            }
        }
    }
}
