/*
 * Checks that a ServiceConnector, given a ServiceBinder, exposes the same service object, sets
 * isBound and runs its OnBound callback.
 */
using Android.Content;
using RensaRel.Android.Services;
using Xunit;

namespace Tests
{
    public class ServiceBinderTests
    {
        class LogService
        {
        }

        [Fact]
        public void ConnectorReceivesTheBoundServiceAndRunsOnBoundOnce()
        {
            int bound = 0;
            var service = new LogService();
            var connector = new ServiceConnector<ServiceBinder<LogService>>(() => bound++);
            var name = new ComponentName("org.example.log", "LogService");

            connector.OnServiceConnected(name, new ServiceBinder<LogService>(service));
            Assert.Same(service, connector.RemoteService.Service);
            Assert.True(connector.isBound);
            // The counter reaching exactly 1 shows OnBound ran once, on connect.
            Assert.Equal(1, bound);

            connector.OnServiceDisconnected(name);
            // Disconnecting clears isBound.
            Assert.False(connector.isBound);
        }
    }
}
