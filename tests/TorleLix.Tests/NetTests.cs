/*
 * Tests a URI-keyed link dictionary through an XML round trip. It then drives the HTTP helpers
 * against a local HttpListener: status checks that follow redirects, and a name-value-pair API
 * call. The server task answers a fixed number of requests, matching the client calls made below
 * it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using TorleLix.Evrelix.Net;
using SortedAttributeDictionary = TorleLix.Evrelix.Text.SortedAttributeDictionary;
using Xunit;

namespace TorleLix.Tests
{
    public class NetTests
    {
        [Fact]
        public void SortedLinkDictionaryRoundTrips()
        {
            DateTime time = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            SortedLinkDictionary links = new SortedLinkDictionary();
            // The fifth and sixth arguments come back as the last-access and expiration times.
            links.Add(new Uri("http://example.org/a"), "First", "docs", time, time.AddDays(1), time.AddDays(2));
            links.Add(new Uri("http://example.org/b"), "Second", "news", time, time, time);

            SortedLinkDictionary read = new SortedLinkDictionary();
            // Serialize takes root and element names, and Deserialize needs the same element name
            // to find the entries.
            read.Deserialize(links.Serialize("links", "link"), "link");

            Assert.Equal(2, read.Count);
            // Entries are looked up by the URI's string form.
            LinkInfo first = read["http://example.org/a"];
            Assert.Equal("First", first.Description);
            Assert.Equal("docs", first.Category);
            Assert.Equal(time.AddDays(1), first.LastAccessTime);
            Assert.Equal(time.AddDays(2), first.ExpirationTime);
            // Adding a URI that is already present throws.
            Assert.Throws<ArgumentException>(() => links.Add(new Uri("http://example.org/a"), "x", "y", time, time, time));
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick an unused port, and the listener is stopped so HttpListener
            // can bind that port afterwards.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void UtilityTalksToAnHttpServer()
        {
            int port = FreePort();
            string root = "http://127.0.0.1:" + port + "/";
            string body = null;
            using HttpListener listener = new HttpListener();
            listener.Prefixes.Add(root);
            listener.Start();
            Task server = Task.Run(() =>
            {
                // The loop count must equal the number of client requests below, or the task stays
                // blocked in GetContext and the final wait fails.
                for (int i = 0; i < 4; i++)
                {
                    HttpListenerContext context = listener.GetContext();
                    string path = context.Request.Url.AbsolutePath;
                    if (path == "/old")
                    {
                        context.Response.Redirect(root + "new");
                    }
                    else if (path == "/new")
                    {
                        context.Response.StatusCode = 200;
                    }
                    else if (path == "/api")
                    {
                        // The request body is captured here and read by the test only after the
                        // server task has finished.
                        body = new StreamReader(context.Request.InputStream).ReadToEnd();
                        byte[] reply = Encoding.ASCII.GetBytes("ACK=Success&TOKEN=a%20b");
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
            });

            // The redirect from /old is followed, so the status is that of /new and the out value
            // is the final URI.
            Assert.Equal(HttpStatusCode.OK, Utility.GetHttpStatus(new Uri(root + "old"), 5000, out string responseUri));
            Assert.Equal(root + "new", responseUri);
            Assert.Equal(HttpStatusCode.NotFound, Utility.GetHttpStatus(new Uri(root + "missing"), 5000, out responseUri));
            // On a 404 the out value is empty.
            Assert.Equal(string.Empty, responseUri);

            SortedAttributeDictionary credentials = new SortedAttributeDictionary();
            credentials.Add("USER", "me");
            SortedAttributeDictionary request = new SortedAttributeDictionary();
            request.Add("ACTION", "ping");
            // Credentials and request fields are sent together, sorted by key. The URL-encoded
            // reply is parsed into a dictionary with %20 decoded to a space.
            SortedAttributeDictionary response = Utility.GetNvpApiResponse(root + "api", credentials, request);

            Assert.True(server.Wait(10000)); // the server has answered all four requests
            Assert.Equal("Success", response["ACK"]);
            Assert.Equal("a b", response["TOKEN"]);
            Assert.Equal("ACTION=ping&USER=me", body);
        }
    }
}
