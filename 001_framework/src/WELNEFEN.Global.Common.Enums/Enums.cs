namespace WELNEFEN.Global.Common.Enums
{
    public enum ReponseHeaderKeyType
    {
    }

    public enum AttachmentType
    {
        AttachmentNone = 0,
        AttachmentPicture,
        AttachmentAudio,
        AttachmentVideo,
        AttachmentLocationMessage,
        AttachmentVCard,
        AttachmentPlain,
        AttachPhoto,
        AttachVoice,
        AttachVCard
    }

    public enum DeviceType
    {
        Desktop = 0,
        Mobile,
        Phone = Mobile,
        iOS
    }

    public enum TrimMDNType
    {
        CountryCode = 0,
        NumberOnlyUS,
        UnFormattedPhoneNumber
    }
}
