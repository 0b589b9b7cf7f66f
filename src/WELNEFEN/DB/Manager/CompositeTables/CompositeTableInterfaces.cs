namespace WELNEFEN.DB.Manager.CompositeTables
{
    // The projection's interfaces of the composite views; nothing calls through them.
    internal interface IConversationIsPrivateClass
    {
    }

    /// <summary>
    /// PayloadHeaderList implements this together with IPayloadHeader.
    /// </summary>
    internal interface IGetChangedSinceClass
    {
    }

    internal interface IInfoClass
    {
    }

    internal interface IMessageGroupByMessageTypeClass
    {
    }

    internal interface IMessageMatchingViewClass
    {
    }

    /// <summary>
    /// AttachmentThumbnail implements this.
    /// </summary>
    internal interface IMSBAttachmentClass
    {
    }

    internal interface IScalarValuesClass
    {
    }

    internal interface ISearchConversationViewClass
    {
    }

    internal interface ISearchMessageViewClass
    {
    }
}
