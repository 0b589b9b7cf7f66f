using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// The MAC and IMEI values are plain strings, and nothing here checks the formats noted below,
    /// so callers must supply them in that form.
    /// </summary>
    [Table("Device")]
    public sealed class Device : INotifyPropertyChanged, IPayload
    {
        // Wifi Mac Address or cell Mac Address.any Mac Address   OTT Core Only accepts Mac address format
        // Mac address format: "AA:BB:CC:DD:EE:FF"
        public string MACAddress { get; set; } = null;
        // IMEI ID
        // IMEI Format: 0123-456789-012345-6 OR 012345678901236
        public string DeviceIMEIId { get; set; } = null;
        // Device Name, if any
        public string DeviceName { get; set; } = null;
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
