using System.Net;
using System.Net.Sockets;
using System.Text;
using SocketMgr;
using Xunit;

namespace WELNEFEN.Tests
{
    public class TransportTests
    {
        /// <summary>A one-client IMAP-like peer: greets, answers a tagged command, and a FETCH with a literal; drops the connection in the middle of a SEARCH response.</summary>
        private static Task Serve(TcpListener listener)
        {
            // The accept loop runs on its own task while the test drives the client; awaiting it
            // later surfaces any server exception.
            return Task.Run(async () =>
            {
                using TcpClient client = await listener.AcceptTcpClientAsync();
                Stream stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                async Task Write(string text)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    await stream.WriteAsync(bytes);
                    await stream.FlushAsync();
                }
                await Write("* OK test server ready\r\n");
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    string tag = line.Split(' ')[0];
                    if (line.Contains("NOOP"))
                    {
                        await Write("* 3 EXISTS\r\n" + tag + " OK NOOP completed\r\n");
                    }
                    else if (line.Contains("FETCH"))
                    {
                        string body = "Subject: hi\r\n\r\nhello";
                        // The literal length counts UTF-8 bytes, not characters: "Subject: hi"
                        // (11) + two CRLFs (4) + "hello" (5) gives {20}.
                        await Write("* 1 FETCH (UID 7 BODY[] {" + Encoding.UTF8.GetByteCount(body) + "}\r\n" + body + ")\r\n" + tag + " OK FETCH completed\r\n");
                    }
                    else if (line.Contains("SEARCH"))
                    {
                        await Write("* SEARCH 7\r\n");
                        // The connection closes right after the untagged line, so no tagged
                        // completion ever arrives.
                        client.Client.Close(0);
                        break;
                    }
                    else if (line.Contains("LOGOUT"))
                    {
                        await Write(tag + " OK LOGOUT\r\n");
                        break;
                    }
                }
            });
        }

        [Fact]
        public async Task TaggedCommandAndLiteralOverPlainSocket()
        {
            // Port 0 lets the OS pick a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task server = Serve(listener);
            var socket = new SocketManager();

            Assert.True(socket.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, false));
            Assert.True(socket.IsConnected());

            Assert.True(socket.SendAndReceive("RT1 NOOP\r\n", out string[] response));
            Assert.Equal(new[] { "* 3 EXISTS", "RT1 OK NOOP completed" }, response);

            Assert.True(socket.SendAndReceiveMessage("RT2 UID FETCH 7 BODY[]\r\n", out string[] fetchResponse, out byte[] literal));
            Assert.Equal("Subject: hi\r\n\r\nhello", Encoding.UTF8.GetString(literal));
            Assert.Equal("RT2 OK FETCH completed", fetchResponse.Last());

            socket.SendAndReceive("RT3 LOGOUT\r\n", out _);
            socket.Close();
            Assert.False(socket.IsConnected());
            // After Close, Send must return false rather than throw.
            Assert.False(socket.Send("RT4 NOOP\r\n"));
            await server;

            // Serve accepts a single client, so a second connection needs a second Serve on the
            // same listener.
            server = Serve(listener);
            var dropped = new SocketManager();
            Assert.True(dropped.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, false));
            // The dropped connection must make SendAndReceive return false instead of hanging or
            // returning partial lines.
            Assert.False(dropped.SendAndReceive("RT1 UID SEARCH ALL\r\n", out _));
            await server;
            listener.Stop();
        }
    }
}
