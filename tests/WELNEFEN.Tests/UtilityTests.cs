using System.Text;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Common.RTComponent;
using WELNEFEN.Global.Utility.RTComponent;
using Windows.Storage;
using WELNEFENUtilities;
using Xunit;

namespace WELNEFEN.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void MimeTypesExtensionsAndAttachmentTypes()
        {
            // Extension lookup ignores case: "JPG" still maps.
            Assert.Equal("image/jpeg", MIMEAssistant.GetMimeType("Photo.JPG"));
            Assert.Equal("text/x-vcard", MIMEAssistant.GetMimeType("card.vcf"));
            Assert.Equal(".mp4", MIMEAssistant.GetExtension("video/mp4"));
            // The extension is replaced to match the MIME type.
            Assert.Equal("clip.3gp", MIMEAssistant.GetFileNameWithExtension("clip.bin", "video/3gpp"));
            Assert.Equal(AttachmentType.AttachmentLocationMessage, MIMEAssistant.GetMessageAttachmentType("text/Location-vCard"));
            Assert.Equal(AttachmentType.AttachmentVCard, MIMEAssistant.GetMessageAttachmentType("text/x-vcard"));
            Assert.Equal(AttachmentType.AttachmentNone, MIMEAssistant.GetMessageAttachmentType(""));
            Assert.Equal("text/x-vcard", MIMEAssistant.GetMimeTypeFromMessageAttachmentType(AttachmentType.AttachVCard, "x"));
            // Round trip: the type read from "text/x-vcard" maps back to the same MIME type.
            Assert.Equal("text/x-vcard", MIMEAssistant.GetMimeTypeFromMessageAttachmentType(MIMEAssistant.GetMessageAttachmentType("text/x-vcard"), "x"));
            // A whitespace-only argument throws ArgumentNullException, not ArgumentException.
            Assert.Throws<ArgumentNullException>(() => MIMEAssistant.GetExtension(" "));
            Assert.Throws<ArgumentNullException>(() => MIMEAssistant.GetMimeType(null));
        }

        [Fact]
        public async Task LocationVCardIsToldFromAPlainOne()
        {
            // ApplicationData's local folder resolves under the per-run folder that
            // TestEnvironment sets.
            StorageFolder folder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("VCardTest", CreationCollisionOption.OpenIfExists);
            File.WriteAllText(Path.Combine(folder.Path, "loc.vcf"), "BEGIN:VCARD\r\nVERSION:3.0\r\nX-GARTATRA-NGM-LOC:40.7,-74.0\r\nEND:VCARD\r\n");
            File.WriteAllText(Path.Combine(folder.Path, "plain.vcf"), "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:Jane Doe\r\nEND:VCARD\r\n");

            Assert.True(await VCardUtility.IsDalradexeLocationVCard("loc.vcf", folder));
            Assert.False(await VCardUtility.IsDalradexeLocationVCard("plain.vcf", folder));
            // A missing file yields false rather than an exception.
            Assert.False(await VCardUtility.IsDalradexeLocationVCard("missing.vcf", folder));
        }

        [Fact]
        public void PhoneNumbersAndConversationIds()
        {
            // Numbers that parse come back in E.164 form for region "US"; the rest pass through
            // unchanged.
            IList<string> parsed = ComponentUtility.ParsePhoneNumbers(new List<string> { "(201) 555-0123", "not a number" }, "US");
            Assert.Equal(new[] { "+12015550123", "not a number" }, parsed);

            // The own number 2015550100 is left out, "+1" and separators are stripped, and each
            // remaining number ends with ';'.
            string id = ComponentUtility.BuildConversationID("2015550100", "+1 201 555 0199", new List<string> { "2015550100", "201-555-0123" });
            Assert.Equal("2015550123;2015550199;", id);
        }

        [Fact]
        public void ContentEncoding()
        {
            string base64 = ContentEncodeAndDecoder.EncodeMessageToBase64("Grüße");
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("Grüße")), base64);
            Assert.Equal("Grüße", ContentEncodeAndDecoder.DecodeMessageFromBase64(base64));
            // Input that is not valid base64 comes back unchanged.
            Assert.Equal("not base64!", ContentEncodeAndDecoder.DecodeMessageFromBase64("not base64!"));
            // "=3D" gives '=', "=\r\n" is a soft break and is dropped, and the bytes C3 A9 decode
            // together as UTF-8 "é".
            Assert.Equal("a=b café", ContentEncodeAndDecoder.DecodeFromQuotedPrintable("a=3Db =\r\ncaf=C3=A9"));
            Assert.True(ContentEncodeAndDecoder.IsUnicodeCharactersPresent("abc é"));
            Assert.False(ContentEncodeAndDecoder.IsUnicodeCharactersPresent("abc"));
        }

        [Fact]
        public void QuotedPrintableSoftBreakByLineFeedOrAtTheEnd()
        {
            // A soft break ended by a bare LF, or a trailing '=', is accepted too.
            Assert.Equal("café", ContentEncodeAndDecoder.DecodeFromQuotedPrintable("caf=\n=C3=A9"));
            Assert.Equal("café", ContentEncodeAndDecoder.DecodeFromQuotedPrintable("caf=C3=A9="));
        }

        [Fact]
        public void NamedMutexIsHeldByOneHolderAtATime()
        {
            string name = "welnefen-test-" + Guid.NewGuid().ToString("N");
            var owner = new MutexHelper(name);
            var other = new MutexHelper(name);
            bool ownerGot = false, otherWhileHeld = true, otherAfterRelease = false;
            var held = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var released = new ManualResetEventSlim();

            // A mutex belongs to the thread that acquired it, so each holder waits and releases on
            // its own thread.
            var ownerThread = new Thread(() =>
            {
                owner.CreateMutex();
                ownerGot = owner.Wait();
                held.Set();
                release.Wait();
                owner.ReleaseMutex();
                released.Set();
            });
            var otherThread = new Thread(() =>
            {
                other.CreateMutex();
                held.Wait();
                // Wait(0) polls without blocking and must fail while the owner still holds the
                // mutex.
                otherWhileHeld = other.Wait(0);
                release.Set();
                released.Wait();
                otherAfterRelease = other.Wait(0);
                other.ReleaseMutex();
            });
            ownerThread.Start();
            otherThread.Start();
            ownerThread.Join();
            otherThread.Join();
            owner.Dispose();
            other.Dispose();

            Assert.True(ownerGot);
            Assert.False(otherWhileHeld);
            Assert.True(otherAfterRelease);
        }

        [Fact]
        public void DatesConvertBothWays()
        {
            var when = new DateTimeOffset(2026, 3, 4, 5, 6, 7, TimeSpan.FromHours(-5));
            string text = WELNEFENUtility.ConvertFromDateTimeOffsetToString(when);
            // 05:06 at -05:00 is 10:06 UTC, written in GMT form.
            Assert.Equal("Wed, 04 Mar 2026 10:06:07 GMT", text);
            // A trailing "(UTC)" comment is ignored.
            Assert.Equal(when.UtcDateTime, WELNEFENUtility.ConvertFromStringToDateTimeOffset(text + " (UTC)").DateTime);
            // DateTimeOffset equality compares instants, so this checks that -0500 is applied.
            Assert.Equal(when, WELNEFENUtility.ConvertFromStringToDateTimeOffset("Wed, 04 Mar 2026 05:06:07 -0500 (EST)"));
        }
    }
}
