using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: Settings
    /// </summary>
    [Table("Settings")]
    public sealed partial class Settings : INotifyPropertyChanged
    {
        
        public Settings() 
        {

        }

        /// <summary>
        /// Setting name
        /// </summary>
        [PrimaryKey]
        public string Key { get; set; }
        /// <summary>
        /// Setting value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Alias of Key, the string primary key. [Ignore] keeps Key and Value the only stored
        /// columns.
        /// </summary>
        [Ignore, Column("Key")]
        public string STRINGKEY { get => Key; set => Key = value; }
        [Ignore]
        public string VALUE { get => Value; set => Value = value; }

        /// <summary>
        /// Every member from here down is [Ignore]d. ID and the flags live only on the object and
        /// are not written to Settings rows.
        /// </summary>
        [Ignore]
        public int ID { get; set; }
        [Ignore]
        public bool Autostart { get; set; }
        [Ignore]
        public bool ListenIncomingCalls { get; set; }
        [Ignore]
        public bool OffTheHook { get; set; }
        [Ignore]
        public bool HoldRemoteForIMOverflow { get; set; }
        [Ignore]
        public bool Reactions { get; set; }
        [Ignore]
        public bool Marketing { get; set; }
        [Ignore]
        public bool GeoLocation { get; set; }
        [Ignore]
        public bool GeoLocationActive { get; set; }
        [Ignore]
        public bool ProfileSet { get; set; }

        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// CallerMemberName fills in the property name when this is called from inside a property.
        /// </summary>
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// Lists only the in-memory fields, never Key or Value.
        /// </summary>
        public override string ToString()
        {
            return $"Settings{{ ID='{ID}', Autostart='{Autostart}', ListenIncomingCalls='{ListenIncomingCalls}', OffTheHook='{OffTheHook}', HoldRemoteForIMOverflow='{HoldRemoteForIMOverflow}', Reactions='{Reactions}', Marketing='{Marketing}', GeoLocation='{GeoLocation}', GeoLocationActive='{GeoLocationActive}', ProfileSet='{ProfileSet}'}}";
        }
    }
}
