/*
 * Serves files from a fresh temp directory over HttpListener on a loopback port, so tests can use
 * it as an update server. The constructor starts an accept loop that hands each request to Serve
 * on its own task. Serve consumes FailNext, counts GETs and streams the file in 8 KB chunks. Tests
 * write files into Dir and set the public fields directly. Dispose stops the listener and deletes
 * Dir with everything in it.
 */
using System.Net;
using System.Net.Sockets;

namespace Updater.Tests
{
    /// <summary>
    /// Kleiner HTTP-Server für Tests: liefert die Dateien aus Dir (GET und HEAD).
    /// Fehlt die Datei: 404. FailNext: so viele Anfragen enden mit 500; Delay: Pause in ms nach jedem 8-KB-Block.
    /// </summary>
    public sealed class FileServer : IDisposable
    {
        private readonly HttpListener _listener = new();
        public readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        public readonly string Url = FreeUrl();
        /// <summary>
        /// FailNext and Gets are changed through Interlocked because requests are served
        /// concurrently; Delay is only read.
        /// </summary>
        public int FailNext, Delay, Gets;

        /// <summary>Adresse auf 127.0.0.1 mit einem freien Port.</summary>
        public static string FreeUrl()
        {
            // Port 0 makes the OS pick a free port, which is read back and released so
            // HttpListener can take it as its prefix.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)tcp.LocalEndpoint).Port}/";
            tcp.Stop();
            return url;
        }

        public FileServer()
        {
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var ctx = await _listener.GetContextAsync();
                    // Each request gets its own task, so a slowed download does not hold up later
                    // requests such as the next HEAD or GET.
                    _ = Task.Run(() => Serve(ctx));
                }
            });
        }

        private void Serve(HttpListenerContext ctx)
        {
            var path = Path.Combine(Dir, ctx.Request.Url!.AbsolutePath.TrimStart('/'));
            var get = ctx.Request.HttpMethod == "GET";
            if (get) Interlocked.Increment(ref Gets);
            // Every request, HEAD included, decrements FailNext and fails while the result is
            // still 0 or more. With FailNext = 1, the first request drops it to 0 and fails; the
            // second drops it to -1 and is served.
            if (Interlocked.Decrement(ref FailNext) >= 0 || !File.Exists(path))
            {
                // A forced failure on an existing file gives 500; a missing file always gives 404.
                ctx.Response.StatusCode = File.Exists(path) ? 500 : 404;
                ctx.Response.Close();
                return;
            }
            var data = File.ReadAllBytes(path);
            ctx.Response.ContentLength64 = data.Length;
            // HEAD gets only the Content-Length header. For GET, 2,000,000 bytes go out as 245
            // writes, each followed by a Delay sleep.
            for (var i = 0; get && i < data.Length; i += 8192)
            {
                ctx.Response.OutputStream.Write(data, i, Math.Min(8192, data.Length - i));
                Thread.Sleep(Delay);
            }
            ctx.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
            Directory.Delete(Dir, true);
        }
    }
}
