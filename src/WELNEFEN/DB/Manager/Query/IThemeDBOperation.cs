using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// Static members of ThemeDBOperation are reached through this interface, and ExclusiveTo means
    /// no other class may implement it. The Guid identifies the interface to callers that bind
    /// through WinRT, so changing it, or reordering or re-signing members, breaks callers already
    /// built against it. Each method reports its outcome as a bool.
    /// </summary>
    [Guid(649790821u, 18869, 21738, 96, 68, 115, 36, 180, 0, 50, 248)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(ThemeDBOperation))]
    internal interface IThemeDBOperationStatic
    {
        /**
        * @fn InsertTheme
        * 
        * @brief
        * This method inserts the incoming Theme to DB
        * 
        * @param[in]
        * Theme - Theme table parameter object
        * 
        * @return
        * bool -> Returns the status of the operation
        *
        */
        bool InsertTheme(Theme theme);

        /**
        * @fn UpdateTheme
        * 
        * @brief
        * For the incoming theme, the table is updated with new parameters
        * 
        * @param[in]
        * Theme - Theme table parameter object
        * 
        * @return
        * bool -> Returns the status of the operation
        *
        */
        bool UpdateTheme(Theme theme);

        /**
        * @fn SaveTheme
        * 
        * @brief
        * For the incoming theme, the table is either inserted or updated
        * 
        * @param[in]
        * Theme - Theme table parameter object
        * 
        * @return
        * bool -> Returns the status of the operation
        *
        */
        bool SaveTheme(Theme theme);

        /**
        * @fn DeleteTheme
        * 
        * @brief
        * This method deletes the incoming theme
        * 
        * @param[in]
        * Theme - Theme table parameter object
        * 
        * @return
        * bool -> Returns the status of the operation
        *
        */
        bool DeleteTheme(Theme theme);
    }
}
