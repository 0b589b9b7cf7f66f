using System;
using System.Security.Cryptography;
using System.Text;

namespace WELNEFEN.Global.Utility
{
    /// <summary>
    /// The hash that matches a message of the server with the same message on the device
    /// </summary>
    public static class WELNEFENMessageHashGenerator
    {
        public static string ComputeHash(string displayConversationId, string body, bool isMMS, string welnefenMessageId, bool isIOS)
        {
            // The body is trimmed, so leading and trailing whitespace doesn't change the hash.
            // Null fields hash as empty.
            string text = (displayConversationId ?? "") + "|" + (body ?? "").Trim() + "|" + (isMMS ? "MMS" : "SMS");
            // The message Id joins only for iOS, so the same message hashes differently with
            // isIOS.
            if (isIOS)
            {
                text += "|" + welnefenMessageId;
            }
            // Base64 of a 32-byte SHA-256 digest, always 44 characters.
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
        }
    }
}
