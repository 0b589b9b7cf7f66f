// Stand-in for the WELNEFEN IMAP server (the messaging server the product syncs with) and for the
// settings web service on the same host. A console program on loopback:
//   dotnet run --project stubs/ImapServer -- <port> <certificate file> <mdn:token>... | @<file of mdn:token lines>
// It writes its self-signed certificate (DER) to the certificate file (for WINDOWS_TRUSTED_CERT).
//
// One port, TLS only, told apart by who speaks first: a client that sends at once (within half a second)
// is an HTTP request of the settings service, a client that waits for the greeting an IMAP session.
// Users are MDNs (matched on their last ten digits) with a login token; each has the folders INBOX
// and XINBOX. UIDs come from one counter and mod sequences from another (both server-wide).
//
// IMAP (tags start with "RT"; a tagged NO carries the WELNEFEN error code in brackets, e.g. [401]):
//   RTn LOGIN <mdn> <token>           RTn OK [XSETTINGS <time>] ... (time the user's settings last changed, 0: never)
//                                     RTn NO [401] ... for a wrong token
//   RTn CAPABILITY | LOGOUT
//   RTn SELECT <folder> (CONDSTORE)   * <n> EXISTS, * OK [UIDNEXT u], * OK [HIGHESTMODSEQ m], RTn OK
//   RTn UID FETCH <set> (FLAGS) (CHANGEDSINCE <m>)
//                                     * <seq> FETCH (UID u MODSEQ (m) FLAGS (...)) for each message above m
//   RTn UID FETCH <uid> (FLAGS BODY[])
//                                     * <seq> FETCH (UID u MODSEQ (m) FLAGS (...) BODY[] {size}CRLF<RFC 822 message>)
//                                     every UID FETCH ends with RTn OK UID FETCH [200] completed
//   RTn UID SEARCH SINCE <d-MMM-yyyy>  * SEARCH <uid>... of the messages that arrived since that day
//   RTn UID STORE <set> +FLAGS (\Seen|\Deleted)   flags change, each message gets a new mod sequence
//   RTn EXPUNGE                       * <seq> EXPUNGE for each \Deleted message
//   RTn APPEND INBOX (\Seen) {size}   + Ready, then the message and CRLF; RTn OK [APPENDUID 1 <uid>]
//       The message (From/To/Date/Message-ID, text/plain or multipart/mixed with base64 attachments)
//       is kept \Seen in the sender's INBOX and delivered to the INBOX of each user in To; each of them
//       gets a notice "XUPDATE INBOX <uid>" in the XINBOX and "* XUPDATE XINBOX" if idling.
//   RTn IDLE                          + idling; pushes "* XUPDATE XINBOX" and "* XTYPE <param>"; DONE ends it
//   RTn XTYPE <sender>|<mdn;mdn...>|TYPING=ON|OFF
//                                     "* XTYPE <param>" to the idling sessions of the other participants
// HTTP (settings service):
//   GET /settings/muted?mdn=<mdn>&token=<token>   200, the muted display conversation ids, one a line
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace ImapServerStandIn
{
    public sealed class ImapServer : IDisposable
    {
        public sealed class Mail
        {
            public int Uid;
            public long ModSeq;
            public HashSet<string> Flags = new HashSet<string>();
            public byte[] Raw;
            public DateTime Received = DateTime.UtcNow;
        }

        private sealed class User
        {
            public string Token;
            public Dictionary<string, List<Mail>> Folders = new Dictionary<string, List<Mail>> { { "INBOX", new List<Mail>() }, { "XINBOX", new List<Mail>() } };
            public Dictionary<string, long> HighestModSeq = new Dictionary<string, long> { { "INBOX", 0 }, { "XINBOX", 0 } };
            public List<string> Muted = new List<string>();
            public long SettingsTime;
        }

        private sealed class Session
        {
            public Stream Stream;
            public string Key;
            public string Folder;
            public string IdleTag;

            public void Write(string text, byte[] literal = null, string after = null)
            {
                lock (this)
                {
                    Stream.Write(Encoding.UTF8.GetBytes(text));
                    if (literal != null)
                        Stream.Write(literal);
                    if (after != null)
                        Stream.Write(Encoding.UTF8.GetBytes(after));
                    Stream.Flush();
                }
            }
        }

        private readonly object _lock = new object();
        private readonly Dictionary<string, User> _users = new Dictionary<string, User>();
        private readonly List<Session> _sessions = new List<Session>();
        private readonly TcpListener _listener;
        private readonly X509Certificate2 _certificate;
        private int _lastUid;
        private long _lastModSeq;

        public ImapServer(IEnumerable<string> users, string certificateFile, int port = 0)
        {
            foreach (string user in users.Where(u => u.Contains(':')))
                _users[Key(user.Split(':')[0])] = new User { Token = user.Substring(user.IndexOf(':') + 1).Trim() };

            using (RSA rsa = RSA.Create(2048))
            {
                CertificateRequest request = new CertificateRequest("CN=messages.example", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                using (X509Certificate2 created = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1)))
                    _certificate = X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null);
            }
            CertificateFile = certificateFile;
            File.WriteAllBytes(certificateFile, _certificate.Export(X509ContentType.Cert));
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        public string CertificateFile { get; }

        public static string Key(string mdn)
        {
            string digits = new string((mdn ?? "").Where(char.IsDigit).ToArray());
            return digits.Length > 10 ? digits.Substring(digits.Length - 10) : digits;
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = await _listener.AcceptTcpClientAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    _ = Task.Factory.StartNew(() => Serve(client), TaskCreationOptions.LongRunning);
                }
            });
        }

        public void Dispose()
        {
            _listener.Stop();
            lock (_lock)
            {
                foreach (Session session in _sessions)
                    session.Stream.Dispose();
            }
        }

        /// <summary>A copy of the messages of a user's folder.</summary>
        public List<Mail> Folder(string mdn, string folder)
        {
            lock (_lock)
            {
                return _users[Key(mdn)].Folders[folder].Select(m => new Mail { Uid = m.Uid, ModSeq = m.ModSeq, Flags = new HashSet<string>(m.Flags), Raw = m.Raw, Received = m.Received }).ToList();
            }
        }

        public void SetMuted(string mdn, IEnumerable<string> displayConversationIds)
        {
            lock (_lock)
            {
                User user = _users[Key(mdn)];
                user.Muted = displayConversationIds.ToList();
                user.SettingsTime = Math.Max(user.SettingsTime + 1, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            }
        }

        /// <summary>Files a message sent by the user: a \Seen copy in the sender's INBOX (its UID is returned), delivery to the users in To.</summary>
        public int Append(string fromMdn, byte[] raw)
        {
            string head = Encoding.UTF8.GetString(raw).Split("\r\n\r\n")[0];
            Match to = Regex.Match(head, @"^To:(.*)$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            lock (_lock)
            {
                int uid = Add(Key(fromMdn), "INBOX", raw, "\\Seen");
                foreach (string recipient in to.Groups[1].Value.Split(',', ';').Select(Key).Where(k => k != Key(fromMdn) && _users.ContainsKey(k)).Distinct())
                {
                    int delivered = Add(recipient, "INBOX", raw, null);
                    Add(recipient, "XINBOX", Encoding.ASCII.GetBytes("XUPDATE INBOX " + delivered), null);
                    Push(new[] { recipient }, "* XUPDATE XINBOX\r\n");
                }
                return uid;
            }
        }

        private int Add(string key, string folder, byte[] raw, string flag)
        {
            Mail mail = new Mail { Uid = ++_lastUid, ModSeq = ++_lastModSeq, Raw = raw };
            if (flag != null)
                mail.Flags.Add(flag);
            _users[key].Folders[folder].Add(mail);
            _users[key].HighestModSeq[folder] = mail.ModSeq;
            return mail.Uid;
        }

        private void Push(IEnumerable<string> keys, string line)
        {
            foreach (Session session in _sessions.Where(s => s.IdleTag != null && keys.Contains(s.Key)))
            {
                try
                {
                    session.Write(line);
                }
                catch (Exception)
                {
                }
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    SslStream ssl = new SslStream(client.GetStream());
                    ssl.AuthenticateAsServer(_certificate);
                    // a client of the settings service speaks first; an IMAP client waits for the greeting
                    Task<int> spoken = ssl.ReadAsync(new byte[0], 0, 0);
                    if (spoken.Wait(500))
                        ServeHttp(ssl);
                    else
                        ServeImap(new Session { Stream = ssl }, spoken);
                }
                catch (Exception)
                {
                }
            }
        }

        private void ServeImap(Session session, Task spoken)
        {
            lock (_lock)
                _sessions.Add(session);
            try
            {
                session.Write("* OK WELNEFEN IMAP stand-in ready\r\n");
                spoken.Wait();
                string line;
                while ((line = ReadLine(session.Stream)) != null)
                {
                    if (line == "DONE")
                    {
                        string idleTag;
                        lock (_lock)
                        {
                            idleTag = session.IdleTag;
                            session.IdleTag = null;
                        }
                        if (idleTag != null)
                            session.Write(idleTag + " OK IDLE terminated\r\n");
                        continue;
                    }
                    string[] words = line.Split(' ');
                    string tag = words[0], command = words.Length > 1 ? words[1].ToUpperInvariant() : "";
                    if (command == "UID" && words.Length > 2)
                        command += " " + words[2].ToUpperInvariant();
                    if (session.Key == null && command != "LOGIN" && command != "CAPABILITY" && command != "LOGOUT")
                    {
                        session.Write(tag + " NO [401] not logged in\r\n");
                        continue;
                    }
                    if (!Command(session, tag, command, line, words))
                        break;
                }
            }
            finally
            {
                lock (_lock)
                    _sessions.Remove(session);
            }
        }

        private bool Command(Session session, string tag, string command, string line, string[] words)
        {
            StringBuilder reply = new StringBuilder();
            if (command == "APPEND")
            {
                session.Write("+ Ready for literal data\r\n");
                byte[] raw = new byte[int.Parse(Regex.Match(line, @"\{(\d+)\}$").Groups[1].Value)];
                session.Stream.ReadExactly(raw);
                ReadLine(session.Stream);
                session.Write(tag + " OK [APPENDUID 1 " + Append(session.Key, raw) + "] APPEND completed\r\n");
                return true;
            }
            lock (_lock)
            {
                User user = session.Key == null ? null : _users[session.Key];
                List<Mail> mails = user != null && session.Folder != null ? user.Folders[session.Folder] : new List<Mail>();
                switch (command)
                {
                    case "CAPABILITY":
                        reply.Append("* CAPABILITY IMAP4rev1 CONDSTORE IDLE UIDPLUS XTYPE XUPDATE\r\n" + tag + " OK CAPABILITY completed\r\n");
                        break;
                    case "LOGOUT":
                        session.Write("* BYE\r\n" + tag + " OK LOGOUT completed\r\n");
                        return false;
                    case "LOGIN":
                        User login;
                        if (words.Length > 3 && _users.TryGetValue(Key(words[2]), out login) && login.Token == words[3])
                        {
                            session.Key = Key(words[2]);
                            reply.Append(tag + " OK [XSETTINGS " + login.SettingsTime + "] LOGIN completed\r\n");
                        }
                        else
                            reply.Append(tag + " NO [401] LOGIN failed\r\n");
                        break;
                    case "SELECT":
                        string folder = words.Length > 2 ? words[2].ToUpperInvariant() : "";
                        if (!user.Folders.ContainsKey(folder))
                        {
                            reply.Append(tag + " NO [404] no such folder\r\n");
                            break;
                        }
                        session.Folder = folder;
                        reply.Append("* " + user.Folders[folder].Count + " EXISTS\r\n* OK [UIDVALIDITY 1]\r\n* OK [UIDNEXT " + (_lastUid + 1) + "]\r\n* OK [HIGHESTMODSEQ " + user.HighestModSeq[folder] + "]\r\n" + tag + " OK " + command + " completed\r\n");
                        break;
                    case "UID FETCH":
                        Match since = Regex.Match(line, @"CHANGEDSINCE (\d+)");
                        for (int i = 0; i < mails.Count; i++)
                        {
                            Mail mail = mails[i];
                            if (!InSet(words[3], mail.Uid) || (since.Success && mail.ModSeq <= long.Parse(since.Groups[1].Value)))
                                continue;
                            string item = "* " + (i + 1) + " FETCH (UID " + mail.Uid + " MODSEQ (" + mail.ModSeq + ") FLAGS (" + string.Join(" ", mail.Flags) + ")";
                            if (line.Contains("BODY[]"))
                            {
                                session.Write(reply + item + " BODY[] {" + mail.Raw.Length + "}\r\n", mail.Raw, ")\r\n");
                                reply.Clear();
                            }
                            else
                                reply.Append(item + ")\r\n");
                        }
                        reply.Append(tag + " OK UID FETCH [200] completed\r\n");
                        break;
                    case "UID SEARCH":
                        DateTime sinceDate = DateTime.ParseExact(words[4], "d-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        reply.Append("* SEARCH " + string.Join(" ", mails.Where(m => m.Received.Date >= sinceDate).Select(m => m.Uid)) + "\r\n" + tag + " OK UID SEARCH completed\r\n");
                        break;
                    case "UID STORE":
                        string[] flags = Regex.Match(line, @"FLAGS \(([^)]*)\)").Groups[1].Value.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < mails.Count; i++)
                        {
                            if (!InSet(words[3], mails[i].Uid))
                                continue;
                            mails[i].Flags.UnionWith(flags);
                            mails[i].ModSeq = user.HighestModSeq[session.Folder] = ++_lastModSeq;
                            reply.Append("* " + (i + 1) + " FETCH (UID " + mails[i].Uid + " MODSEQ (" + mails[i].ModSeq + ") FLAGS (" + string.Join(" ", mails[i].Flags) + "))\r\n");
                        }
                        reply.Append(tag + " OK UID STORE completed\r\n");
                        break;
                    case "EXPUNGE":
                        for (int i = mails.Count - 1; i >= 0; i--)
                        {
                            if (mails[i].Flags.Contains("\\Deleted"))
                            {
                                mails.RemoveAt(i);
                                reply.Append("* " + (i + 1) + " EXPUNGE\r\n");
                                user.HighestModSeq[session.Folder] = ++_lastModSeq;
                            }
                        }
                        reply.Append(tag + " OK EXPUNGE completed\r\n");
                        break;
                    case "IDLE":
                        session.Write("+ idling\r\n");
                        session.IdleTag = tag;
                        break;
                    case "XTYPE":
                        string[] param = words.Length > 2 ? words[2].Split('|') : new string[0];
                        IEnumerable<string> others = param.Take(2).SelectMany(p => p.Split(';', StringSplitOptions.RemoveEmptyEntries)).Select(Key).Where(k => k != session.Key).ToList();
                        Push(others, "* XTYPE " + words[2] + "\r\n");
                        reply.Append(tag + " OK XTYPE completed\r\n");
                        break;
                    default:
                        reply.Append(tag + " BAD [400] unknown command\r\n");
                        break;
                }
            }
            session.Write(reply.ToString());
            return true;
        }

        private bool InSet(string set, int uid)
        {
            foreach (string range in set.Split(','))
            {
                string[] ends = range.Split(':');
                int low = ends[0] == "*" ? _lastUid : int.Parse(ends[0]);
                int high = ends.Length == 1 ? low : ends[1] == "*" ? int.MaxValue : int.Parse(ends[1]);
                if (uid >= Math.Min(low, high) && uid <= Math.Max(low, high))
                    return true;
            }
            return false;
        }

        private static string ReadLine(Stream stream)
        {
            MemoryStream line = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                line.WriteByte((byte)b);
            if (b < 0 && line.Length == 0)
                return null;
            return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
        }

        private void ServeHttp(Stream stream)
        {
            string request = ReadLine(stream) ?? "";
            while (!string.IsNullOrEmpty(ReadLine(stream)))
            {
            }

            Match match = Regex.Match(request, @"^GET /settings/muted\?mdn=([^& ]*)&token=([^& ]*) HTTP");
            User user = null;
            string status = "404 Not Found", content = "";
            lock (_lock)
            {
                if (match.Success && (!_users.TryGetValue(Key(Uri.UnescapeDataString(match.Groups[1].Value)), out user) || user.Token != Uri.UnescapeDataString(match.Groups[2].Value)))
                    status = "401 Unauthorized";
                else if (match.Success)
                {
                    status = "200 OK";
                    content = string.Join("\r\n", user.Muted);
                }
            }
            stream.Write(Encoding.UTF8.GetBytes("HTTP/1.0 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + Encoding.UTF8.GetByteCount(content) + "\r\n\r\n" + content));
            stream.Flush();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 993;
            string certificateFile = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "welnefen-imap-cert.der");
            IEnumerable<string> users = args.Skip(2).SelectMany(a => a.StartsWith("@") ? File.ReadAllLines(a.Substring(1)) : new[] { a });
            using (ImapServer server = new ImapServer(users, certificateFile, port))
            {
                server.Start();
                Console.WriteLine("WELNEFEN IMAP stand-in on 127.0.0.1:" + server.Port + ", certificate " + certificateFile);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
