namespace WELNEFEN.DB.Manager.Tables
{
    // The projection's interfaces of the tables; nothing calls through them.
    internal interface IAddressClass
    {
    }

    internal interface IAttachmentClass
    {
    }

    internal interface IAttachmentTempClass
    {
    }

    internal interface IBackupStoreCheckPointClass
    {
    }

    internal interface IConversationClass
    {
    }

    internal interface IConversationsChangesHistoryClass
    {
    }

    internal interface IDeliveryStatusClass
    {
    }

    internal interface IDeviceClass
    {
    }

    internal interface IEventQueueClass
    {
    }

    internal interface IGroupClass
    {
    }

    internal interface IGroupMessagingInviteClass
    {
    }

    internal interface IGroupProfileClass
    {
    }

    internal interface IMessageClass
    {
    }

    internal interface IMessageMappingClass
    {
    }

    internal interface IOTTConfigClass
    {
    }

    internal interface IOTTConfigExtendClass
    {
    }

    internal interface IOTTEventsHistoryClass
    {
    }

    /// <summary>
    /// These interfaces declare no members and only tag a class. UserCommentRecord is the class
    /// tagged with this one. Adding members here would oblige every implementer to supply them.
    /// </summary>
    internal interface IUserCommentClass
    {
    }

    internal interface IVMAMediaClass
    {
    }
}
