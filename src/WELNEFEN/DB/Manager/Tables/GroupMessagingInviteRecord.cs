/*
 * Holds one row of the GroupMessagingInvite table: an MDN and an invite action type, settable
 * directly or through put_ methods. The hash code tracks Id when it is nonzero, and equality is by
 * reference.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Utility;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("GroupMessagingInvite")]
    public sealed partial class GroupMessagingInviteRecord : INotifyPropertyChanged, IGroupMessagingInviteClass
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string MDN { get; set; }
        public GroupMessagingInviteActionType ActionType { get; set; }

        /// <summary>
        /// Forwards to the auto-property, and no notification follows.
        /// </summary>
        public void put_MDN(string value) => this.MDN = value;
        public void put_ActionType(GroupMessagingInviteActionType value) => this.ActionType = value;

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            string propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action) => ((MemberExpression)action.Body).Member.Name;

        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// An unsaved invite with Id 0 uses the object hash. After Id becomes, say, 5, the hash is
        /// 5, so don't keep the invite in a hashed set across the insert.
        /// </summary>
        public override int GetHashCode() => Id != 0 ? Id : base.GetHashCode();

        public override bool Equals(object obj) => base.Equals(obj);
    }

}
