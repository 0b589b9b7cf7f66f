using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace WELNEFEN.Global.Utility
{
    public static partial class CommonUtility
    {
        private const string KeyFileName = "datakey.bin";

        /// <summary>
        /// The key of the stored secrets: 32 random bytes kept in the app's local folder.
        /// </summary>
        private static byte[] GetDataKey()
        {
            string path = Path.Combine(GlobalConstants.WELNEFENRootFolder.Path, KeyFileName);
            // Keeps two first callers from each writing a different key.
            lock (KeyFileName)
            {
                // Made on first use. Replacing or losing the file makes every value encrypted with
                // the old key undecryptable.
                if (!File.Exists(path))
                {
                    File.WriteAllBytes(path, RandomNumberGenerator.GetBytes(32));
                }
                return File.ReadAllBytes(path);
            }
        }

        /// <summary>
        /// AES-GCM with the local key; the result is base64 of nonce, tag and cipher text.
        /// </summary>
        public static Task<string> EncryptDataAsync(string data)
        {
            return Task.Run(() =>
            {
                // Null and empty are returned as given, not encrypted.
                if (string.IsNullOrEmpty(data))
                    return data;

                byte[] plain = Encoding.UTF8.GetBytes(data);
                // A new 12-byte nonce on every call, so the same text encrypts differently each
                // time.
                byte[] nonce = RandomNumberGenerator.GetBytes(AesGcm.NonceByteSizes.MaxSize);
                byte[] tag = new byte[AesGcm.TagByteSizes.MaxSize];
                byte[] cipher = new byte[plain.Length];
                using (AesGcm aes = new AesGcm(GetDataKey(), tag.Length))
                {
                    aes.Encrypt(nonce, plain, cipher, tag);
                }
                // Layout is 12 nonce bytes, 16 tag bytes, then cipher text. A 5-byte text gives 33
                // bytes, 44 base64 characters.
                byte[] result = new byte[nonce.Length + tag.Length + cipher.Length];
                nonce.CopyTo(result, 0);
                tag.CopyTo(result, nonce.Length);
                cipher.CopyTo(result, nonce.Length + tag.Length);
                return Convert.ToBase64String(result);
            });
        }

        public static Task<string> DecryptDataAsync(string data)
        {
            return Task.Run(() =>
            {
                if (string.IsNullOrEmpty(data))
                    return data;

                byte[] stored = Convert.FromBase64String(data);
                int nonceLength = AesGcm.NonceByteSizes.MaxSize, tagLength = AesGcm.TagByteSizes.MaxSize;
                // Must follow the encrypt layout. Input under 28 bytes gives a negative length and
                // throws.
                byte[] plain = new byte[stored.Length - nonceLength - tagLength];
                using (AesGcm aes = new AesGcm(GetDataKey(), tagLength))
                {
                    // Throws a CryptographicException when the key or any stored byte differs.
                    aes.Decrypt(stored.AsSpan(0, nonceLength), stored.AsSpan(nonceLength + tagLength), stored.AsSpan(nonceLength, tagLength), plain);
                }
                return Encoding.UTF8.GetString(plain);
            });
        }

        /// <summary>
        /// The content type of a plain text message: general text, unknown when it has no body.
        /// </summary>
        public static Global.Common.Enums.MessageContentType GetMessageContentType(string body)
        {
            // Only Unknown and General are ever returned.
            return string.IsNullOrEmpty(body) ? Global.Common.Enums.MessageContentType.Unknown : Global.Common.Enums.MessageContentType.General;
        }
    }
}
