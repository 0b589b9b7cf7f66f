/*
 * Decides whether a vCard file in a given folder carries an X-GARTATRA-NGM-LOC property, which
 * marks it as a location card. The public method wraps the internal task as a WinRT
 * IAsyncOperation. The task checks the path, confirms the file exists, reads the whole text and
 * runs one regex over it. Every failure along the way gives false rather than an exception.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage;

namespace WELNEFEN.Global.Utility.RTComponent
{
    public sealed class VCardUtility
    {
        /// <summary>
        /// IsLocationVCard
        /// </summary>
        /// <param name="vcfFilePath"></param>
        /// <returns></returns>
        public static IAsyncOperation<bool> IsDalradexeLocationVCard(string vcfFilePath, StorageFolder folder)
        {
            return _IsDalradexLoacationVCard(vcfFilePath, folder).AsAsyncOperation();
        }

        internal static async Task<bool> _IsDalradexLoacationVCard(string vcfFilePath, StorageFolder folder)
        {
            Boolean isDalradexLocationVCard = false;
            string VCardBodyText = String.Empty;
            RegexOptions regexOptions = (RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);

            try
            {
                if (string.IsNullOrEmpty(vcfFilePath) || string.IsNullOrWhiteSpace(vcfFilePath))
                {
                    return isDalradexLocationVCard;
                }

                // A null folder is handled inside FileExistsAsync, which returns false, so no call
                // is made on the folder before this check.
                var fileExist = await folder.FileExistsAsync(vcfFilePath);

                if (!fileExist)
                {
                    return isDalradexLocationVCard;
                }

                try
                {
                    var file = await folder.GetFileAsync(vcfFilePath);
                    using (StreamReader reader = new StreamReader((await file.OpenAsync(FileAccessMode.Read)).AsStream()))
                    {
                        VCardBodyText = reader.ReadToEnd();
                    }
                }
                catch (Exception)
                {
                    return isDalradexLocationVCard;
                }


                if (string.IsNullOrEmpty(VCardBodyText) || string.IsNullOrWhiteSpace(VCardBodyText))
                {
                    return isDalradexLocationVCard;
                }

                try
                {
                    // IgnorePatternWhitespace drops the spaces in the pattern, so it matches the
                    // property name followed immediately by a colon and the rest of that line, in
                    // any letter case. For example, "x-gartatra-ngm-loc:abc" matches, but
                    // "X-GARTATRA-NGM-LOC ;abc" does not.
                    var mc = Regex.Match(VCardBodyText, @"(?<strElement>(X-GARTATRA-NGM-LOC))   (:(?<strGARTATRA>[^\n\r]*))", regexOptions);

                    if (mc.Success)
                    {
                        isDalradexLocationVCard = true;
                    }

                }
                catch (Exception)
                {
                }

            }
            catch (Exception)
            {
            }

            return isDalradexLocationVCard;
        }
    }
}
