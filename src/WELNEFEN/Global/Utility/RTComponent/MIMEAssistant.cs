/*
 * Maps between MIME type strings, attachment kinds, file extensions and file names for message
 * attachments. GetMessageAttachmentType classifies a MIME string into an AttachmentType, and
 * GetMimeTypeFromMessageAttachmentType goes the other way, giving a fixed vCard type or passing
 * the caller's header through. GetExtension and GetMimeType are near-inverse lookup chains built
 * from substring tests where the first matching test wins, so the order of the tests decides the
 * result. GetFileNameWithExtension combines GetExtension with a file name to replace the name's
 * extension. All members are static and keep no state.
 */
using System;
using WELNEFEN.Global.Common.Enums;




namespace WELNEFEN.Global.Utility.RTComponent
{
    public sealed class MIMEAssistant
    {
        /// <summary>
        /// Get Message Attachment Type string source
        /// </summary>
        /// <param name="mimeTypeString"></param>
        /// <returns></returns>
        public static AttachmentType GetMessageAttachmentType(string mimeTypeString)
        {
            try
            {
                if (!string.IsNullOrEmpty(mimeTypeString))
                {
                    // These are ordinal, case-sensitive substring checks taken in order, and the
                    // first hit wins. For example, "image/png" gives AttachmentPicture, while
                    // "IMAGE/PNG" matches nothing and ends as AttachmentNone.
                    if (mimeTypeString.Contains("image"))
                    {
                        return AttachmentType.AttachmentPicture;
                    }
                    else if (mimeTypeString.Contains("audio"))
                    {
                        return AttachmentType.AttachmentAudio;
                    }
                    else if (mimeTypeString.Contains("video"))
                    {
                        return AttachmentType.AttachmentVideo;
                    }
                    else if (mimeTypeString.Contains("Location-vCard"))
                    {
                        return AttachmentType.AttachmentLocationMessage;
                    }
                    else if (mimeTypeString.Contains("x-vcard") || mimeTypeString.Contains("x-vCard"))
                    {
                        return AttachmentType.AttachmentVCard;
                    }
                    else if (mimeTypeString.Contains("plain"))
                    {
                        return AttachmentType.AttachmentPlain;
                    }

                    return AttachmentType.AttachmentNone;
                }
                
                return AttachmentType.AttachmentNone;
            }
            catch (Exception)
            {

            }

            return AttachmentType.AttachmentNone;
        }

        public static string GetMimeTypeFromMessageAttachmentType(AttachmentType item, string mimeHeader)
        {
            string mimeTypeString = String.Empty;

            // Location messages and both vCard kinds are all sent as text/x-vcard. Media kinds
            // reuse the caller's mimeHeader unchanged, which may be null or empty. Every other
            // kind yields an empty string.
            switch (item)
            {
                case AttachmentType.AttachmentLocationMessage:
                case AttachmentType.AttachmentVCard:
                case AttachmentType.AttachVCard:
                    {
                        mimeTypeString = "text/x-vcard";
                    }
                    break;
                case AttachmentType.AttachmentVideo:
                case AttachmentType.AttachmentPicture:
                case AttachmentType.AttachPhoto:
                case AttachmentType.AttachmentAudio:
                case AttachmentType.AttachVoice:
                    {
                        mimeTypeString = mimeHeader;
                    }
                    break;
                default:
                    {
                        mimeTypeString = string.Empty;
                    }
                    break;
            }

            return mimeTypeString;
        }

		public static string GetExtension(string mimeType)
		{
			string strExtension = "";

			//Precondition
			if (string.IsNullOrEmpty(mimeType) || string.IsNullOrEmpty(mimeType.Trim()))
			{
				// Whitespace-only input is rejected here too, since the Trim check catches what
				// IsNullOrEmpty alone lets through.
				throw new ArgumentNullException("mimeType", "Value cannot be null or empty");
			}

			// Lower-casing makes the later tests case-insensitive, so "Image/JPEG; name=a" becomes
			// "image/jpeg; name=a" and yields ".jpg". Parameters after the type do not stop a
			// match, because Contains is used.
			mimeType = mimeType.ToLower();

			if (mimeType.Contains("image/jpeg"))
			{
				strExtension = ".jpg";
				return strExtension;
			}

			if (mimeType.Contains("image/jpg"))
			{
				strExtension = ".jpg";
				return strExtension;
			}


			if (mimeType.Contains("image/png"))
			{
				strExtension = ".png";
				return strExtension;
			}

			if (mimeType.Contains("image/bmp"))
			{
				strExtension = ".bmp";
				return strExtension;
			}

			if (mimeType.Contains("image/gif"))
			{
				strExtension = ".gif";
				return strExtension;
			}

			if (mimeType.Contains("image/x-icon"))
			{
				strExtension = ".ico";
				return strExtension;
			}

			if (mimeType.Contains("image/tiff"))
			{
				strExtension = ".tiff";
				return strExtension;
			}

			if (mimeType.Contains("audio/x-ms-wma") || mimeType.Contains("audio/ms-wma"))
			{
				strExtension = ".wma";
				return strExtension;
			}

			if (mimeType.Contains("audio/x-wav") || mimeType.Contains("audio/wav"))
			{
				strExtension = ".wav";
				return strExtension;
			}

			// The mpeg3 variants are tested before the audio/mpeg block because "audio/mpeg3" also
			// contains "audio/mpeg" and would otherwise come out as ".mp2".
			if (mimeType.Contains("audio/mpeg3") ||
				mimeType.Contains("audio/x-mpeg-3") ||
				mimeType.Contains("audio/mp3"))
			{
				strExtension = ".mp3";
				return strExtension;
			}

			if (mimeType.Contains("audio/mpeg") ||
				mimeType.Contains("audio/x-mpeg") ||
				mimeType.Contains("audio/mpga"))
			{
				strExtension = ".mp2";
				return strExtension;
			}

			if (mimeType.Contains("application/cdf") || mimeType.Contains("application/x-cdf"))
			{
				strExtension = ".cda";
				return strExtension;
			}

			if (mimeType.Contains("audio/mp4"))
			{
				strExtension = ".m4a";
				return strExtension;
			}

			if (mimeType.Contains("audio/aac") || mimeType.Contains("audio/x-aac"))
			{
				strExtension = ".aac";
				return strExtension;
			}

			if (mimeType.Contains("audio/flac") || mimeType.Contains("audio/x-flac"))
			{
				strExtension = ".flac";
				return strExtension;
			}

			if (mimeType.Contains("audio/amr"))
			{
				strExtension = ".amr";
				return strExtension;
			}

			if (mimeType.Contains("audio/aiff") || mimeType.Contains("audio/aifc") || mimeType.Contains("audio/x-aiff"))
			{
				strExtension = ".aiff";
				return strExtension;
			}

			if (mimeType.Contains("audio/3gp"))
			{
				strExtension = ".3gp";
				return strExtension;
			}

			if (mimeType.Contains("audio/x-aac"))
			{
				strExtension = ".aac";
				return strExtension;
			}

			if (mimeType.Contains("video/x-ms-video"))
			{
				strExtension = ".asf";
				return strExtension;
			}

			if (mimeType.Contains("video/x-ms-wmv"))
			{
				strExtension = ".wmv";
				return strExtension;
			}

			// Any octet-stream type yields ".wm", the reverse of the ".wm" rule in GetMimeType.
			if (mimeType.Contains("application/octet-stream"))
			{
				strExtension = ".wm";
				return strExtension;
			}

			if (mimeType.Contains("video/x-msvideo") || mimeType.Contains("video/avi") || mimeType.Contains("video/video/msvideo"))
			{
				strExtension = ".avi";
				return strExtension;
			}

			if (mimeType.Contains("video/mpeg"))
			{
				strExtension = ".mpeg";
				return strExtension;
			}

			if (mimeType.Contains("video/quicktime"))
			{
				strExtension = ".mov";
				return strExtension;
			}

			if (mimeType.Contains("video/mp4"))
			{
				strExtension = ".mp4";
				return strExtension;
			}

			if (mimeType.Contains("video/x-m4v"))
			{
				strExtension = ".m4v";
				return strExtension;
			}

			// The 3gpp2 test must come before the 3gp test, since "video/3gpp2" contains
			// "video/3gp" and would otherwise give ".3gp".
			if (mimeType.Contains("video/3gpp2"))
			{
				strExtension = ".3gpp2";
				return strExtension;
			}

			if (mimeType.Contains("video/3gp"))
			{
				strExtension = ".3gp";
				return strExtension;
			}

			if (mimeType.Contains("video/x-matroska"))
			{
				strExtension = ".mkv";
				return strExtension;
			}

			// Location cards share the ".vcf" extension with ordinary vCards. An unmatched type
			// falls through and returns an empty string, which GetFileNameWithExtension treats as
			// no extension.
			if (mimeType.Contains("video/x-vcard") ||
				mimeType.Contains("video/x-vCard") ||
				mimeType.Contains("text/x-vcard") ||
				mimeType.Contains("text/x-vCard") ||
				mimeType.Contains("location-vcard"))
			{
				strExtension = ".vcf";
				return strExtension;
			}

			return strExtension;
		}

		public static string GetMimeType(string fileName)
		{
			//Precondition
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(fileName.Trim()))
			{
				throw new ArgumentNullException("fileName", "Value cannot be null or empty");
			}

			// The name is lower-cased and searched for each extension anywhere in it, not just at
			// the end, so the earliest test in this chain wins. For example, "a.jpg.png" gives
			// image/jpeg, and so does "x.jpg.bak".
			fileName = fileName.ToLower();

			string strMimeType = "";

			if (fileName.Contains(".jpg") ||
				fileName.Contains(".jpeg") ||
				fileName.Contains(".jpe"))
			{
				strMimeType = "image/jpeg";
				return strMimeType;
			}

			if (fileName.Contains(".png"))
			{
				strMimeType = "image/png";
				return strMimeType;
			}

			if (fileName.Contains(".bmp"))
			{
				strMimeType = "image/bmp";
				return strMimeType;
			}

			if (fileName.Contains(".gif"))
			{
				strMimeType = "image/gif";
				return strMimeType;
			}

			if (fileName.Contains(".ico"))
			{
				strMimeType = "image/x-icon";
				return strMimeType;
			}

			if (fileName.Contains(".tif") || fileName.Contains(".tiff"))
			{
				strMimeType = "image/tiff";
				return strMimeType;
			}

			if (fileName.Contains(".wma"))
			{
				strMimeType = "audio/x-ms-wma";
				return strMimeType;
			}

			if (fileName.Contains(".wav"))
			{
				strMimeType = "audio/x-wav";
				return strMimeType;
			}

			if (fileName.Contains(".mp3"))
			{
				strMimeType = "audio/mp3";
				return strMimeType;
			}

			// Audio MPEG is tested before the video MPEG block because ".mpga" contains ".mpg" and
			// would otherwise be reported as video/mpeg.
			if (fileName.Contains(".mp2") ||
				fileName.Contains(".mpa") ||
				fileName.Contains(".mpga"))
			{
				strMimeType = "audio/mpeg";
				return strMimeType;
			}

			if (fileName.Contains(".cda"))
			{
				strMimeType = "application/cdf";
				return strMimeType;
			}

			if (fileName.Contains(".m4a"))
			{
				strMimeType = "audio/mp4";
				return strMimeType;
			}

			if (fileName.Contains(".aac"))
			{
				strMimeType = "audio/x-aac";
				return strMimeType;
			}

			if (fileName.Contains(".flac"))
			{
				strMimeType = "audio/flac";
				return strMimeType;
			}

			if (fileName.Contains(".amr"))
			{
				strMimeType = "audio/amr";
				return strMimeType;
			}

			if (fileName.Contains(".aif") || fileName.Contains(".aiff") || fileName.Contains(".aifc"))
			{
				strMimeType = "audio/x-aiff";
				return strMimeType;
			}

			if (fileName.Contains(".asf"))
			{
				strMimeType = "video/x-ms-video";
				return strMimeType;
			}

			// The ".wmv" test must stay before the ".wm" test, since every ".wmv" name also
			// contains ".wm". Otherwise "clip.wmv" would become application/octet-stream.
			if (fileName.Contains(".wmv"))
			{
				strMimeType = "video/x-ms-wmv";
				return strMimeType;
			}

			if (fileName.Contains(".wm"))
			{
				strMimeType = "application/octet-stream";
				return strMimeType;
			}

			if (fileName.Contains(".avi"))
			{
				strMimeType = "video/x-msvideo";
				return strMimeType;
			}

			if (fileName.Contains(".mpeg") ||
				fileName.Contains(".mpg") ||
				fileName.Contains(".m1v") ||
				fileName.Contains(".m2ts") ||
				fileName.Contains(".mpe") ||
				fileName.Contains(".mpv2"))
			{
				strMimeType = "video/mpeg";
				return strMimeType;
			}

			if (fileName.Contains(".mov") ||
			   fileName.Contains(".qt") ||
			   fileName.Contains(".movie"))
			{
				strMimeType = "video/quicktime";
				return strMimeType;
			}

			if (fileName.Contains(".mp4"))
			{
				strMimeType = "video/mp4";
				return strMimeType;
			}

			if (fileName.Contains(".m4v"))
			{
				strMimeType = "video/x-m4v";
				return strMimeType;
			}

			// The 3gpp2 forms are checked before ".3gp", which both ".3gpp2" and ".3gp2" contain.
			if (fileName.Contains(".3gpp2") || fileName.Contains(".3g2") || fileName.Contains(".3gp2"))
			{
				strMimeType = "video/3gpp2";
				return strMimeType;
			}

			if (fileName.Contains(".3gp") || fileName.Contains(".3gpp"))
			{
				strMimeType = "video/3gp";
				return strMimeType;
			}

			if (fileName.Contains(".mkv"))
			{
				strMimeType = "video/x-matroska";
				return strMimeType;
			}

			if (fileName.Contains(".vcf"))
			{
				strMimeType = "text/x-vcard";
				return strMimeType;
			}

			// No match returns an empty string rather than a default type.
			return strMimeType;
		}
		/// <summary>
		/// If either argument is null or empty, the name is returned untouched. Otherwise
		/// Path.GetFileNameWithoutExtension drops any directory and the last extension, and the
		/// extension from GetExtension is appended, so ("files/pic.dat", "image/png") gives
		/// "pic.png". An unknown MIME type returns the original name, directory included. A
		/// whitespace-only MIME type reaches GetExtension and throws ArgumentNullException.
		/// </summary>
		public static string GetFileNameWithExtension(string fileName, string mimeTypeString)
		{
			var appendFileName = fileName;

			if (!string.IsNullOrEmpty(mimeTypeString) && !string.IsNullOrEmpty(fileName))
			{
				//generate attachment name
				var strfileFormat = GetExtension(mimeTypeString);
				
				var filename = System.IO.Path.GetFileNameWithoutExtension(fileName);

				if (!string.IsNullOrEmpty(strfileFormat))
					appendFileName = filename + strfileFormat;
			}

			return appendFileName;
		}
	}
}
