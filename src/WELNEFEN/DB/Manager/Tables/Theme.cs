using System.ComponentModel;
using System.Runtime.CompilerServices;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using Windows.UI.Xaml.Data;

namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// Table: Theme
    /// </summary>
    [Table("Theme")]
    public sealed partial class Theme : INotifyPropertyChanged
    {
        public Theme() 
        {

        }

        /// <summary>
        /// Auto-increment key. ID and RowID below are both aliases of it.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Name { get; set; }
        public int ThemeType { get; set; }
        public int BubbleType { get; set; }
        public string FontFamily { get; set; }
        public int FontSize { get; set; }
        public bool ShowAvatar { get; set; }
        public string BackgroundColor { get; set; }
        public string HeaderBackgroundColor { get; set; }
        /// <summary>
        /// Each numbered header colour and background path is its own column, so the schema fixes
        /// the count at six.
        /// </summary>
        public string HeaderForegroundColor1 { get; set; }
        public string HeaderForegroundColor2 { get; set; }
        public string HeaderForegroundColor3 { get; set; }
        public string HeaderForegroundColor4 { get; set; }
        public string HeaderForegroundColor5 { get; set; }
        public string HeaderForegroundColor6 { get; set; }
        public string BackgroundImagePath1 { get; set; }
        public string BackgroundImagePath2 { get; set; }
        public string BackgroundImagePath3 { get; set; }
        public string BackgroundImagePath4 { get; set; }
        public string BackgroundImagePath5 { get; set; }
        public string BackgroundImagePath6 { get; set; }
        public string ThemeValue { get; set; }

        /// <summary>
        /// ID and RowID are two [Ignore]d names over Id. Setting either one sets the primary key.
        /// </summary>
        [Ignore]
        public int ID { get => Id; set => Id = value; }
        [Ignore]
        public int RowID { get => Id; set => Id = value; }

        public event PropertyChangedEventHandler PropertyChanged;
        
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// Prints only RowID and ThemeValue.
        /// </summary>
        public override string ToString()
        {
            return $"Theme{{ RowID='{RowID}', ThemeValue='{ThemeValue}'}}";
        }
    }
}
