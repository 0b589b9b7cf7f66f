using System;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using WELNEFEN.DB.Manager.Helper;
using WELNEFEN.Global.Log;

namespace WELNEFEN.Ott.Client
{
    /// <summary>
    /// The OTT profile's standing with the OTT server
    /// </summary>
    public sealed class OTTProvisioning
    {
        private static Logger Log = new Logger(LoggerSessionType.Sync);

        /// <summary>
        /// Renews the OTT password with the current one: the new password (kept as the login token)
        /// and the time to renew it next (PasswordRenewAfterTime, unix ms) are stored
        /// </summary>
        public async Task<bool> RenewOTTToken()
        {
            try
            {
                // The request has no body: SendAsync sends the current LoginToken as the
                // credentials, so it is still needed here.
                using (HttpResponseMessage response = await VMAOTTManager.SendAsync(HttpMethod.Post, "token", null))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        Log.LogMessage("OTTProvisioning => the OTT server refused to renew the token: " + (int)response.StatusCode, LoggerType.ERROR);
                        return false;
                    }

                    // A body that is not JSON, or a missing renewAfter, throws and ends in the
                    // catch with false.
                    JsonNode token = JsonNode.Parse(await response.Content.ReadAsStringAsync());
                    UserSettingsImpl.LoginToken = (string)token["password"];
                    // LoginToken is already written at this point, so a failed cast here keeps the
                    // new password with the old renewal time.
                    UserSettingsImpl.PasswordRenewAfterTime = (long)token["renewAfter"];
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
                return false;
            }
        }
    }
}
