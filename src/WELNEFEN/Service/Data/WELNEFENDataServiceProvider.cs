using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Networking;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;
using WELNEFEN.DB.Manager.Helper;

namespace WELNEFEN.Service.Data
{
    /// <summary>
    /// The web services of the messaging server.
    /// </summary>
    public static class WELNEFENDataServiceProvider
    {
        /// <summary>
        /// One shared SettingsService for the whole app.
        /// </summary>
        public static SettingsService SettingsServiceInstance { get; } = new SettingsService();
    }

    /// <summary>
    /// The settings web service: HTTP over TLS on the messaging server's host and port (ServerURL, ServerPort).
    /// </summary>
    public sealed class SettingsService
    {
        /// <summary>
        /// The display conversation ids that the user muted on the network (throws when the service fails, for the caller to log).
        /// </summary>
        public async Task<List<string>> GetMutedConversations()
        {
            // An HTTP/1.0 request, so the server closes the connection after its answer; the read
            // loop below ends only on that close. The mdn and token are escaped as query values.
            string request = "GET /settings/muted?mdn=" + Uri.EscapeDataString(UserSettingsImpl.MDN) + "&token=" + Uri.EscapeDataString(UserSettingsImpl.LoginToken) + " HTTP/1.0\r\nHost: " + UserSettingsImpl.ServerURL + "\r\n\r\n";
            using (StreamSocket socket = new StreamSocket())
            {
                await socket.ConnectAsync(new HostName(UserSettingsImpl.ServerURL), UserSettingsImpl.ServerPort, SocketProtectionLevel.Tls12);
                DataWriter writer = new DataWriter(socket.OutputStream);
                writer.WriteString(request);
                await writer.StoreAsync();
                DataReader reader = new DataReader(socket.InputStream);
                // Partial makes LoadAsync return whatever has arrived instead of waiting for 4096
                // bytes; it returns 0 once the stream has ended.
                reader.InputStreamOptions = InputStreamOptions.Partial;
                string response = "";
                while (await reader.LoadAsync(4096) > 0)
                    response += reader.ReadString(reader.UnconsumedBufferLength);

                // Only status 200 is accepted; the exception carries just the status line.
                if (!response.StartsWith("HTTP/1.0 200") && !response.StartsWith("HTTP/1.1 200"))
                    throw new InvalidOperationException("GetMutedConversations failed: " + response.Split('\r')[0]);
                // The body starts after the first blank line and holds one id per line; blank
                // lines are dropped, and an empty body gives an empty list.
                string body = response.Substring(response.IndexOf("\r\n\r\n") + 4);
                return body.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
        }
    }
}
