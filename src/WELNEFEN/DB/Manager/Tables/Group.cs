using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("Group")]
    public sealed class Group : INotifyPropertyChanged, IPayload
    {

        /// <summary>
        /// Groups are equal when GroupId and app_alias match. The alias comparison is ordinal and
        /// case-sensitive, and two null aliases match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is Group))
                return false;

            var val = obj as Group;
            return val.GroupId == GroupId && val.app_alias == app_alias;
        }

        /// <summary>
        /// Adds GroupId to the alias hash and counts a null alias as 0, so it stays consistent with
        /// Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return (GroupId).GetHashCode() + (app_alias?.GetHashCode() ?? 0);
        }

        /// <summary>
        ///  Group Id 
        /// </summary>
        public int GroupId { get; set; } = 0;

        /// <summary>
        ///  App Alias
        /// </summary>
        public string app_alias { get; set; } = null;

        /// <summary>
        ///  Announcement Group
        /// </summary>
        bool AnnouncementGroup { get; set; } = false;

        /// <summary>
        /// Consumer Group Name
        /// </summary>
        public string ConsumerName { get; set; } = null;

        /// <summary>
        /// Invite See All
        /// </summary>
        public bool mInviteSeeAll { get; set; } = false;

        /// <summary>
        /// Only Admin Invite
        /// </summary>
        public bool mOnlyAdminInvite { get; set; } = false;

        /// <summary>
        /// Update Profile Picture
        /// </summary>
        public bool mDontAllowUpdateGroupProfilePicture { get; set; } = false;

        /// <summary>
        /// Update Messages
        /// </summary>
        public bool mDontAllowUpdateGroupMessages { get; set; } = false;

        /// <summary>
        /// Update Participants IDs
        /// </summary>
        public bool mDontAllowUpdateGroupParticipantsIDs { get; set; } = false;

        /// <summary>
        /// Update Profile 
        /// </summary>
        public bool mDontAllowUpdateGroupProfile { get; set; } = false;

        /// <summary>
        /// Update Profile Status
        /// </summary>
        public bool mDontAllowUpdateGroupProfileStatus { get; set; } = false;

        /// <summary>
        /// Update All Settings - to Allow update only with valid GroupPassPhrase
        /// </summary>
        public bool mDontAllowUpdateAllGroupSettings { get; set; } = false;

        /// <summary>
        /// IsJoined starts false, like the permission flags above. AnnouncementGroup has no access
        /// modifier, so it is private to this class.
        /// </summary>
        public bool IsJoined { get; set; } = false;

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
