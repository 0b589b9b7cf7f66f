using System;

namespace WELNEFEN.Ott.ClientInterface
{
    /// <summary>
    /// Brings the records changed on the server into the store
    /// </summary>
    public interface ISyncRecords
    {
        /// <summary>
        /// The date marks the point after which changes are to be brought in.
        /// </summary>
        void RecordUpdateAfter(DateTime date);
    }
}
