using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// Static write members of ThemeRecipientDBOperation, and ExclusiveTo restricts implementation
    /// to that class. SaveThemeRecipient and SaveAllThemeRecipients both insert or update. The
    /// second takes an IVector so a batch crosses the WinRT boundary in one call, and it returns a
    /// single bool for the whole batch. The Guid and the order and signatures of members make up
    /// the interface contract, so changing any of them breaks callers built against it.
    /// </summary>
    [Guid(2272283037u, 44122, 22579, 74, 20, 10, 182, 138, 114, 75, 63)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(ThemeRecipientDBOperation))]
    internal interface IThemeRecipientDBOperationStatic
    {
        /**
        * @fn InsertThemeRecipient
        * 
        * @brief
        * This method inserts the incoming ThemeRecipient to DB
        * 
        * @param[in]
        * ThemeRecipient - ThemeRecipient table parameter object
        * 
        * @return
        * bool -> Returns the status of the operation
        *
        */
        bool InsertThemeRecipient(ThemeRecipient themeRecipient);

        /**
        * @fn UpdateThemeRecipient
        * 
        * @brief
        * For the incoming ThemeRecipient, the table is updated with new parameters
        * 
        * @param[in]
        * ThemeRecipient - ThemeRecipient table parameter object
        * 
        * @return
        * bool -> Returns the status of the operation
        *
        */
        bool UpdateThemeRecipient(ThemeRecipient themeRecipient);

        /**
        * @fn SaveThemeRecipient
        * 
        * @brief
        * For the incoming theme recipient, the table is either inserted or updated
        * 
        * @param[in]
        * ThemeRecipient - ThemeRecipient table parameter object
        * 
        * @return
        * bool -> Returns the status of the operation
        *
        */
        bool SaveThemeRecipient(ThemeRecipient themeRecipient);

        /**
        * @fn SaveAllThemeRecipients
        * 
        * @brief
        * This method inserts or updates the incoming list of ThemeRecipients into the DB
        * 
        * @param[in]
        * IVector<ThemeRecipient> - List of ThemeRecipient table parameter object
        * 
        * @return
        * bool -> Returns the status of the operation
        *
        */
        bool SaveAllThemeRecipients(IVector<ThemeRecipient> themeRecipients);

        /**
        * @fn DeleteThemeRecipient
        * 
        * @brief
        * This method deletes the incoming ThemeRecipient
        * 
        * @param[in]
        * ThemeRecipient - ThemeRecipient table parameter object
        * 
        * @return
        * bool -> Returns the status of the operation
        *
        */
        bool DeleteThemeRecipient(ThemeRecipient themeRecipient);
    }
}
