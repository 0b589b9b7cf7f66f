using WELNEFEN.DB.Manager.Tables;
using Windows.Foundation.Metadata;


namespace WELNEFEN.DB.Manager.Query
{
    /**
    * @brief This class contains methods Profile Table related operation in DB
    * @details This class contains methods Profile Table related operation in DB.
    * This Class performs operations like Inserting user profile, profile avatar related methods
    */
    [Guid(1950656841u, 40349, 22580, 67, 116, 195, 140, 218, 60, 187, 215)]
    [Version(16777216u)]
    [ExclusiveTo(typeof(ProfileDBOperation))]
    internal interface IProfileDBOperationStatic
    {
        /**
        * @fn UpdateProfileByOTTProfileId
        * 
        * @brief
        * By giving OTTProfileId can update profile
        * 
        * 
        * @param[in] 
        * profile - profile to be updated
        * 
        * 
        * @return
        * bool
        * 
        */
        bool UpdateProfileByOTTProfileId(Profile profile);

        /**
        * @fn UpdateProfileAvatarFilePathByOTTProfileId
        * 
        * @brief
        * Update avatar new filepath by OTTProfileId
        * 
        * 
        * @param[in] 
        * OTTProfileId - profile id
        * avatarNewFilePath - file path where the profile avatar will be stored
        * 
        * 
        * @return
        * true/false
        * 
        */
        bool UpdateProfileAvatarFilePathByOTTProfileId(string OTTProfileId, string avatarNewFilePath);
    }
}
