namespace WELNEFEN.Sync.Manager
{
    using System.Threading.Tasks;

    using WELNEFEN.AppServices.Library;

    /// <summary>
    /// this class is used to encapsulate the Long Running Task required to monitor IMAP IDLE events
    /// </summary>
    public sealed class IMAPIdle
    {
        /// <summary>
        /// Initializes as necessary
        /// </summary>
        public extern IMAPIdle(
            IVMAAppServices appServices,
            string mdn,
            string loginToken,
            string serverURL,
            int port);

        /// <summary>
        /// Begins IMAP IDLE listening on INBOX
        /// </summary>
        public extern void StartIDLE();

        /// <summary>
        /// Begins IMAP IDLE listening on XINBOX
        /// </summary>
        public extern void StartXIDLEAbortTimer();

        /// <summary>
        /// Sends the DONE command to IMAP to abort IDLE listen
        /// </summary>
        public extern void StopIDLE();

    }
}
