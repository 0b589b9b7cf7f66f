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
        AttachVCard,
        /// <summary>
        /// The names from here on alias values above. Enum.ToString on a shared value may return
        /// either name.
        /// </summary>
        Picture = AttachmentPicture,
        Image = AttachmentPicture,
        Photo = AttachPhoto,
        Audio = AttachmentAudio,
        Video = AttachmentVideo,
        Location = AttachmentLocationMessage,
        Contact = AttachmentVCard,
        VCard = AttachmentVCard,
        /// <summary>
        /// URL = 4 shares its value with AttachmentLocationMessage. Doodle = 10 follows AttachVCard
        /// = 9, so Link is 11, and so on up to QUESTIONNAIREREPLYPAYLOAD = 21.
        /// </summary>
        URL = 4,
        Doodle = 10,
        Link,
        File,
        Document,
        ProfilePicture,
        BuddyProfilePicture,
        GroupPicture,
        GroupBackground,
        VCardDefaultMyself,
        VCardAddMyself,
        VMACALL,
        QUESTIONNAIREREPLYPAYLOAD
    }

    public enum DeviceType
    {
        Desktop = 0,
        Mobile,
        /// <summary>
        /// Phone is the same value as Mobile (1); iOS follows as 2.
        /// </summary>
        Phone = Mobile,
        iOS
    }

    public enum TrimMDNType
    {
        CountryCode = 0,
        NumberOnlyUS,
        UnFormattedPhoneNumber
    }

    public enum MessageType
    {
        SMS = 0,
        MMS,
        Email,
        MEDIA,
        STICKER,
        INCOMING,
        OUTGOING,
        MISSED_TG,
        INCOMING_OTT,
        OUTGOING_OTT
    }

    public enum MessageStatusType
    {
        Default = 0,
        SENDING = 1,
        DELIVERED = 2,
        SEND_FAILED = 3,
        IS_READ = 4,
        PARTIALLY_DELIVERED = 5,
        PENDING = 6,
        /// <summary>
        /// 7 and 15 have no name, so a cast of either number prints as the number itself.
        /// </summary>
        PROCCESSING = 8,
        Failed = 9,
        LOCAL = 10,
        Deleted = 11,
        EXPIRED = 12,
        PARTIALLY_READ = 13,
        UNKNOWN = 14,
        LAST_SEEN = 16
    }

    public enum MessageContentType
    {
        Unknown = 0,
        General,
        MISSEDCALL,
        RECORDCALL,
        RECORD_CALL_HANG_FREE,
        RECORD_CALL_HANG_FREE_MISSED,
        HotSpot,
        LOSTPROFILE,
        SCREENSHOT,
        ContactShare,
        OTTCREATEDMSID
    }

    public enum MessageContentEncodingType
    {
        /// <summary>
        /// DecodeMessageBody switches on exactly these three values; any other number yields an
        /// empty body.
        /// </summary>
        PLAIN_TEXT = 0,
        BASE64,
        QUOTED_PRINTABLE
    }

    public enum MessageSourceType
    {
        CloudMessage = 4
    }

    public enum MessageDirectionType
    {
        UNDEFINED = 0,
        SEND,
        RECEIVED
    }

    public enum MessageActionType
    {
        None = 0,
        Sent,
        Read,
        Deleted,
        AttachmentSaved,
        NewUserLoggedin,
        PublishToStore
    }

    public enum ComposeMessageType
    {
    }

    public enum ConversationType
    {
        Group = 2
    }

    public enum OTTGroupType
    {
        PUBLIC = 0,
        PRIVATE,
        MAXGROUPLIMIT,
        /// <summary>
        /// Group and Private alias PUBLIC (0) and PRIVATE (1); MAXGROUPLIMIT is 2.
        /// </summary>
        Group = PUBLIC,
        Private = PRIVATE
    }

    public enum GroupStatusType
    {
        LeaveGroup = 1
    }

    public enum GroupCreatedType
    {
        CreatedByAdmin = 1
    }

    public enum GroupMessagingInviteActionType
    {
        REJECTED = 1
    }

    public enum EventActionType
    {
        MessageSend = 1,
        MessageResend = 2,
        OTTContentDownload = 3,
        AttachmentFileDownload = 4,
        AttachmentUpload = 5,
        OTTContentUpload = 6,
        RubeDelete = 7,
        MessageCopyToRube = 8,
        SaveDraftMessage = 9,
        DisconversationMessageSend = 10,
        EUDFileMediaUpload = 11,
        FilesTransferMessageSend = 12,
        MediaUpload = 13,
        CustomSearchMessageSend = 14
    }

    public enum EventQueueErrorType
    {
        Success = 0,
        Error
    }

    public enum PerformSyncStatusType
    {
        NoError = 0,
        ConnectFailed,
        LoginFailed,
        DBFailed,
        PerformSyncInProgress,
        UnknownError
    }

    public enum WELNEFENUserSettingsType
    {
        Mute = 0,
        UnMute
    }

    /// <summary>
    /// A flags enum over ushort: members must be distinct powers of two, which allows at most 16 of
    /// them.
    /// </summary>
    [System.Flags]
    public enum FeaturesSupported : ushort
    {
    }
}
