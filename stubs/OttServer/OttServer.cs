// Stand-in for the OTT server (the "over the top" messaging server that Message+ reaches through
// VMAOTTManager for its OTT groups). HTTP on 127.0.0.1, state in memory, only the calls VMAOTTManager
// makes; every call names the caller's profile id and password (Basic authentication):
//   GET  /changes?since=T   the messages of the caller's groups stamped after T (server time, unix ms),
//                           with those groups and their members: {anchor, messages[], groups[]}
//   POST /messages          {groupId, clientMessageId, body, contents[]} -> {id, time}
//   POST /contents?name=N   the content's bytes -> {id};   GET /contents/{id} -> the bytes
//   POST /token             a new password and the time to renew it: {password, renewAfter}
// Start: dotnet run --project stubs/OttServer -- PORT [--user ID:PASSWORD:MDN]... [--group ID:MEMBER,MEMBER...]...
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs
{
    public sealed class OttServer : IDisposable
    {
        public sealed class User { public string Id, Password, Mdn; }

        public sealed class Group { public string Id; public List<string> Members = new List<string>(); }

        public sealed class Message { public string Id, GroupId, Sender, ClientMessageId, Body; public long Time; public List<string> Contents = new List<string>(); }

        private sealed class Content { public byte[] Data; public string Name, Mime; }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Content> _contents = new Dictionary<string, Content>();
        private long _lastTime;

        public Dictionary<string, User> Users { get; } = new Dictionary<string, User>();

        public Dictionary<string, Group> Groups { get; } = new Dictionary<string, Group>();

        public List<Message> Messages { get; } = new List<Message>();

        public OttServer(int port)
        {
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            var server = new OttServer(int.Parse(args[0]));
            for (int i = 1; i + 1 < args.Length; i += 2)
            {
                string[] parts = args[i + 1].Split(':');
                if (args[i] == "--user")
                    server.Users[parts[0]] = new User { Id = parts[0], Password = parts[1], Mdn = parts[2] };
                else if (args[i] == "--group")
                    server.Groups[parts[0]] = new Group { Id = parts[0], Members = parts[1].Split(',').ToList() };
            }
            server.Start();
            Console.WriteLine("OTT server on 127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await _listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Serve(context));
                }
            });
        }

        public void Dispose()
        {
            _listener.Close();
        }

        /// <summary>A message as a member posts it: stamped with the server's time, which only grows.</summary>
        public Message Post(string sender, string groupId, string clientMessageId, string body, IEnumerable<string> contents)
        {
            lock (this)
            {
                Message message = Messages.FirstOrDefault(m => m.Sender == sender && m.ClientMessageId == clientMessageId);
                if (message == null)
                {
                    _lastTime = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), _lastTime + 1);
                    message = new Message { Id = Guid.NewGuid().ToString("N"), GroupId = groupId, Sender = sender, ClientMessageId = clientMessageId, Body = body, Time = _lastTime, Contents = contents.ToList() };
                    Messages.Add(message);
                }
                return message;
            }
        }

        public string PutContent(byte[] data, string name, string mime)
        {
            lock (this)
            {
                string id = Guid.NewGuid().ToString("N");
                _contents[id] = new Content { Data = data, Name = name, Mime = mime };
                return id;
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            int status = 200;
            byte[] reply = Array.Empty<byte>();
            string type = "application/json";
            try
            {
                User user = Authenticate(request);
                string path = request.Url.AbsolutePath;
                lock (this)
                {
                    if (user == null)
                        status = 401;
                    else if (request.HttpMethod == "GET" && path == "/changes")
                        reply = Json(Changes(user, long.Parse(request.QueryString["since"] ?? "0")));
                    else if (request.HttpMethod == "POST" && path == "/messages")
                    {
                        JsonNode sent = JsonNode.Parse(request.InputStream);
                        Group group = Groups.GetValueOrDefault((string)sent["groupId"] ?? "");
                        List<string> contents = sent["contents"].AsArray().Select(c => (string)c).ToList();
                        if (group == null || !group.Members.Contains(user.Id) || contents.Any(c => !_contents.ContainsKey(c)))
                            status = 403;
                        else
                        {
                            Message message = Post(user.Id, group.Id, (string)sent["clientMessageId"], (string)sent["body"], contents);
                            reply = Json(new JsonObject { ["id"] = message.Id, ["time"] = message.Time });
                        }
                    }
                    else if (request.HttpMethod == "POST" && path == "/contents")
                    {
                        var data = new MemoryStream();
                        request.InputStream.CopyTo(data);
                        reply = Json(new JsonObject { ["id"] = PutContent(data.ToArray(), request.QueryString["name"], request.ContentType) });
                    }
                    else if (request.HttpMethod == "GET" && path.StartsWith("/contents/") && _contents.TryGetValue(path.Substring(10), out Content content))
                    {
                        reply = content.Data;
                        type = content.Mime;
                    }
                    else if (request.HttpMethod == "POST" && path == "/token")
                    {
                        user.Password = Guid.NewGuid().ToString("N");
                        reply = Json(new JsonObject { ["password"] = user.Password, ["renewAfter"] = DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeMilliseconds() });
                    }
                    else
                        status = 404;
                }
            }
            catch (Exception)
            {
                status = 400;
            }
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        private User Authenticate(HttpListenerRequest request)
        {
            string header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Basic "))
                return null;
            string[] credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(':', 2);
            lock (this)
            {
                User user = Users.GetValueOrDefault(credentials[0]);
                return user != null && credentials.Length == 2 && user.Password == credentials[1] ? user : null;
            }
        }

        private JsonObject Changes(User user, long since)
        {
            List<Message> changed = Messages.Where(m => m.Time > since && Groups[m.GroupId].Members.Contains(user.Id)).OrderBy(m => m.Time).ToList();
            var messages = new JsonArray(changed.Select(m => (JsonNode)new JsonObject
            {
                ["id"] = m.Id, ["groupId"] = m.GroupId, ["sender"] = m.Sender, ["clientMessageId"] = m.ClientMessageId, ["body"] = m.Body, ["time"] = m.Time,
                ["contents"] = new JsonArray(m.Contents.Select(c => (JsonNode)new JsonObject { ["id"] = c, ["name"] = _contents[c].Name, ["mime"] = _contents[c].Mime, ["size"] = _contents[c].Data.Length }).ToArray())
            }).ToArray());
            var groups = new JsonArray(changed.Select(m => m.GroupId).Distinct().Select(g => (JsonNode)new JsonObject
            {
                ["id"] = g, ["creator"] = Groups[g].Members[0],
                ["profiles"] = new JsonArray(Groups[g].Members.Select(p => (JsonNode)new JsonObject { ["id"] = p, ["mdn"] = Users[p].Mdn }).ToArray())
            }).ToArray());
            return new JsonObject { ["anchor"] = changed.Count > 0 ? changed[^1].Time : since, ["messages"] = messages, ["groups"] = groups };
        }

        private static byte[] Json(JsonNode node)
        {
            return Encoding.UTF8.GetBytes(node.ToJsonString());
        }
    }
}
