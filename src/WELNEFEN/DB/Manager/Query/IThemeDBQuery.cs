using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// Static query members of ThemeDBQuery. A theme can be fetched by int id or by name, but
    /// IsThemeExists takes only the name. The Guid, together with the order and signatures of
    /// members, forms the interface contract, so changing any of them breaks callers compiled
    /// against it.
    /// </summary>
    [Guid(997338151u, 21728, 20967, 122, 134, 194, 102, 67, 140, 159, 177)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(ThemeDBQuery))]
    internal interface IThemeDBQueryStatic
    {
        /**
        * @fn GetThemeById
        *
        * @brief
        * This method returns the complete information of the given theme
        * 
        * @param[in]
        * int themeId
        *
        * @return
        * Returns the theme object
        *
        */
        Theme GetThemeById(int themeId);

        /**
        * @fn GetAllThemes
        *
        * @brief
        * This function provides the list of all themes
        *
        * @return
        * IVector<Theme> themes
        *
        */
        IVector<Theme> GetAllThemes();

        /**
        * @fn GetThemeByName
        *
        * @brief
        * This method returns the complete information of the given theme
        * 
        * @param[in]
        * string themeName
        *
        * @return
        * Returns the theme object
        *
        */
        Theme GetThemeByName(string themeName);

        /**
        * @fn IsThemeExists
        *
        * @brief
        * This method checks whether theme is present in DB or not
        * 
        * @param[in]
        * string themeName
        *
        * @return
        * true if theme is present in DB
        * false if theme is not present in DB
        *
        */
        bool IsThemeExists(string themeName);
    }
}
