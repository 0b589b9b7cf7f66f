using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// Static query members of ThemeRecipientDBQuery. WinRT needs overloads of one method to carry
    /// distinct Overload names, so the two GetAllThemeRecipients methods are marked 1 and 2. Keep
    /// the names unique if another overload is added. The Guid identifies this interface to
    /// compiled callers.
    /// </summary>
    [Guid(47417812u, 41320, 21773, 101, 25, 143, 242, 231, 2, 118, 130)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(ThemeRecipientDBQuery))]
    internal interface IThemeRecipientDBQueryStatic
    {
        /**
        * @fn GetThemeRecipientById
        *
        * @brief
        * This method returns the complete information of the given recipient id for a theme recipient
        * 
        * @param[in]
        * int themeRecipientId
        *
        * @return
        * Returns the ThemeRecipient object
        *
        */
        ThemeRecipient GetThemeRecipientById(int themeRecipientId);

        /**
        * @fn GetAllThemeRecipients
        *
        * @brief
        * This function provides the list of all Theme recipients
        *
        * @return
        * IVector<ThemeRecipient> ThemeRecipients
        *
        */
        [Overload("GetAllThemeRecipients1")]
        IVector<ThemeRecipient> GetAllThemeRecipients();

        /**
        * @fn GetAllThemeRecipients
        *
        * @brief
        * This function provides the list of all Recipients for a theme
        *
        * @param[in]
        * int ThemeId
        * 
        * @return
        * IVector<ThemeRecipient> ThemeRecipients
        *
        */
        [Overload("GetAllThemeRecipients2")]
        IVector<ThemeRecipient> GetAllThemeRecipients(int ThemeId);
    }
}
