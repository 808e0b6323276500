using System;
using System.IO;
using System.Threading;
using LorvoNia.Helpers;
using Xunit;

namespace LorvoNia.Tests
{
    /// <summary>
    /// The app's own code in this process: the phone's platform set up, the App made, the settings in
    /// a folder of their own and pointed at a server of their own. The tests that use it run one at a time.
    /// </summary>
    public class InProcessFixture : IDisposable
    {
        public ServerFixture Server { get; } = new ServerFixture();
        public StringWriter Output { get; } = new StringWriter();

        public InProcessFixture()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Build.NewFolder());
            var thread = new Thread(() =>
            {
                Phone.PhonePlatform.Init(TextWriter.Synchronized(Output));
                new App();
            });
            thread.Start();
            thread.Join();
            Settings.PortalUrl = Server.Url;
            Settings.ApiUrl = Server.Url;
        }

        public void Dispose() => Server.Dispose();
    }

    [CollectionDefinition("in process")]
    public class InProcessCollection : ICollectionFixture<InProcessFixture>
    {
    }
}
