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

        
        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            return $"Settings{{ ID='{ID}', Autostart='{Autostart}', ListenIncomingCalls='{ListenIncomingCalls}', OffTheHook='{OffTheHook}', HoldRemoteForIMOverflow='{HoldRemoteForIMOverflow}', Reactions='{Reactions}', Marketing='{Marketing}', GeoLocation='{GeoLocation}', GeoLocationActive='{GeoLocationActive}', ProfileSet='{ProfileSet}'}}";
        }
    }
}
