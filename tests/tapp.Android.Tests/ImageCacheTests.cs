/*
 * Tests the WebView's request interception for cached resources against a local HttpListener. The
 * first request for an image returns null, so the WebView loads it itself while the app downloads
 * it in the background into a cache folder. The next request is answered from that file. Avatars
 * are cached per query-string uuid, a new uuid replaces the old file, and CSS is neither fetched
 * nor cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using tapp.Helpers;
using Xunit;

namespace tapp.Droid.Tests
{
    public class ImageCacheTests : IDisposable
    {
        private readonly HttpListener _Server = new HttpListener();
        private readonly Dictionary<string, byte[]> _Files = new Dictionary<string, byte[]>();
        private readonly List<string> _Requested = new List<string>();
        private readonly string _Url;
        /// <summary>
        /// Unique per test instance, so files in the cache folders shared by all tests and runs
        /// never clash.
        /// </summary>
        private readonly string _Name = Guid.NewGuid().ToString("N");

        // A small server of the test's own on 127.0.0.1, answering each file it holds by its path.
        public ImageCacheTests()
        {
            // Binding port 0 lets the system pick a free loopback port, which is released again so
            // HttpListener can take it.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            _Url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            _Server.Prefixes.Add(_Url);
            _Server.Start();
            new Thread(() =>
            {
                while (_Server.IsListening)
                {
                    try
                    {
                        // Once Dispose closes the listener, the waiting GetContext throws; the
                        // catch lets the loop re-check IsListening and end.
                        var context = _Server.GetContext();
                        lock (_Requested) _Requested.Add(context.Request.Url.PathAndQuery);
                        // The lookup uses the path without the query, so "/avatars/x.jpg?u1" and
                        // "?u2" get the same file.
                        var found = _Files.TryGetValue(context.Request.Url.AbsolutePath, out var bytes);
                        context.Response.StatusCode = found ? 200 : 404;
                        if (found) context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                    catch (HttpListenerException)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() => _Server.Close();

        /// <summary>
        /// Polls for up to 10 s until the file reaches the expected length; a missing file or one
        /// still held open raises IOException, which counts as not yet done. The path is the
        /// failure message.
        /// </summary>
        private static void WaitForDownload(string path, byte[] bytes)
        {
            Assert.True(SpinWait.SpinUntil(() =>
            {
                try
                {
                    return File.ReadAllBytes(path).Length == bytes.Length;
                }
                catch (IOException)
                {
                    return false;
                }
            }, 10000), path);
        }

        [Fact]
        public void ImageIsDownloadedThenServedFromCache()
        {
            var webView = Device.WebView;
            var bytes = new byte[] { 137, 80, 78, 71, 1, 2, 3 };
            _Files[$"/img/{_Name}.png"] = bytes;

            // Null here means the WebView goes to the network itself this time; the download into
            // the cache runs beside it.
            Assert.Null(webView.Request($"{_Url}img/{_Name}.png"));
            WaitForDownload(Path.Combine(ZENSALIODirectorys.Image, $"{_Name}.png"), bytes);

            var response = webView.Request($"{_Url}img/{_Name}.png");
            Assert.Equal("image/png", response.MimeType);
            Assert.Equal(200, response.StatusCode);
            // Answers from the cache carry a wildcard CORS header, so the page can use them across
            // origins.
            Assert.Equal("*", response.ResponseHeaders["Access-Control-Allow-Origin"]);
            Assert.Equal(bytes, response.Bytes);
        }

        [Fact]
        public void AvatarIsCachedPerUuidAndNewUuidReplacesIt()
        {
            var webView = Device.WebView;
            var bytes = new byte[] { 255, 216, 255, 9 };
            _Files[$"/avatars/{_Name}.jpg"] = bytes;
            var avatars = Path.Combine(ZENSALIODirectorys.CacheSettings, "avatars");
            // The cached avatar's name is the query uuid, an underscore and the file name, for
            // example "u1_<name>.jpg".
            var first = Path.Combine(avatars, $"u1_{_Name}.jpg");

            Assert.Null(webView.Request($"{_Url}avatars/{_Name}.jpg?u1"));
            WaitForDownload(first, bytes);
            Assert.Equal("image/jpeg", webView.Request($"{_Url}avatars/{_Name}.jpg?u1").MimeType);

            Assert.Null(webView.Request($"{_Url}avatars/{_Name}.jpg?u2"));
            WaitForDownload(Path.Combine(avatars, $"u2_{_Name}.jpg"), bytes);
            // Caching under the new uuid deletes the file kept for the old one.
            Assert.False(File.Exists(first));
        }

        [Fact]
        public void CssGoesToNetworkAndWritesNothing()
        {
            var webView = Device.WebView;
            _Files[$"/{_Name}.css"] = new byte[] { 1 };

            Assert.Null(webView.Request($"{_Url}{_Name}.css"));

            // Gives a background download time to start; the server then proves that no request
            // reached it.
            Thread.Sleep(200);
            Assert.Empty(_Requested);
            Assert.False(File.Exists(Path.Combine(ZENSALIODirectorys.Image, $"{_Name}.css")));
        }
    }
}
