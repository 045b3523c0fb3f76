using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using StandIns;

namespace TelteBex.Tests
{
    /// <summary>
    /// The stand-ins of stubs/StandIns, started once for the test run on 127.0.0.1:80.
    /// </summary>
    public static class StandInServer
    {
        public const string IntegrationKey = "test-integration-key";

        /// <summary>
        /// The org file of the third-party stand-ins; a test writes it before it syncs.
        /// </summary>
        public static readonly string OrgFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "teltebex-standin-org.json");

        private static readonly object Mutex = new object();
        private static Task _started;

        public static Task StartAsync()
        {
            lock (Mutex)
            {
                return _started ??= StandInHost.Create(new[] { "--integration-key", IntegrationKey, "--org", OrgFile }).StartAsync();
            }
        }
    }
}
