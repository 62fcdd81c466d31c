using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using GalteVio.Device;
using GalteVio.Server;
using Android.App;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalteVio.Tests
{
    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<PhoneFixture> { }

    /// <summary>One phone for the whole run (Xamarin.Forms is process-wide); each test starts the app
    /// afresh on a new server store and an empty data folder.</summary>
    public class PhoneFixture : IDisposable
    {
        public readonly Phone Phone = new Phone();
        WebApplication server;
        public string Api { get; private set; }

        /// <summary>A new server, the app's data cleared, then the app launched; returns the first screen.</summary>
        public string Launch()
        {
            server?.StopAsync().Wait();
            server = ServerApp.Start();
            Api = server.Urls.First();
            Environment.SetEnvironmentVariable("GALTEVIO_API", Api);
            var data = Path.Combine(Path.GetTempPath(), "galtevio-test-" + Guid.NewGuid().ToString("N"));
            PhoneState.DataDir = data;
            Phone.Start();
            return Phone.Screen();
        }

        /// <summary>Runs the commands in turn; each must be taken (no "? ..." answer); returns the last screen.</summary>
        public string Do(params string[] commands)
        {
            string screen = null;
            foreach (var c in commands)
            {
                screen = Phone.Run(c);
                Assert.False(screen.StartsWith("? "), $"{c}: {screen}\n{Phone.Screen()}");
            }
            return screen;
        }

        /// <summary>Arranges server state directly (a route and its JSON body); returns the JSON answer.</summary>
        public string Post(string route, string json)
        {
            using var http = new HttpClient();
            return http.PostAsync(Api.TrimEnd('/') + "/" + route.TrimStart('/'), new StringContent(json, Encoding.UTF8, "application/json"))
                .Result.Content.ReadAsStringAsync().Result;
        }

        public void Dispose() => server?.StopAsync().Wait();
    }
}
