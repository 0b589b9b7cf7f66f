using System;
using System.Collections.Generic;
using WELNEFEN.Global.Common.Enums;

namespace WELNEFEN.Sync.Library
{
    /// <summary>
    /// The conversations muted or unmuted by a change of the user's settings on the server.
    /// </summary>
    public sealed class UserSettingsEventArgsImpl
    {
        /// <summary>
        /// The list is kept as passed, so later changes by the caller show through ConversationIds.
        /// </summary>
        public UserSettingsEventArgsImpl(IList<int> listOfMutedUnMutedConversationIds, WELNEFENUserSettingsType welnefenUserSettingsType)
        {
            ConversationIds = listOfMutedUnMutedConversationIds;
            SettingsType = welnefenUserSettingsType;
        }

        public IList<int> ConversationIds { get; private set; }

        public WELNEFENUserSettingsType SettingsType { get; private set; }
    }
}
