// The WinRT projection's class and static interfaces of the DB manager's shells; nothing calls through them.
namespace WELNEFEN.DB.Manager
{
    /// <summary>
    /// These empty interfaces declare no members, so nothing can be called through them and adding
    /// members changes every type that implements them.
    /// </summary>
    internal interface IVMADBManagerClass
    {
    }

    internal interface IVMADBConstantsClass
    {
    }
}

namespace WELNEFEN.DB.Manager.Helper
{
    internal interface IUserSettingsClass
    {
    }

    internal interface IOTTUserSettingsClass
    {
    }
}

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// Each attachment query shell pairs a Class interface with a Static one; the Manager, Helper
    /// and sync snapshot shells declare only a Class interface.
    /// </summary>
    internal interface IAttachmentDBOperationClass
    {
    }

    internal interface IAttachmentDBOperationStatic
    {
    }

    internal interface IAttachmentDBQueryClass
    {
    }

    internal interface IAttachmentDBQueryStatic
    {
    }

    internal interface IAttachmentTempDBOperationClass
    {
    }

    internal interface IAttachmentTempDBOperationStatic
    {
    }

    internal interface IAttachmentTempDBQueryClass
    {
    }

    internal interface IAttachmentTempDBQueryStatic
    {
    }

    internal interface ISyncSnapshotDBQueryClass
    {
    }

    internal interface IOTTSyncSnapshotDBQueryClass
    {
    }
}
