using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// AdPack against the ad service stand-in on 127.0.0.1, which this test's App.config names.
    /// </summary>
    public class AdPackTests : IDisposable
    {
        private readonly string packFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly byte[] packBytes = Guid.NewGuid().ToByteArray();
        private readonly ServiceHost host;

        public AdPackTests()
        {
            Directory.CreateDirectory(packFolder);
            File.WriteAllBytes(Path.Combine(packFolder, "WpfFlowCalc.pak"), packBytes);
            host = AdServer.AdServer.Open(packFolder, "http://127.0.0.1:8101/WcfAdService");
        }

        public void Dispose()
        {
            host.Close();
            Directory.Delete(packFolder, true);
        }

        [Fact]
        public void AnOutOfDatePackIsDownloadedAndItsIDReturned()
        {
            string servedID = new AdServer.AdServer(packFolder).GetAdPack("WpfFlowCalc").AdPackID.ToString();

            // A current ID writes nothing and tells the folder, which is removed so that the
            // download has to create it.
            var folder = RunExample("WpfFlowCalc", servedID)[1];
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }

            var output = RunExample("WpfFlowCalc", Guid.NewGuid().ToString());

            Assert.Equal(servedID, output[0]);
            Assert.Equal(packBytes, File.ReadAllBytes(Path.Combine(output[1], "AdPack.pak")));

            // A pack that can't be written, here for a folder in its place, keeps the old ID, so
            // that the next call downloads it again.
            var pack = Path.Combine(output[1], "AdPack.pak");
            File.Delete(pack);
            Directory.CreateDirectory(pack);
            string oldID = Guid.NewGuid().ToString();
            try
            {
                Assert.Equal(oldID, RunExample("WpfFlowCalc", oldID)[0]);
            }
            finally
            {
                Directory.Delete(pack);
            }
        }

        [Fact]
        public void ACurrentPackIsKeptAndNothingWritten()
        {
            string servedID = new AdServer.AdServer(packFolder).GetAdPack("WpfFlowCalc").AdPackID.ToString();

            var output = RunExample("WpfFlowCalc", servedID);

            Assert.Equal(servedID, output[0]);
            var pack = Path.Combine(output[1], "AdPack.pak");
            Assert.False(File.Exists(pack) && File.ReadAllBytes(pack).SequenceEqual(packBytes));
        }

        /// <summary>
        /// Runs the example program, as a program joins AdPack, in its own application domain with
        /// this test's configuration, and returns the ID and the folder that it prints.
        /// </summary>
        private static string[] RunExample(params string[] args)
        {
            var setup = new AppDomainSetup()
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile
            };
            var domain = AppDomain.CreateDomain("AdPackExample", null, setup);
            try
            {
                var console = (ConsoleCapture)domain.CreateInstanceAndUnwrap(typeof(ConsoleCapture).Assembly.FullName, typeof(ConsoleCapture).FullName);
                domain.ExecuteAssembly(Path.Combine(setup.ApplicationBase, "AdPackExample.exe"), args);
                return console.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(line => line.Substring(line.IndexOf(": ") + 2)).ToArray();
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private class ConsoleCapture : MarshalByRefObject
        {
            private readonly StringWriter text = new StringWriter();

            public ConsoleCapture()
            {
                Console.SetOut(text);
            }

            public string Text
            {
                get { return text.ToString(); }
            }
        }
    }
}
