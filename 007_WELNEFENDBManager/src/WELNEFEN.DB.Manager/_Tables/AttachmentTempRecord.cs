using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("AttachmentTemp")]
    internal sealed class AttachmentTempRecord : IAttachmentTempClass
    {
        private string fileName;
        public string get_FileName() => fileName;
        public void put_FileName(string value) => fileName = value;
    }

}
