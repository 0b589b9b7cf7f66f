// Stand-in for the Windows Runtime (the UWP host): Windows.Networking over System.Net.Sockets and SslStream.
// WINDOWS_HOSTS maps host names to addresses, and where one is given to a port ("messages.example=127.0.0.1:9993;other=::1"),
// so that a server that the product names is reached on this machine. TLS trusts what the OS trusts, plus the
// certificate in the file that WINDOWS_TRUSTED_CERT names.
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Networking
{
    public sealed class HostName
    {
        public HostName(string hostName) { RawName = hostName; }

        public string RawName { get; }

        public string DisplayName { get { return RawName; } }

        /// <summary>The address and port this machine reaches the host at: WINDOWS_HOSTS first, where an entry
        /// "name=address:port" also names the port that the name is reached on, whatever port is asked for.</summary>
        internal Tuple<string, int> Resolve(string port)
        {
            string map = Environment.GetEnvironmentVariable("WINDOWS_HOSTS") ?? "";
            foreach (string entry in map.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = entry.Split('=');
                if (pair.Length == 2 && string.Equals(pair[0].Trim(), RawName, StringComparison.OrdinalIgnoreCase))
                {
                    string[] target = pair[1].Trim().Split(':');
                    return target.Length == 2 ? Tuple.Create(target[0], int.Parse(target[1])) : Tuple.Create(pair[1].Trim(), int.Parse(port));
                }
            }
            return Tuple.Create(RawName, int.Parse(port));
        }
    }
}

namespace Windows.Networking.Sockets
{
    public enum SocketProtectionLevel { PlainSocket = 0, Ssl = 1, SslAllowNullEncryption = 2, BluetoothEncryptionAllowNullAuthentication = 3, BluetoothEncryptionWithAuthentication = 4, Ssl3AllowWeakEncryption = 5, Tls10 = 6, Tls11 = 7, Tls12 = 8, Unspecified = 9 }

    public sealed class StreamSocket : IDisposable
    {
        private TcpClient _client;
        private Stream _stream;

        public IInputStream InputStream { get { return new StreamAdapter(_stream); } }

        public IOutputStream OutputStream { get { return new StreamAdapter(_stream); } }

        public IAsyncAction ConnectAsync(HostName remoteHostName, string remoteServiceName)
        {
            return ConnectAsync(remoteHostName, remoteServiceName, SocketProtectionLevel.PlainSocket);
        }

        public IAsyncAction ConnectAsync(HostName remoteHostName, string remoteServiceName, SocketProtectionLevel protectionLevel)
        {
            return ConnectCoreAsync(remoteHostName, remoteServiceName, protectionLevel).AsAsyncAction();
        }

        private async Task ConnectCoreAsync(HostName remoteHostName, string remoteServiceName, SocketProtectionLevel protectionLevel)
        {
            _client = new TcpClient();
            Tuple<string, int> resolved = remoteHostName.Resolve(remoteServiceName);
            await _client.ConnectAsync(resolved.Item1, resolved.Item2);
            _stream = _client.GetStream();
            if (protectionLevel != SocketProtectionLevel.PlainSocket)
            {
                SslStream ssl = new SslStream(_stream, false, ValidateServerCertificate);
                await ssl.AuthenticateAsClientAsync(remoteHostName.RawName);
                _stream = ssl;
            }
        }

        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (errors == SslPolicyErrors.None)
            {
                return true;
            }
            string trusted = Environment.GetEnvironmentVariable("WINDOWS_TRUSTED_CERT");
            if (certificate == null || string.IsNullOrEmpty(trusted) || !File.Exists(trusted))
            {
                return false;
            }
            using (X509Certificate2 trustedCertificate = X509CertificateLoader.LoadCertificateFromFile(trusted))
            {
                return trustedCertificate.RawData.AsSpan().SequenceEqual(certificate.GetRawCertData());
            }
        }

        public void Dispose()
        {
            _stream?.Dispose();
            _client?.Dispose();
        }
    }
}
