// Stand-in for the forecast server that RestServer talks to; the real one can't be had here.
// Usage: ForecastServerStub <port> <data.json> <token>
// The data file holds "areas" (a JSON array of name, region, land) and "weather" (area name to
// 0 Gut, 1 Mittel, 2 Schlecht); it is read again on every request.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Wetterwarner.Stubs
{
    public sealed class ForecastServerStub : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly string _dataFile;
        readonly string _token;

        public ForecastServerStub(int port, string dataFile, string token)
        {
            _dataFile = dataFile;
            _token = token;
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            Task.Run(Serve);
        }

        public static void Main(string[] args)
        {
            using (new ForecastServerStub(int.Parse(args[0]), args[1], args[2]))
            {
                Console.WriteLine($"Forecast server stand-in on http://127.0.0.1:{args[0]}/, Enter stops it.");
                Console.ReadLine();
            }
        }

        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                var (status, body) = Answer(context.Request);
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        (int, string) Answer(HttpListenerRequest request)
        {
            if (request.Headers["Authorization"] != "Bearer " + _token)
            {
                return (401, "");
            }
            using (var data = JsonDocument.Parse(File.ReadAllText(_dataFile)))
            {
                var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
                if (request.HttpMethod == "GET" && path == "/api/area/")
                {
                    return (200, data.RootElement.GetProperty("areas").GetRawText());
                }
                const string weatherPath = "/api/weather/";
                if (request.HttpMethod == "GET" && path.StartsWith(weatherPath)
                    && data.RootElement.GetProperty("weather").TryGetProperty(path.Substring(weatherPath.Length), out var wetter))
                {
                    return (200, wetter.GetRawText());
                }
                return (404, "");
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
