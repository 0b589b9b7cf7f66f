/*
 * Holds one row of the Group table. It stores the OTT group id, status, name, avatar and
 * background URLs and paths, creator, timestamps, privacy flag, long code and how the group was
 * created. IgnoreProp_Profiles carries member profiles in memory only. The hash follows Id when it
 * is nonzero, and equality is by reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.Manager;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Utility;
using WELNEFEN.Global.Common.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("Group")]
    public sealed partial class GroupRecord : INotifyPropertyChanged, IPayload, IGroupClass
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string OTTGroupId { get; set; }
        public GroupStatusType GroupStatusType { get; set; }
        public string Name { get; set; }
        public string AvatarURL { get; set; }
        public string BackgroundURL { get; set; }
        public string AvatarPath { get; set; }
        public string BackgroundPath { get; set; }
        public string CreatorOTTProfileId { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset UpdatedOn { get; set; }
        public bool IsPrivateGroup { get; set; }
        public string LongCode { get; set; }
        public GroupCreatedType CreatedType { get; set; }
        /// <summary>
        /// Excluded from the table by Ignore; it is null until a caller fills it, and nothing in
        /// this class loads it.
        /// </summary>
        [Ignore]
        public IList<ProfileRecord> IgnoreProp_Profiles { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action) => ((MemberExpression)action.Body).Member.Name;

        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// With Id 0 the object hash is used; once Id is set to 3 the hash is 3. Two loads of group
        /// 3 therefore share a hash yet compare unequal.
        /// </summary>
        public override int GetHashCode() => Id != 0 ? Id : base.GetHashCode();

        public override bool Equals(object obj) => base.Equals(obj);
    }

}
