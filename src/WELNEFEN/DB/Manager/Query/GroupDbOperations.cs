namespace WELNEFEN.DB.Manager.Query
{
    using System.Linq;
    using WELNEFEN.DB.SQLiteWrapper;
    using WELNEFEN.Global.Common.Enums;
    using WELNEFEN.Global.Log;
    using WELNEFEN.DB.Manager.Tables;
#if COMPONENT
    using WELNEFEN.Global.Utility.RTComponent;
#else   
    using WELNEFEN.Global.Utility;
#endif

    public sealed class GroupDbOperations
    {


        internal static bool InsertGroup(GroupRecord group, EntityManager<GroupRecord> exitingEntity)
        {
            var returnValue = false;
            try
            {
                if (exitingEntity == null)
                {
                    using (var entity = new EntityManager<GroupRecord>(ConnectionBehavior.CreateNewPerOperation))
                    {
                        entity.Insert(group);
                        returnValue = true;
                    }
                }
                else
                {
                    exitingEntity.Insert(group);
                    returnValue = true;
                }
            }
            catch (System.Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                throw;
            }
            return returnValue;
        }
    

        internal static bool UpdateGroupByOTTGroupId(System.DateTimeOffset updatedOn, string oTTGroupId, EntityManager<GroupRecord> exitingEntity)
        {
            var returnValue = false;
            var sqlRaw = "UPDATE [Group] SET [UpdatedOn] = ? WHERE OTTGroupId=?;";

            try
            {
                if (exitingEntity == null)
                {
                    using (var entity = new EntityManager<GroupRecord>(ConnectionBehavior.CreateNewPerOperation))
                    {
                        var result = entity.ExecuteNonQuery(sqlRaw, updatedOn, oTTGroupId);
                        if (result > 0)
                        {
                            returnValue = true;
                        }
                    }
                }
                else
                {
                    var result = exitingEntity.ExecuteNonQuery(sqlRaw, updatedOn, oTTGroupId);
                    if (result > 0)
                    {
                        returnValue = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                returnValue = false;
                throw;
            }
            return returnValue;
        }


        internal static bool UpdateGroupByGroupStatusType(GroupStatusType groupStatusType, string oTTGroupId, EntityManager<GroupRecord> exitingEntity)
        {
            var returnValue = false;
            var sqlRaw = "UPDATE [Group] SET [GroupStatusType] = ? WHERE OTTGroupId=?;";

            try
            {
                if (exitingEntity == null)
                {
                    using (var entity = new EntityManager<GroupRecord>(ConnectionBehavior.CreateNewPerOperation))
                    {
                        var result = entity.ExecuteNonQuery(sqlRaw, groupStatusType, oTTGroupId);
                        if (result > 0)
                        {
                            returnValue = true;
                        }
                    }
                }
                else
                {
                    var result = exitingEntity.ExecuteNonQuery(sqlRaw, groupStatusType, oTTGroupId);
                    if (result > 0)
                    {
                        returnValue = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                returnValue = false;
                throw;
            }
            return returnValue;
        }

        public static GroupRecord TransUpdateGroupByOTTGroupId([System.Runtime.InteropServices.In] GroupRecord group)
        {
            if (group != null && group.CreatedType == GroupCreatedType.CreatedByAdmin && group.IgnoreProp_Profiles != null)
            {
                var admins = group.IgnoreProp_Profiles.Cast<ProfileRecord>()
                    .Where(pro => pro.IgnoreProp_IsAdmin).Count();
            }
            return RetryMethodOperation.RetryMethod(() => {
                GroupRecord returnValue = null;
                if (group == null || string.IsNullOrEmpty(group.OTTGroupId))
                {
                    return returnValue;
                }
                EntityManager<GroupRecord> groupEntity = null;
                EntityManager<ProfileRecord> profileEntity = null;
                EntityManager<GroupProfileRecord> groupProfileEntity = null;
                SQLiteConnection cn = null;
                try
                {
                    cn = ConnectionManager.GetConnection();
                    cn.BeginTransaction();
                    groupEntity = new EntityManager<GroupRecord>(cn);
                    profileEntity = new EntityManager<ProfileRecord>(cn);
                    groupProfileEntity = new EntityManager<GroupProfileRecord>(cn);
                    if (!UpdateGroupByOTTGroupId(group, groupEntity)) return RollBack(cn);

                    if (group.IgnoreProp_Profiles != null)
                    {
                        var dbProfiles = ProfileDbQueries.GetAllProfilesByOTTGroupId(group.OTTGroupId);
                        var inputProfiles = group.IgnoreProp_Profiles;

                        var commonProfilesForUpdate = dbProfiles
                            .Join(inputProfiles, db => db.OTTProfileId, ip => ip.OTTProfileId, (db, ip) => ip);

                        if (UpdateProfiles(group, commonProfilesForUpdate, profileEntity, groupProfileEntity))
                            return RollBack(cn);

                        var dbProfilesForDelete = dbProfiles.Where(p => !commonProfilesForUpdate.Any(p2 => p2.OTTProfileId == p.OTTProfileId));

                        if (DeleteProfile(group, dbProfilesForDelete, profileEntity, groupProfileEntity))
                            return RollBack(cn);


                        var inputProfilesForInsert = inputProfiles.Where(p => !commonProfilesForUpdate.Any(p2 => p2.OTTProfileId == p.OTTProfileId));
                        if (InsertProfile(group, inputProfilesForInsert, profileEntity, groupProfileEntity))
                            return RollBack(cn);
                    }
                    returnValue = group;
                    cn.Commit();
                }
                catch (System.Exception ex)
                {
                    if (cn != null)
                    {
                        cn.Rollback();
                    }
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                    throw;
                }
                finally
                {
                    if (groupEntity != null)
                    {
                        groupEntity.Dispose();
                    }
                    if (profileEntity != null)
                    {
                        profileEntity.Dispose();
                    }
                    if (groupProfileEntity != null)
                    {
                        groupProfileEntity.Dispose();
                    }
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
                return returnValue;
            }, 50);
        }

        public static GroupRecord TransInsertGroup([System.Runtime.InteropServices.In] GroupRecord group)
        {
            return RetryMethodOperation.RetryMethod(() => {
                GroupRecord returnValue = null;
                if (group == null || string.IsNullOrEmpty(group.OTTGroupId))
                {
                    return returnValue;
                }
                EntityManager<GroupRecord> groupEntity = null;
                EntityManager<ProfileRecord> profileEntity = null;
                EntityManager<GroupProfileRecord> groupProfileEntity = null;
                SQLiteConnection cn = null;
                try
                {
                    cn = ConnectionManager.GetConnection();
                    cn.BeginTransaction();
                    var methodName = string.Empty;
                    groupEntity = new EntityManager<GroupRecord>(cn);
                    profileEntity = new EntityManager<ProfileRecord>(cn);
                    groupProfileEntity = new EntityManager<GroupProfileRecord>(cn);
                    if (group != null)
                    {
                        var isSucess = false; var groupId = string.Empty;
                        MessageDbOperation.InsertOrUpdateGroup(group, out groupEntity, cn, out isSucess, out groupId);
                        if (!isSucess)
                        {
                            methodName = "InsertOrUpdateGroup";
                            return LogAndRollBack(cn, methodName);
                        }
                        if (group.IgnoreProp_Profiles != null && group.IgnoreProp_Profiles.Count!= 0)
                        {
                            profileEntity = new EntityManager<ProfileRecord>(cn);
                            foreach (var p in group.IgnoreProp_Profiles)
                            {
                                if (!MessageDbOperation.InsertOrUpdateProfile(profileEntity, p))
                                {
                                    methodName = "InsertOrUpdateProfile";
                                    return LogAndRollBack(cn, methodName);
                                }
                                else
                                {
                                    groupProfileEntity = new EntityManager<GroupProfileRecord>(cn);
                                    if (!MessageDbOperation.InsertOrUpdateGroupProfile(groupProfileEntity, groupId, p.IgnoreProp_IsAdmin, p.OTTProfileId))
                                    {
                                        methodName = "InsertOrUpdateGroupProfile";
                                        return LogAndRollBack(cn, methodName);
                                    }
                                }
                            }
                        }
                    }
                    returnValue = group;
                    cn.Commit();
                }
                catch (System.Exception ex)
                {
                    if (cn != null)
                    {
                        cn.Rollback();
                    }
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                    throw;
                }
                finally
                {
                    if (groupEntity != null)
                    {
                        groupEntity.Dispose();
                    }
                    if (profileEntity != null)
                    {
                        profileEntity.Dispose();
                    }
                    if (groupProfileEntity != null)
                    {
                        groupProfileEntity.Dispose();
                    }
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            
            return returnValue;
            }, 50);
        }

        public static bool TransUpdateLeaveGroup([System.Runtime.InteropServices.In] string oTTProfileId, [System.Runtime.InteropServices.In] string oTTGroupId)
        {
            
            return RetryMethodOperation.RetryMethod(
           new System.Func<bool>(() => {
            var returnValue = false;
            if (string.IsNullOrEmpty(oTTProfileId) && string.IsNullOrEmpty(oTTGroupId))
            {
                return returnValue;
            }
            EntityManager<GroupRecord> groupEntity = null;
            EntityManager<GroupProfileRecord> groupProfileEntity = null;
            SQLiteConnection cn = null;
            try
            {
                cn = ConnectionManager.GetConnection();
                cn.BeginTransaction();                       
                groupEntity = new EntityManager<GroupRecord>(cn);                       
                groupProfileEntity = new EntityManager<GroupProfileRecord>(cn);                      

                if (!UpdateGroupByGroupStatusType(GroupStatusType.LeaveGroup, oTTGroupId, groupEntity))
                        if (RollBack(cn) == null)
                            return false;
                if (!GroupProfileOperation.DeleteGroupProfileByOTTProfileId(oTTProfileId, oTTGroupId, groupProfileEntity))
                        if (RollBack(cn) == null)
                            return false;

                cn.Commit();
                returnValue = true;
            }
            catch (System.Exception ex)
            {
                if (cn != null)
                {
                    cn.Rollback();
                }
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                throw;
            }
            finally
            {
                if (groupEntity != null)
                {
                    groupEntity.Dispose();
                }
                if (groupProfileEntity != null)
                {
                    groupProfileEntity.Dispose();
                }
                if (cn != null)
                {
                    cn.Close();
                }
            }
                return returnValue;
            }), 50);
        }

        private static GroupRecord LogAndRollBack(SQLiteConnection connection, string methodName)
        {
            connection.Rollback();
            connection.Close();
            DBLogger.Log.LogMessage("Transaction Rolling Back - " + methodName + " Failed!! at TransInsertGroup()", LoggerType.Information);
            return null;
        }

        private static GroupRecord RollBack(SQLiteConnection connection)
        {
            if (connection != null)
            {
                connection.Rollback();
                connection.Close();
            }

            DBLogger.Log.LogMessage("Transaction Rolling Back - TransUpdateGroupByOTTGroupId()", LoggerType.Information);
            return null;
        }

        private static bool InsertProfile(GroupRecord group, System.Collections.Generic.IEnumerable<ProfileRecord> inputProfilesForInsert, EntityManager<ProfileRecord> profileEntity, EntityManager<GroupProfileRecord> groupProfileEntity)
        {
            var needtoRollback = false;
            var isProfileSucess = false;
            foreach (var inputProfile in inputProfilesForInsert)
            {
                var insertedProfileId = string.Empty;
                var insertedIsAdminFlag = false;
                var dbProfile = ProfileDbQueries.GetProfileByOTTProfileId(inputProfile.OTTProfileId);            
                if (dbProfile == null)
                {
                    isProfileSucess = ProfileDbOperations.InsertProfile(inputProfile, profileEntity);
                }
                else
                {
                    isProfileSucess = true;
                }
                insertedProfileId = inputProfile.OTTProfileId;                    
                insertedIsAdminFlag = inputProfile.IgnoreProp_IsAdmin;
                if (!isProfileSucess)
                {
                    needtoRollback = true;
                    break;
                }
                var isGroupProfileSucess = false;

                InsertOrUpdateGroupProfile(group, groupProfileEntity, insertedProfileId, insertedIsAdminFlag, out isGroupProfileSucess);
                if (!isGroupProfileSucess)
                {
                    needtoRollback = true;
                    break;
                }
            }
            return needtoRollback;
        }

        private static bool DeleteProfile(GroupRecord group, System.Collections.Generic.IEnumerable<ProfileRecord> dbProfilesForDelete, EntityManager<ProfileRecord> profileEntity, EntityManager<GroupProfileRecord> groupProfileEntity)
        {
            var needtoRollback = false;
            // remove from Profile, GroupProfile
            foreach (var p in dbProfilesForDelete)
            {
                var groupProfileByProfile = GroupProfileQuery.GetGroupProfilesByProfileId(p.OTTProfileId);
                if (groupProfileByProfile != null && groupProfileByProfile.Count == 1)
                {
                    if (!ProfileDbOperations.DeleteProfileByOTTProfileId(p.OTTProfileId, profileEntity) && !needtoRollback)
                    {
                        needtoRollback = true;
                        break;
                    }
                }
                if (!GroupProfileOperation.DeleteGroupProfileByOTTProfileId(p.OTTProfileId, group.OTTGroupId, groupProfileEntity) && !needtoRollback)
                {
                    needtoRollback = true;
                    break;
                }
            }
            return needtoRollback;
        }

        private static bool UpdateProfiles(GroupRecord group, System.Collections.Generic.IEnumerable<ProfileRecord> commonProfilesForUpdate, EntityManager<ProfileRecord> profileEntity, EntityManager<GroupProfileRecord> groupProfileEntity)
        {
            foreach (var p in commonProfilesForUpdate)
            {
                if (!MessageDbOperation.InsertOrUpdateProfile(profileEntity, p)
                    || !MessageDbOperation.InsertOrUpdateGroupProfile(groupProfileEntity, group.OTTGroupId, p.IgnoreProp_IsAdmin, p.OTTProfileId))
                {
                    return true;
                }
            }
            return false;
        }



        private static bool InsertOrUpdateGroupProfile(GroupRecord group, EntityManager<GroupProfileRecord> groupProfileEntity, string oTTProfileId,
    bool isAdmin, out bool isGroupProfileSucess)
        {
            isGroupProfileSucess = false;
            var dbGroupProfile = GroupProfileQuery.GetGroupProfileByOTTProfileIdAndOTTGroupId(oTTProfileId, group.OTTGroupId);

            if (dbGroupProfile == null)
            {
                dbGroupProfile = new GroupProfileRecord() { OTTGroupId = group.OTTGroupId, OTTProfileId = oTTProfileId, IsAdmin = isAdmin };
                isGroupProfileSucess = GroupProfileOperation.InsertGroupProfile(dbGroupProfile, groupProfileEntity);
            }
            else
            {
                dbGroupProfile.IsAdmin = isAdmin;
                isGroupProfileSucess = GroupProfileOperation.UpdateGroupProfileByOTTProfileIdAndOTTGroupId(dbGroupProfile

                    , groupProfileEntity);
            }
            return isGroupProfileSucess;
        }

        internal static bool UpdateGroupByOTTGroupId(GroupRecord group, EntityManager<GroupRecord> existingEntity)
        {
            if (group == null)
                return false;

            var query = new System.Text.StringBuilder();
            var parameters = new System.Collections.Generic.List<object>();
            var indicator = false;
            var result = 0;
            query.Append("UPDATE [Group]");
            query.Append(" SET ");
            query.Append(" [Name]=? ");
            parameters.Add(group.Name);
            query.Append(", [AvatarURL]=? ");
            parameters.Add(group.AvatarURL);
            query.Append(", [AvatarPath]=? ");
            parameters.Add(group.AvatarPath);
            query.Append(", [BackgroundURL]=? ");
            parameters.Add(group.BackgroundURL);
            query.Append(", [BackgroundPath]=? ");
            parameters.Add(group.BackgroundPath);
            query.Append(", [CreatorOTTProfileId]=? ");
            parameters.Add(group.CreatorOTTProfileId);
            query.Append(", [UpdatedOn]=? ");
            parameters.Add(group.UpdatedOn);
            query.Append(", [CreatedType]=? ");
            parameters.Add(group.CreatedType);
            indicator = true;

            if (!string.IsNullOrEmpty(group.OTTGroupId))
            {
                query.Append(" WHERE OTTGroupId=? ");
                parameters.Add(group.OTTGroupId);
            }

            var sqlRaw = query.ToString();

            if (!string.IsNullOrWhiteSpace(sqlRaw) && sqlRaw.Contains("WHERE") && indicator )
            {
                try
                {
                    if (existingEntity != null)
                    {
                        result = existingEntity.ExecuteNonQuery(sqlRaw, parameters.ToArray());
                    }
                    else
                    {
                        using (var db = new EntityManager<GroupRecord>(ConnectionBehavior.CreateNewPerOperation))
                        {
                            result = db.ExecuteNonQuery(sqlRaw, parameters.ToArray());
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                }
            }

            if (result > 0)
            {
                return true;
            }
            else
                return false;

        }

        internal static bool DeleteGroupByOTTGroupId(string oTTGroupId, EntityManager<GroupRecord> exitingEntity)
        {
            var returnValue = false;
            var sqlRaw = "DELETE FROM [Group] WHERE OTTGroupId=? ;";

            try
            {
                if (exitingEntity == null)
                {
                    using (var entity = new EntityManager<GroupRecord>(ConnectionBehavior.CreateNewPerOperation))
                    {
                        entity.ExecuteNonQuery(sqlRaw, oTTGroupId);
                        returnValue = true;
                    }
                }
                else
                {
                    exitingEntity.ExecuteNonQuery(sqlRaw, oTTGroupId);
                    returnValue = true;
                }
            }
            catch (System.Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error, true);
                throw;
            }
            return returnValue;
        }
    }
}
