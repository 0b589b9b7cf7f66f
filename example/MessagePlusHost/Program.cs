// The start: does the host's part (what Windows does for the app) and no more. It registers the app
// service and the background tasks with the Windows stand-in, then reads typed commands:
//   provision MDN TOKEN                 the product's own provisioning (UserSettingsImpl.SetAppDefaultValuesAfterProvision)
//   ott PROFILEID HOST PORT             the foreground app's OTT provisioning: the OTT profile and this device (EnrollmentInfo), IsOTTProvisioned,
//                                       OTTFullSyncBeginTime and the OTT server's host and port (plain HTTP) in the OTT settings
//   Command=X Key=Value ...             an app-service message as the foreground app sends it, e.g.
//                                       Command=InitAppService MDN=+12015550101 LOGIN_TOKEN=t1 SERVER_URL=messages.example SERVER_PORT=993
//   compose TO TEXT...                  the foreground app stores an outgoing message and its send event (prints EventId)
//   chat FROM TEXT...                   a chat message arrives on the device (runs ChatMessageNotificationTask)
//   push CONTENT...                     a push notification arrives (runs SyncBackgroundWorker)
//   background                          Windows runs the background task SyncBackgroundTask
//   quit
// Every response, every callback of the service and every toast is printed.
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;
using Windows.ApplicationModel.Background;
using Windows.ApplicationModel.Chat;
using Windows.Foundation.Collections;
using Windows.Networking.PushNotifications;

namespace MessagePlusHost
{
    public static class Program
    {
        private static AppServiceConnection connection;

        public static async Task Main(string[] args)
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WINDOWS_HOSTS")))
            {
                Environment.SetEnvironmentVariable("WINDOWS_HOSTS", "messages.example=127.0.0.1");
            }
            // These names are the keys that RunAsync and the app-service connections use below. A
            // task is reached only when the name matches exactly.
            BackgroundTaskRegistry.RegisterAppService("Dalradex-MessagePlus-SyncAppService", typeof(WELNEFEN.AppServices.SyncAppService));
            BackgroundTaskRegistry.Register("WELNEFEN.BT.ElraRo.ChatMessageNotificationTask", typeof(WELNEFEN.BT.ElraRo.ChatMessageNotificationTask));
            BackgroundTaskRegistry.Register("App.SyncBackgroundTask2.SyncBackgroundWorker", typeof(App.SyncBackgroundTask2.SyncBackgroundWorker));
            BackgroundTaskRegistry.Register("App.SyncBackgroundTask2.SyncBackgroundTask", typeof(App.SyncBackgroundTask2.SyncBackgroundTask));
            // The schema is created before any command reads or writes the database.
            WELNEFEN.DB.Manager.DatabaseManager.CreateSchema();
            Console.WriteLine("Message+ host: local folder " + Windows.Storage.ApplicationData.Current.LocalFolder.Path);

            string line;
            // The loop ends on "quit" or when input runs out (ReadLine returns null).
            while ((line = Console.ReadLine()) != null)
            {
                // Repeated spaces give no empty words. Message text rejoined from these words
                // therefore has single spaces only.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    switch (words[0].ToLowerInvariant())
                    {
                        case "quit":
                            return;
                        case "provision":
                            // The words go in as TOKEN then MDN, the reverse of the typed order. A
                            // missing word throws IndexOutOfRangeException, which the catch below
                            // prints.
                            Console.WriteLine("provisioned: " + WELNEFEN.DB.Manager.Helper.UserSettingsImpl.SetAppDefaultValuesAfterProvision(words[2], words[1], "host", "1.0"));
                            break;
                        case "ott":
                            // The device record carries the same OTT profile id as the enrollment,
                            // with DeviceId "host".
                            Console.WriteLine("ott provisioned: " + WELNEFEN.DB.Manager.Query.EnrollmentInfoDbOperations.TransInsertEnrollmentInfo(new WELNEFEN.DB.Manager.Tables.EnrollmentInfo
                            {
                                OTTProfileId = words[1], IgnoreProp_Devices = new[] { new WELNEFEN.DB.Manager.Tables.DeviceRecord { DeviceId = "host", OTTProfileId = words[1] } }
                            }));
                            WELNEFEN.DB.Manager.Helper.UserSettingsImpl.IsOTTProvisioned = true;
                            // Unix milliseconds. SyncBackgroundWorker runs the OTT partial sync
                            // only when this value is above 0.
                            WELNEFEN.DB.Manager.Helper.UserSettingsImpl.OTTFullSyncBeginTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                            WELNEFEN.DB.Manager.Helper.OttSettings.OTTAPIBrokerHostURI = words[2];
                            // A non-numeric port throws FormatException here, after the
                            // enrollment, the flags and the host have already been written.
                            WELNEFEN.DB.Manager.Helper.OttSettings.OTTBrokerHostPort = int.Parse(words[3]);
                            // The broker channel is plain, not secured.
                            WELNEFEN.DB.Manager.Helper.OttSettings.OTTIsBrokerChannelSecured = false;
                            break;
                        case "chat":
                            // The message is addressed to the current MDN. It is saved before the
                            // task runs, so the task finds it in the store.
                            var message = new ChatMessage { From = words[1], Body = string.Join(" ", words.Skip(2)), IsIncoming = true, LocalTimestamp = DateTimeOffset.Now };
                            message.Recipients.Add(WELNEFEN.DB.Manager.Helper.UserSettingsImpl.MDN);
                            await (await ChatMessageManager.RequestStoreAsync()).SaveMessageAsync(message);
                            await BackgroundTaskRegistry.RunAsync("WELNEFEN.BT.ElraRo.ChatMessageNotificationTask", new ChatMessageNotificationTriggerDetails(message));
                            Console.WriteLine("chat message " + message.Id + " delivered");
                            break;
                        case "compose":
                            // The conversation id is built from the MDN (passed twice) and the
                            // single recipient. LocalMessageId is the link between the message,
                            // its mapping row and the send event.
                            var outgoing = new WELNEFEN.DB.Manager.Tables.MessageRecord
                            {
                                Body = string.Join(" ", words.Skip(2)), Sender = WELNEFEN.DB.Manager.Helper.UserSettingsImpl.MDN, ToAddress = words[1], LocalMessageId = Guid.NewGuid().ToString("N"),
                                CreatedOn = DateTimeOffset.Now, IgnoreProp_DisplayConversationId = WELNEFEN.Global.Utility.RTComponent.ComponentUtility.BuildConversationID(WELNEFEN.DB.Manager.Helper.UserSettingsImpl.MDN, WELNEFEN.DB.Manager.Helper.UserSettingsImpl.MDN, new[] { words[1] })
                            };
                            // The returned row id becomes MessageId on the event below.
                            int messageId = WELNEFEN.DB.Manager.Query.MessageDbOperation.TransInsertMessage(outgoing, new WELNEFEN.DB.Manager.Tables.MessageMappingRecord { LocalMessageId = outgoing.LocalMessageId }, null, null, null);
                            Console.WriteLine("EventId=" + WELNEFEN.DB.Manager.Query.EventQueueOperations.InsertEvent(new WELNEFEN.DB.Manager.Tables.EventQueueRecord { ActionType = WELNEFEN.Global.Common.Enums.EventActionType.MessageSend, MessageId = messageId, LocalMessageId = outgoing.LocalMessageId }));
                            break;
                        case "push":
                            await BackgroundTaskRegistry.RunAsync("App.SyncBackgroundTask2.SyncBackgroundWorker", new RawNotification(string.Join(" ", words.Skip(1))));
                            Console.WriteLine("push notification handled");
                            break;
                        case "background":
                            await BackgroundTaskRegistry.RunAsync("App.SyncBackgroundTask2.SyncBackgroundTask", null);
                            Console.WriteLine("background task done");
                            break;
                        default:
                            // Any other first word is read as the start of a Key=Value app-service
                            // message.
                            await SendAsync(words);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
            }
        }

        /// <summary>Sends Key=Value words as one app-service message, opening the connection first.</summary>
        private static async Task SendAsync(string[] words)
        {
            // The connection is opened once and reused. ServiceClosed clears it, so the next
            // message opens a new one.
            if (connection == null)
            {
                connection = new AppServiceConnection { AppServiceName = "Dalradex-MessagePlus-SyncAppService" };
                connection.RequestReceived += (sender, e) => Console.WriteLine("callback: " + Format(e.Request.Message));
                connection.ServiceClosed += (sender, e) => { Console.WriteLine("service closed: " + e.Status); connection = null; };
                Console.WriteLine("open: " + await connection.OpenAsync());
            }
            var message = new ValueSet();
            foreach (string word in words)
            {
                // Only the first '=' splits, so "A=b=c" gives key A and value "b=c".
                int equals = word.IndexOf('=');
                // Words without '=' or with an empty key ("=x") are dropped. Every value is sent
                // as a string, so SERVER_PORT=993 arrives as "993", not as the int 993 that
                // SyncBackgroundWorker sends.
                if (equals > 0)
                {
                    message[word.Substring(0, equals)] = word.Substring(equals + 1);
                }
            }
            AppServiceResponse response = await connection.SendMessageAsync(message);
            Console.WriteLine("response: " + response.Status + " " + Format(response.Message));
        }

        private static string Format(ValueSet values)
        {
            // A null ValueSet prints as an empty string.
            return values == null ? "" : string.Join(" ", values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}
