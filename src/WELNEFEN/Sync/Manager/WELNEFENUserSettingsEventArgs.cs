namespace WELNEFEN.Sync.Manager
{
    using System;
    using System.Collections.Generic;

    using WELNEFEN.AppServices.Library;
    using WELNEFEN.Global.Common;
    using WELNEFEN.Global.Common.Enums;
    using WELNEFEN.Global.Log;

    /// <summary>
    /// Handlers receive only the settings arguments and no sender. The arguments type does not
    /// derive from EventArgs, so this delegate does not follow the standard EventHandler pattern.
    /// </summary>
    public delegate void WELNEFENUserSettingsHandler(WELNEFENUserSettingsEventArgs e);

    /// <summary>
    /// this class is used to encapsulate an EventArgs object that is neded to notify WELNEFEN User Settings Event Subscribers
    /// </summary>
    public sealed class WELNEFENUserSettingsEventArgs
    {
        /// <summary>
        /// Initializes the event arguments
        /// </summary>
        /// <param name="listOfMutedUnMutedConversationIds">the Conversation IDs affected by the user settings change</param>
        /// <param name="welnefenUserSettingsType">the type of WELNEFEN USER Setting, could be as a result of call screening or notifications</param>
        public extern WELNEFENUserSettingsEventArgs(
            IList<int> listOfMutedUnMutedConversationIds,
            WELNEFENUserSettingsType welnefenUserSettingsType);
    }
}
