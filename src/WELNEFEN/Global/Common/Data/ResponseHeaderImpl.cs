using WELNEFEN.Global.Common.Enums;

namespace WELNEFEN.Global.Common.Data
{
    internal sealed partial class ResponseHeaderImpl
    {
        public ReponseHeaderKeyType Key { get; set; }

        public object Value { get; set; }

        /// <summary>
        /// Renders as "Key: Value". A null Value leaves just "Key: ".
        /// </summary>
        public override string ToString()
        {
            return Key + ": " + Value;
        }
    }
}
