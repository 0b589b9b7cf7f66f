using System;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper.Utils;
using WELNEFEN.DB.SQLiteWrapper;
using System.ComponentModel;
using Windows.UI.Xaml;
namespace WELNEFEN.DB.Manager.Tables
{
    [Table("OTTConfig")]
    public sealed partial class OTTConfig : INotifyPropertyChanged, IPayload
    {
        /// <summary>
        /// Channel
        /// Android, iOS, Windows(OTT Channel)
        /// </summary>
        public string Channel { get; set; } = null;
        /// <summary>
        /// Language settings settling
        /// English, Spanish, French, German
        /// </summary>
        public string Language { get; set; } = null;
        /// <summary>
        /// Language settings code
        /// en-en, sp-es, fr-fr, bd-de
        /// </summary>
        public string LanguageCode { get; set; } = null;
        /// <summary>
        /// Click first time in home page item
        /// YES-1 , NO-0
        /// </summary>
        public int ClickOnceHome { get; set; } = 0;
        /// <summary>
        /// Version OTTBack_1
        /// </summary>
        public string OTT { get; set; } = null;
        /// <summary>
        /// Version Object Model_1
        /// </summary>
        public string OM { get; set; } = null;
        /// <summary>
        /// App Current Theme
        /// </summary>
        public string Theme { get; set; } = null;
        /// <summary>
        /// App Current Accent color
        /// </summary>
        public string AccentColor { get; set; } = null;
        /// <summary>
        /// App Current Accent color light1
        /// </summary>
        public string AccentColorLight1 { get; set; } = null;
        /// <summary>
        /// App Current Accent color light2
        /// </summary>
        public string AccentColorLight2 { get; set; } = null;
        /// <summary>
        /// App Current Accent color light3
        /// </summary>
        public string AccentColorLight3 { get; set; } = null;
        /// <summary>
        /// App Current Accent color dark1
        /// </summary>
        public string AccentColorDark1 { get; set; } = null;
        /// <summary>
        /// App Current Accent color dark2
        /// </summary>
        public string AccentColorDark2 { get; set; } = null;
        /// <summary>
        /// App Current Accent color dark3
        /// </summary>
        public string AccentColorDark3 { get; set; } = null;
        /// <summary>
        /// Is Multi User Device
        /// </summary>
        public int IsMultiUserDevice { get; set; } = 0;
        /// <summary>
        /// Need To Send For Primary SSN
        /// </summary>
        public int NeedToSend4PrimarySSN { get; set; } = 0;
        /// <summary>
        /// Basic Max Uploaded Image Size
        /// </summary>
        public uint MaxUploadImageSize { get; set; } = 3145728;
        /// <summary>
        /// VERSON 
        /// </summary>
        public string Version { get; set; } = null;
        /// <summary>
        /// Is UpdateDisable Device
        /// </summary>
        public bool IsUpdateDisableDevice { get; set; } = false;
        /// <summary>
        /// None of the auto-properties raise this event. The initializers give a new instance null
        /// strings, 0 for the int flags, false for IsUpdateDisableDevice and 3145728 for
        /// MaxUploadImageSize, and any value left unassigned keeps them. ClickOnceHome uses 1 for
        /// yes and 0 for no.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// propertyName is not checked. Pass the property's exact name, for example "Theme", or
        /// bindings on that property will not refresh.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
