/*
 * Stores and updates chat messages in SQLite together with the rows that hang off them:
 * conversations, message mappings, delivery statuses, attachments, groups, profiles, link queues
 * and link previews. Transactional methods take a connection from ConnectionManager, begin a
 * transaction, build EntityManager objects bound to that connection, then commit or roll back and
 * close the connection and dispose the managers in finally. Lookups go through query helpers that
 * are not handed that connection object. Most public methods run their work inside a lambda passed
 * to RetryMethodOperation.RetryMethod. The one piece of shared state is a static semaphore held
 * around the conversation and group inserts. Some methods commit first and then write message and
 * conversation status outside the transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace WELNEFEN.DB.Manager.Query
{
    using Helper;
    using Tables;
    using WELNEFEN.Global.Common.Enums;
    using WELNEFEN.Global.Utility;
    using WELNEFEN.Global.Utility.RTComponent;
    using WELNEFEN.Global.Log;
    using WELNEFEN.Global.Common;
    using WELNEFEN.DB.SQLiteWrapper;

    /// <summary>
    /// Holds only static members, so callers never create an instance, and the semaphore below is
    /// shared by every caller in the process.
    /// </summary>
    public sealed class MessageDbOperation
    {
        /// <summary>
        /// Single-permit semaphore shared by TransInsertMessage, TryInsertConversation and
        /// TransInsertUpdateOTTGroupIdById. Each of them looks up a conversation or group and then
        /// inserts one when none is found. The semaphore keeps those lookup-then-insert steps one
        /// at a time, so two concurrent callers cannot both miss the lookup and both insert.
        /// </summary>
        private static SemaphoreSlim lockMessageInsertObject = new SemaphoreSlim(1);

        /// <summary>
        /// Wait timeout in milliseconds, so 20 seconds. When it elapses Wait returns false and the
        /// caller carries on without the permit. That is why each caller records the result and
        /// releases only when it was granted.
        /// </summary>
        private const int lockTimeout = 20000;

        /// <summary>
        /// This function inserts message, Conversation and Contact
        /// </summary>
        public static int TransInsertMessage([In]MessageRecord message, [In]MessageMappingRecord messageMapping, [In]IList<DeliveryStatusRecord> deliveryStatusList, [In]IList<AttachmentRecord> attachmentList, [In]GroupRecord group)
        {
            // A null message returns -1 before the lock or a connection is taken. Otherwise the
            // method returns one of three values: the new message Id; the Id of a stored message
            // with the same ClientMessageId, for a cloud group message; or -1 when a mapping,
            // delivery status, attachment, group or profile write fails and the transaction is
            // rolled back.
            if (message == null)
                return -1;

            // Every working local is declared inside the lambda, so each invocation by RetryMethod
            // starts with fresh managers, flags and ids and does not see values from an earlier
            // pass.
            return RetryMethodOperation.RetryMethod<int>(() =>
            {
                // Names the failing helper for the LogAndRollBack message in the group and profile
                // section.
                string methodName = string.Empty;

                // Records whether Wait actually granted the permit. Without it, the finally block
                // could release a permit this call never took and raise the semaphore count above
                // one.
                bool isLocalLockAcquired = false;

                // The managers start as null so that finally disposes only the ones the taken path
                // actually created.
                EntityManager<MessageRecord> messageEntity = null;
                EntityManager<ConversationRecord> conversationEntity = null;
                EntityManager<MessageMappingRecord> messageMappingEntity = null;
                EntityManager<AttachmentRecord> attachmentEntity = null;
                EntityManager<DeliveryStatusRecord> deliveryStatusEntity = null;
                EntityManager<GroupRecord> groupEntity = null;
                EntityManager<ProfileRecord> profileEntity = null;
                EntityManager<GroupProfileRecord> groupProfileEntity = null;

                SQLiteConnection connection = null;

                // Set when this message becomes the newest in its conversation. It is true for a
                // newly inserted conversation. For an existing one it is true only when the
                // message CreatedOn is later than the stored conversation CreatedOn. It selects
                // the full conversation update instead of the unread-count-only update.
                bool isUpdateMaxMessageDateTimeRequired = false;

                // Stays 0 when the conversation insert reports no row. That 0 is then written into
                // message.ConversationId.
                int conversationId = 0;

                // Stays 0 when the message insert reports no row. The 0 is still stamped on the
                // mapping, delivery status and attachment rows, and it becomes the return value.
                int messageId = 0;

                // Set when the display id computed for this message differs from the one stored on
                // the existing conversation. It picks the update variant that also rewrites
                // DisplayConversationId.
                bool isUpdateDisplayConversationIdRequired = false;

                try
                {
                    #region define variables

                    // The permit is requested before the connection is opened and is held through
                    // commit, so the conversation lookup and insert below cannot interleave with
                    // another locked caller.
                    isLocalLockAcquired = lockMessageInsertObject.Wait(lockTimeout);
                    connection = ConnectionManager.GetConnection();
                    // Every write below goes through managers bound to this connection, so a
                    // single Commit or Rollback covers the conversation, message, mapping,
                    // statuses, attachments, group and profiles together.
                    connection.BeginTransaction();
                    // Normalises the subject before it is copied into the conversation and used in
                    // the MMS test further down. A null subject becomes empty, and any other
                    // subject is trimmed. For example, "  Hi " becomes "Hi" and "   " becomes "",
                    // which then counts as empty.
                    if (!string.IsNullOrEmpty(message.Subject))
                    {
                        message.Subject = message.Subject.Trim();
                    }
                    else
                    {
                        message.Subject = string.Empty;
                    }
                    // Candidate conversation built from the message. When no conversation exists
                    // it is the row that gets inserted. Otherwise it only carries the new
                    // latest-message, unread-count and type values into the update calls, and its
                    // Id is filled in just before the unread-count-only update.
                    ConversationRecord conversation = new ConversationRecord()
                    {
                        DisplayConversationId = message.IgnoreProp_DisplayConversationId,
                        MessageType = message.MessageType,
                        UnreadCount = 0,
                        IsDeleting = false,
                        IsMute = false,
                        StatusType = message.StatusType,
                        ComposeMessageType = message.IgnoreProp_ComposeMessageType,
                        Subject = message.Subject
                    };

                    // For cloud messages that belong to a group, this step fills in missing
                    // display and group names. It also stops a repeated message by ClientMessageId
                    // and stamps the group id on both records.
                    if (message.SourceType == MessageSourceType.CloudMessage && group != null)
                    {
                        // A display id supplied by the caller is kept as is, and one is derived
                        // from the group profiles only when none is supplied.
                        if (string.IsNullOrEmpty(message.IgnoreProp_DisplayConversationId))
                        {
                            // Returns an empty string when the group has no profiles or building
                            // the id throws. In that case the message keeps its empty display id.
                            string displayConversationId = getDisplayConversationIdForGroup(message.Sender, group);
                            if (!string.IsNullOrEmpty(displayConversationId))
                            {
                                // The chained assignment keeps the candidate conversation and the
                                // message using the same derived display id.
                                conversation.DisplayConversationId = message.IgnoreProp_DisplayConversationId = displayConversationId;
                                // A non-private group that has no name takes the derived display
                                // id as its name, so the group row written later is not saved
                                // without a name.
                                if (!group.IsPrivateGroup && string.IsNullOrEmpty(group.Name))
                                {
                                    group.Name = displayConversationId;
                                }
                            }
                        }

                        #region fill OTTGroup type

                        if (group.IsPrivateGroup)
                            conversation.OTTGroupType = OTTGroupType.Private;
                        else
                            conversation.OTTGroupType = OTTGroupType.Group;

                        #endregion

                        // A cloud group message whose ClientMessageId is already stored returns
                        // that message's Id without writing anything. The return happens inside
                        // try, so finally still closes the connection and releases the semaphore.
                        MessageRecord existingMessage = MessageQuery.GetMessageByClientMessageId(message.ClientMessageId);
                        if (existingMessage != null && !string.IsNullOrEmpty(existingMessage.ClientMessageId))
                        {
                            return existingMessage.Id;
                        }
                        // Group messages always produce a Group conversation, and the OTTGroupId
                        // is copied onto both the conversation and the message so later lookups by
                        // group id find them.
                        conversation.ConversationType = ConversationType.Group;
                        conversation.OTTGroupId = group.OTTGroupId;
                        message.OTTGroupId = group.OTTGroupId;
                    }

                    // Stays null when no matching conversation is found, and null sends the flow
                    // to the insert branch below.
                    ConversationRecord existingConversation = null;

                    // Cloud messages are matched to a conversation only through their group. A
                    // cloud message with a null group skips every lookup, so it always reaches the
                    // insert branch.
                    if (message.SourceType == MessageSourceType.CloudMessage)
                    {
                        if (group != null)
                        {
                            // The group id is tried first. A private group with no conversation
                            // under that id falls back to the display id, so a private chat first
                            // stored by display id is reused rather than duplicated.
                            existingConversation = ConversationDBQuery.GetConversationByOTTGroupId(group.OTTGroupId, false);
                            if (existingConversation == null && group.IsPrivateGroup)
                            {
                                //multiple private group where created using two div app
                                existingConversation = ConversationDBQuery.GetConversationByDisplayConversationId(message.IgnoreProp_DisplayConversationId, false);
                            }
                            if (existingConversation != null)
                            {
                                if (group.IsPrivateGroup)
                                    existingConversation.OTTGroupType = OTTGroupType.Private;
                                else
                                    existingConversation.OTTGroupType = OTTGroupType.Group;
                            }
                        }
                    }
                    else
                    {
                        // Non-cloud messages are looked up by display id. An id with more than one
                        // ';'-separated part, such as "a;b" (two parts), is matched exactly. A
                        // single id such as "a", or a null or empty value, goes to the list
                        // lookup.
                        if (!string.IsNullOrEmpty(message.IgnoreProp_DisplayConversationId) && message.IgnoreProp_DisplayConversationId.Split(';').Count() > 1)
                        {
                            existingConversation = ConversationDBQuery.GetConversationByDisplayConversationId(message.IgnoreProp_DisplayConversationId, false);
                        }
                        else
                        {
                            // From the list, the first non-group conversation wins. If there are
                            // only group conversations, the first one whose group is private is
                            // chosen. If none matches, the value stays null and a new conversation
                            // is inserted.
                            IList<ConversationRecord> existingConversationList = ConversationDBQuery.GetConversationListByDisplayConversationId(message.IgnoreProp_DisplayConversationId, false);
                            if (existingConversationList != null)
                            {
                                // FirstOrDefault takes the first non-group match in the order the
                                // query returned them.
                                ConversationRecord existingConversationNotGroup = existingConversationList.Where(x => x.ConversationType != ConversationType.Group).FirstOrDefault();

                                if (existingConversationNotGroup == null)
                                {
                                    var existingConversationGroupList = existingConversationList.Where(x => x.ConversationType == ConversationType.Group);
                                    if (existingConversationGroupList != null)
                                    {
                                        foreach (ConversationRecord convGroup in existingConversationGroupList)
                                        {
                                            if (convGroup != null)
                                            {
                                                // The group row is read only to decide privacy. A
                                                // missing group or a non-private group is passed
                                                // over, and the loop moves on to the next candidate.
                                                GroupRecord tmpGroup = GroupQuery.GetGroupByOTTGroupId(convGroup.OTTGroupId, false);
                                                if (tmpGroup != null && tmpGroup.IsPrivateGroup)
                                                {
                                                    existingConversation = convGroup;
                                                    existingConversation.OTTGroupType = OTTGroupType.Private;
                                                    break;
                                                }

                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    existingConversation = existingConversationNotGroup;
                                }
                            }
                        }
                    }

                    // The insert path. On success the insert fills conversation.Id.
                    // existingConversation then points at the candidate itself, so the unread
                    // count below starts from the candidate's 0, and the later OTTGroupId backfill
                    // check compares the record with itself and is skipped.
                    if (existingConversation == null) //doesn't exists
                    {
                        conversationEntity = new EntityManager<ConversationRecord>(connection);
                        if (conversationEntity.Insert(conversation) > 0)
                        {
                            conversationId = conversation.Id;
                        }

                        isUpdateMaxMessageDateTimeRequired = true;
                        existingConversation = conversation;
                    }
                    else
                    {
                        conversationId = existingConversation.Id;
                        // Compares against the stored conversation CreatedOn, which the
                        // newest-message update keeps equal to the latest message time. With
                        // stored 10:00 and an incoming 10:05 the update is needed; with an
                        // incoming 09:59 it is not. DateTimeOffset.Ticks counts each value's own
                        // clock time, not UTC, so offsets are ignored.
                        DateTimeOffset existingConversationMaxMessageDateTime = existingConversation.CreatedOn;
                        DateTimeOffset currentMessageCreatedOn = message.CreatedOn;
                        if (currentMessageCreatedOn.Ticks > existingConversationMaxMessageDateTime.Ticks)
                            isUpdateMaxMessageDateTimeRequired = true;
                        else
                            isUpdateMaxMessageDateTimeRequired = false;

                        // The candidate holds the display id computed for this message. A
                        // difference from the stored id makes the later update rewrite the
                        // conversation's display id as well.
                        if (conversation.DisplayConversationId != existingConversation.DisplayConversationId)
                        {
                            isUpdateDisplayConversationIdRequired = true;
                        }
                        //Mark IsRead, based on the lastOTTMessageReadDateTime and current message createdOnn
                        if (message.IsIncoming && message.SourceType == MessageSourceType.CloudMessage)
                        {
                            // Incoming cloud messages created at or before the conversation's last
                            // OTT read time are stored already read. MinValue means no read time
                            // has been recorded, so nothing is marked read.
                            DateTimeOffset lastOttReadTime = existingConversation.LastOTTMessageReadDateTime;
                            if (existingConversation.LastOTTMessageReadDateTime != DateTimeOffset.MinValue)
                            {
                                if (currentMessageCreatedOn.Ticks <= lastOttReadTime.Ticks)
                                    message.IsRead = true;
                            }
                        }
                    }

                    //Unread count - based on setting should be updated.
                    int updatedUnReadCount = existingConversation.UnreadCount;
                    // Records whether this message raised the unread count. For an existing
                    // conversation that is not getting the newest-message update, this flag alone
                    // triggers the unread-count update.
                    bool isNonZeroUnReadCount = false;
                    // Only incoming unread messages count. Outgoing messages and messages marked
                    // read just above leave the count unchanged.
                    if ((!message.IsRead) && message.IsIncoming)
                    {
                        // The count rises unless the mute setting is on and the conversation is
                        // muted. With the setting on and the conversation muted there is no
                        // increment; with the setting off, or with an unmuted conversation, the
                        // count goes up by one.
                        if (!UserSettingsImpl.IsMuteConversationConfigurationOn || !existingConversation.IsMute) //setting enabled OR  Not mute or disabled always
                        {
                            updatedUnReadCount += 1;
                            isNonZeroUnReadCount = true;
                        }
                    }
                    //only unreadCount
                    conversation.UnreadCount = updatedUnReadCount;

                    message.ConversationId = conversationId;

                    // With a null or empty list, `?.Count > 0` is false and the message keeps its
                    // own AttachmentCount. That value then feeds the MMS test just below.
                    if (attachmentList?.Count > 0)
                        message.AttachmentCount = attachmentList.Count;

                    // Content type is inferred from the body for Email, for SMS, and for MMS that
                    // has neither a subject nor attachments. Other MMS keep their content type
                    // unchanged.
                    if (message.MessageType == MessageType.Email
                        || message.MessageType == MessageType.SMS
                        || (message.MessageType == MessageType.MMS && string.IsNullOrEmpty(message.Subject) && (message.AttachmentCount == 0)))
                    {
                        // An explicit content type set by the caller is kept, and only Unknown and
                        // General are replaced by the inferred type.
                        if (message.ContentType == MessageContentType.Unknown
                            || message.ContentType == MessageContentType.General)
                        {
                            message.ContentType = CommonUtility.GetMessageContentType(message.Body);
                        }
                    }
                    messageEntity = new EntityManager<MessageRecord>(connection);
                    // The message is inserted after its ConversationId is set and before the child
                    // rows, because mappings, statuses and attachments all take messageId from the
                    // Id that the insert fills in.
                    if (messageEntity.Insert(message) > 0)
                    {
                        messageId = message.Id;
                        conversation.MessageId = messageId;
                    }

                    // The newest-message path copies the message's time, text, status and subject
                    // onto the conversation. LatestMessage uses the trimmed body first, then the
                    // trimmed subject, and is empty when the message has only attachments.
                    if (isUpdateMaxMessageDateTimeRequired)
                    {
                        conversation.MessageId = message.Id;
                        conversation.CreatedOn = message.CreatedOn;
                        if (!string.IsNullOrEmpty(message.Body))
                        {
                            conversation.LatestMessage = message.Body.Trim();
                        }
                        else if (!string.IsNullOrEmpty(message.Subject))
                        {
                            conversation.LatestMessage = message.Subject.Trim();
                        }
                        else //It can be empty, in case message contains only an attachment
                        {
                            conversation.LatestMessage = string.Empty;
                        }
                        // The conversation's status follows the newest message, so the list view
                        // shows that message's status.
                        conversation.StatusType = message.StatusType;
                        if (!string.IsNullOrEmpty(message.Subject))
                        {
                            conversation.Subject = message.Subject.Trim();
                        }
                        else
                        {
                            conversation.Subject = string.Empty;
                        }
                        // Both update variants receive a manager bound to this transaction's
                        // connection, so the conversation changes commit or roll back with the
                        // message insert.
                        conversationEntity = new EntityManager<ConversationRecord>(connection);
                        if (isUpdateDisplayConversationIdRequired)
                        {
                            ConversationOperations.UpdateExistingConversationAndDisplayConversationId(conversation.MessageId, conversation.DisplayConversationId, conversation.CreatedOn, conversation.LatestMessage, conversationId, conversation.UnreadCount, conversation.StatusType, conversation.Subject, conversation.OTTGroupType, conversationEntity);
                        }
                        else
                        {
                            ConversationOperations.UpdateExistingConversation(conversation.MessageId, conversation.CreatedOn, conversation.LatestMessage, conversationId, conversation.UnreadCount, conversation.StatusType, conversation.Subject, conversation.OTTGroupType, conversationEntity);
                        }

                        //Should update this if OTTGroupId is 0 / Null
                        if (string.IsNullOrEmpty(existingConversation.OTTGroupId) && !string.IsNullOrEmpty(conversation.OTTGroupId))
                        {
                            // Backfills the group id on an existing conversation that had none,
                            // once a group message arrives for it. For a freshly inserted
                            // conversation both sides are the same record, so this call is
                            // skipped.
                            ConversationOperations.UpdateExistingOTTGroupIdForGivenConversation(conversationId, conversation.OTTGroupId, conversation.OTTGroupType, conversationEntity);
                        }

                    }
                    else if (isNonZeroUnReadCount) //also update the unReadCount
                    {
                        // Used when the message is not the newest but did raise the unread count.
                        // The candidate's Id is set to the existing row's Id so the unread-count
                        // update targets that row.
                        conversationEntity = new EntityManager<ConversationRecord>(connection);
                        conversation.Id = conversationId;
                        ConversationOperations.UpdateConversationWithUnReadCount(conversation, conversationEntity);
                    }

                    // The mapping row gets the new message Id. On failure the whole transaction is
                    // rolled back and -1 is returned, and finally still releases the semaphore.
                    if (messageMapping != null)
                    {
                        messageMappingEntity = new EntityManager<MessageMappingRecord>(connection);
                        messageMapping.MessageId = messageId;
                        if (!MessageMappingOperations.InsertMessageMapping(messageMapping, messageMappingEntity))
                        {
                            connection.Rollback();
                            connection.Close();
                            DBLogger.Log.LogMessage("Transaction Rolling Back - InsertMessageMapping Failed!! at TransInsertMessage()", LoggerType.Error);
                            return -1;
                        }
                    }

                    // Each delivery status is stamped with the message Id and inserted in list
                    // order. The first failure rolls back everything written so far, including the
                    // message and conversation.
                    if (deliveryStatusList != null && deliveryStatusList.Count != 0)
                    {
                        deliveryStatusEntity = new EntityManager<DeliveryStatusRecord>(connection);
                        foreach (var deliveryStatus in deliveryStatusList)
                        {
                            deliveryStatus.MessageId = messageId;
                            if (!DeliveryStatusDbOperations.InsertDeliveryStatus(deliveryStatus, deliveryStatusEntity))
                            {
                                connection.Rollback();
                                connection.Close();
                                DBLogger.Log.LogMessage("Transaction Rolling Back - InsertDeliveryStatus Failed!! at TransInsertMessage()", LoggerType.Error);
                                return -1;
                            }
                        }
                    }

                    // Attachments follow the same stamp-then-insert rule, and one failed
                    // attachment undoes the whole insert.
                    if (attachmentList != null && attachmentList.Count != 0)
                    {
                        attachmentEntity = new EntityManager<AttachmentRecord>(connection);
                        foreach (var attachment in attachmentList)
                        {
                            attachment.MessageId = messageId;
                            if (!AttachmentOperations.InsertAttachment(attachment, attachmentEntity))
                            {
                                connection.Rollback();
                                connection.Close();
                                DBLogger.Log.LogMessage("Transaction Rolling Back - InsertAttachment Failed!! at TransInsertMessage()", LoggerType.Error);
                                return -1;
                            }
                        }
                    }

                    //Insert Group Object
                    if (group != null)
                    {
                        // Filled by InsertOrUpdateGroup through an out parameter. False routes
                        // through LogAndRollBack, which returns -1.
                        bool isSucessGroup = false;

                        #region Insert or update group

                        string oTTGroupId = string.Empty;

                        // Creates groupEntity on this connection through the out parameter, so the
                        // finally block can dispose it. Also returns the OTTGroupId to use as the
                        // key for the group-profile links below.
                        InsertOrUpdateGroup(group, out groupEntity, connection, out isSucessGroup, out oTTGroupId);

                        if (!isSucessGroup)
                        {
                            methodName = "InsertOrUpdateGroup";
                            return LogAndRollBack(connection, methodName);
                        }

                        #endregion

                        // For each profile, the profile row is inserted or refreshed first, and
                        // then its link to the group with its admin flag. A failure in either step
                        // rolls back the entire message insert.
                        if (group.IgnoreProp_Profiles != null && group.IgnoreProp_Profiles.Count != 0)
                        {
                            profileEntity = new EntityManager<ProfileRecord>(connection);
                            foreach (var profile in group.IgnoreProp_Profiles)
                            {
                                #region Check and insert if the profile does not exists

                                if (!InsertOrUpdateProfile(profileEntity, profile))
                                {
                                    methodName = "InsertOrUpdateProfile";
                                    return LogAndRollBack(connection, methodName);
                                }
                                #endregion

                                #region Check GroupProfile - insert / update

                                groupProfileEntity = new EntityManager<GroupProfileRecord>(connection);
                                // Links the profile to the group under the id returned by
                                // InsertOrUpdateGroup, carrying the admin flag from the profile's
                                // IgnoreProp_IsAdmin.
                                if (!InsertOrUpdateGroupProfile(groupProfileEntity, oTTGroupId, profile.IgnoreProp_IsAdmin, profile.OTTProfileId))
                                {
                                    methodName = "InsertOrUpdateGroupProfile";
                                    return LogAndRollBack(connection, methodName);
                                }
                                #endregion
                            }
                        }
                    }

                    // Commit happens only after every child write has succeeded. The finally block
                    // then closes the connection again, disposes the managers and releases the
                    // permit.
                    connection.Commit();
                    connection.Close();
                    #endregion
                }
                catch (Exception ex)
                {
                    // Any exception rolls back the open transaction, is logged as fatal and is
                    // rethrown, so the exception reaches RetryMethod instead of a -1 return.
                    if (connection != null)
                        connection.Rollback();
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Fatal, true);
                    throw;
                }
                finally
                {
                    if (connection != null)
                        connection.Close();
                    if (messageEntity != null)
                        messageEntity.Dispose();
                    if (conversationEntity != null)
                        conversationEntity.Dispose();
                    if (messageMappingEntity != null)
                        messageMappingEntity.Dispose();
                    if (attachmentEntity != null)
                        attachmentEntity.Dispose();
                    if (deliveryStatusEntity != null)
                        deliveryStatusEntity.Dispose();
                    if (groupEntity != null)
                        groupEntity.Dispose();
                    if (profileEntity != null)
                        profileEntity.Dispose();
                    if (groupProfileEntity != null)
                        groupProfileEntity.Dispose();

                    // Releases only a permit that Wait actually granted. When the wait timed out,
                    // the method ran without the permit and must not add one.
                    if (isLocalLockAcquired)
                        lockMessageInsertObject?.Release();
                }

                return messageId;

            }, 50);
        }

        /// <summary>
        /// Inserts a conversation only when none has the same display id, under the shared
        /// semaphore. Returns the new Id, or -1 in three cases: one already exists, the insert
        /// reports no row, or an exception occurs. Exceptions are logged and not rethrown. No
        /// transaction is opened, and RetryMethod is not used.
        /// </summary>
        public static int TryInsertConversation([In]ConversationRecord conversation)
        {
            int conversationId = -1;
            bool isLocalLockAcquired = false;
            try
            {
                isLocalLockAcquired = lockMessageInsertObject.Wait(lockTimeout);
                // A null conversation throws at the property access. The catch logs it, and -1 is
                // returned.
                if (ConversationDBQuery.GetConversationByDisplayConversationId(conversation.DisplayConversationId, false) == null)
                {
                    // The Default-behaviour manager is used instead of a shared transaction
                    // connection, and the using block disposes it straight after the insert.
                    using (EntityManager<ConversationRecord> conversationEntity = new EntityManager<ConversationRecord>(ConnectionBehavior.Default))
                    {
                        if (conversationEntity.Insert(conversation) > 0)
                        {
                            conversationId = conversation.Id;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                DBLogger.Log.LogMessage(exp);
            }
            finally
            {
                if (isLocalLockAcquired)
                    lockMessageInsertObject?.Release();
            }
            return conversationId;
        }

        /// <summary>
        /// Builds a display conversation id from the group's profile phone numbers, the sender and
        /// the local number. Returns an empty string when the group or its profiles are missing or
        /// empty, or when building throws, because the exception is logged and swallowed.
        /// </summary>
        private static string getDisplayConversationIdForGroup(string senderMDN, GroupRecord group)
        {
            string oldDisplayConversationId = string.Empty;
            string displayConversationId = string.Empty;

            if (group == null || group.IgnoreProp_Profiles == null || group.IgnoreProp_Profiles.Count < 1)
                return displayConversationId;
            try
            {
                //get joined user
                var joinedUser = group.IgnoreProp_Profiles.Where((profileInfo) =>
                {
                    return profileInfo.OTTProfileId == group.CreatorOTTProfileId;
                }).Select((profileInfo) => profileInfo.MDN).FirstOrDefault();

                // The local number and each profile number are parsed with the "US" region and the
                // first result is taken, so numbers written in different formats still compare
                // equal below.
                string parsedUserMDN = ComponentUtility.ParsePhoneNumbers(new List<string> { UserSettingsImpl.MDN }, "US").FirstOrDefault();

                List<string> participants = new List<string>();
                foreach (var profile in group.IgnoreProp_Profiles)
                {
                    if (profile != null)
                    {
                        string parsedProfileMDN = ComponentUtility.ParsePhoneNumbers(new List<string> { profile.MDN }, "US").FirstOrDefault();
                        // Private groups leave out the profile whose parsed number equals the
                        // local user's number. Other groups add every non-null profile. Either
                        // way, the raw MDN is added, not the parsed one.
                        if (group.IsPrivateGroup) //do not add the local user
                        {
                            if (parsedProfileMDN != parsedUserMDN)
                            {
                                participants.Add(profile.MDN);
                            }
                        }
                        else
                        {
                            //builds conversation id for group chat with both creater and way of join(librariy)
                            participants.Add(profile.MDN);
                        }
                    }

                }
                //Build display conversationId from OTT GroupProfiles
                displayConversationId = ComponentUtility.BuildConversationID(parsedUserMDN, senderMDN, participants);
                // Trailing separators are removed, so "a;b;" becomes "a;b". If nothing is left,
                // ";" is used in place of an empty result.
                displayConversationId = displayConversationId.TrimEnd(';');
                if (string.IsNullOrEmpty(displayConversationId))
                {
                    displayConversationId = ";";
                }
            }
            catch (Exception exp)
            {
                DBLogger.Log.LogMessage(exp);
            }
            return displayConversationId;
        }

        /// <summary>
        /// Shared failure exit for the group and profile steps of TransInsertMessage. It rolls
        /// back, closes, logs which helper failed and returns -1, which the caller passes on as its
        /// own return value.
        /// </summary>
        private static int LogAndRollBack(SQLiteConnection connection, string methodName)
        {
            connection.Rollback();
            connection.Close();
            DBLogger.Log.LogMessage("Transaction Rolling Back - " + methodName + " Failed!! at TransInsertMessage()", LoggerType.Error);
            return -1;
        }

        /// <summary>
        /// Links a profile to a group. No link yet means an insert. A link whose admin flag differs
        /// is updated. A link with the same flag returns true without writing. The existence check
        /// goes through GroupProfileQuery, not the passed manager.
        /// </summary>
        internal static bool InsertOrUpdateGroupProfile(EntityManager<GroupProfileRecord> groupProfileEntity,
            string oTTgroupId, bool isAdmin, string oTTProfileId)
        {
            bool isSucess = true;
            var existingGroupProfile = GroupProfileQuery.GetGroupProfileByOTTProfileIdAndOTTGroupId(oTTProfileId, oTTgroupId);
            // New link rows take the group id passed in by the caller, not a value read from the
            // database.
            if (existingGroupProfile == null)
            {
                existingGroupProfile = new GroupProfileRecord()
                {
                    OTTGroupId = oTTgroupId,
                    OTTProfileId = oTTProfileId,
                    IsAdmin = isAdmin
                };
                isSucess = GroupProfileOperation.InsertGroupProfile(existingGroupProfile, groupProfileEntity);
            }
            //Update is available
            else if (existingGroupProfile.IsAdmin != isAdmin)
            {
                existingGroupProfile.IsAdmin = isAdmin;
                isSucess = GroupProfileOperation.UpdateGroupProfileByOTTProfileIdAndOTTGroupId(existingGroupProfile, groupProfileEntity);
            }

            return isSucess;
        }

        /// <summary>
        /// Inserts a profile that is not yet stored. A stored profile is overwritten only when the
        /// incoming UpdatedOn ticks are strictly greater. For example, incoming 12:00 over stored
        /// 11:00 updates, while an equal or older timestamp returns true without writing.
        /// </summary>
        internal static bool InsertOrUpdateProfile(EntityManager<ProfileRecord> profileEntity,
            ProfileRecord profileItem)
        {
            bool isSucess = true;
            //check and add profile
            var existingProfile = ProfileDbQueries.GetProfileByOTTProfileId(profileItem.OTTProfileId);
            if (existingProfile == null)
            {
                isSucess = ProfileDbOperations.InsertProfile(profileItem, profileEntity);
            }
            //Update is available (date time stamp)
            else if (profileItem.UpdatedOn.Ticks > existingProfile.UpdatedOn.Ticks)
            {
                isSucess = ProfileDbOperations.UpdateProfileByOTTProfileId(profileItem, profileEntity);
            }

            return isSucess;
        }

        /// <summary>
        /// Always creates groupEntity on the caller's connection, and the caller owns it and
        /// disposes it. An unknown OTTGroupId is inserted; a known one is updated without any
        /// comparison. The group id is returned through oTTgroupId.
        /// </summary>
        internal static void InsertOrUpdateGroup(GroupRecord group, out EntityManager<GroupRecord> groupEntity,
            SQLiteConnection connection, out bool isSucessGroup, out string oTTgroupId)
        {
            groupEntity = new EntityManager<GroupRecord>(connection);

            var existingGroup = GroupQuery.GetGroupByOTTGroupId(group.OTTGroupId, false);

            isSucessGroup = false;
            oTTgroupId = string.Empty;
            if (existingGroup == null)
            {
                isSucessGroup = GroupDbOperations.InsertGroup(group, groupEntity);
                oTTgroupId = group.OTTGroupId;
            }
            else
            {
                isSucessGroup = GroupDbOperations.UpdateGroupByOTTGroupId(group, groupEntity);
                // For an existing group the returned id comes from the stored row, so
                // group-profile links use the key the database already has.
                oTTgroupId = existingGroup.OTTGroupId;
            }
        }

        /// <summary>
        /// [PT-1197]
        /// This function updates ClientMessageId by MessageId
        /// </summary>
        public static bool UpdateClientMessageIdByMessageId([In]int messageId, [In]string clientMessageId)
        {
            // Ids below 1 throw before any database work. Otherwise ClientMessageId is set on the
            // row with that Id, and the method returns true when at least one row changed.
            if (messageId < 1)
                throw new ArgumentNullException("Value must be a greater than zero", "messageId");

            return RetryMethodOperation.RetryMethod<bool>(() =>
            {
                bool isSuccess = false;
                try
                {
                    if (messageId > 0)
                    {
                        // The ? placeholders are bound in order: clientMessageId, then messageId.
                        string query = "UPDATE [Message] SET [ClientMessageId] = ? WHERE [Id]=? ;";

                        int nRet = -1;
                        // The Default-behaviour manager runs the single UPDATE without an explicit
                        // transaction, and the using block disposes it right away.
                        using (EntityManager<MessageRecord> messageEntity = new EntityManager<MessageRecord>(ConnectionBehavior.Default))
                        {
                            nRet = messageEntity.ExecuteNonQuery(query, clientMessageId, messageId);
                        }
                        if (nRet > 0)
                        {
                            isSuccess = true;
                        }
                    }

                }
                catch (Exception exp)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
                return isSuccess;
            }, 50);
        }

        /// <summary>
        /// [PT-1197]
        /// This function updates OTTMessageId, CreatedOn and MessageSourceType by ClientMessageId
        /// </summary>
        public static bool UpdateOTTMessageIdByClientMessageId([In]string clientMessageId, [In]string ottMessageId, [In]DateTimeOffset createdOn)
        {
            // A null or empty ottMessageId throws before any work. Every row with the given
            // ClientMessageId gets the OTT id, the caller's CreatedOn and the cloud source type.
            // Returns true when at least one row changed.
            if (string.IsNullOrEmpty(ottMessageId))
                throw new ArgumentNullException("Value must be a greater than zero", "ottMessageId");

            return RetryMethodOperation.RetryMethod<bool>(() =>
            {
                bool isSuccess = false;
                try
                {
                    // SourceType is put into the SQL text by string.Format as the integer value of
                    // CloudMessage. The other three values stay bound parameters, in the order
                    // ottMessageId, createdOn, clientMessageId. The SQL has no other braces, so
                    // Format changes only that placeholder.
                    string query = "UPDATE [Message] SET [OTTMessageId] = ?, [CreatedOn] = ?, [SourceType]={0}  WHERE [ClientMessageId]=? ;";
                    //make sure to have CreatedOn which is the server time not the client time.
                    query = string.Format(query, (int)MessageSourceType.CloudMessage);
                    int nRet = -1;
                    using (EntityManager<MessageRecord> messageEntity = new EntityManager<MessageRecord>(ConnectionBehavior.Default))
                    {
                        nRet = messageEntity.ExecuteNonQuery(query, ottMessageId, createdOn, clientMessageId);
                    }
                    if (nRet > 0)
                    {
                        isSuccess = true;
                    }
                }
                catch (Exception exp)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
                return isSuccess;
            }, 50);
        }

        /// <summary>
        /// Sets LocalMessageId on a message and on its mapping in one transaction. An id of 0 or
        /// less returns false. The method commits only when both the message UPDATE and the mapping
        /// update succeed; otherwise it rolls back and returns false.
        /// </summary>
        public static bool TransUpdateLocalMessageId([In]string localMessageId, [In]int messageId)
        {
            return RetryMethodOperation.RetryMethod<bool>(() =>
            {
                bool isSuccess = false;
                if (messageId <= 0)
                {
                    return isSuccess;
                }

                EntityManager<MessageRecord> messageEntity = null;
                EntityManager<MessageMappingRecord> messageMappingEntity = null;

                SQLiteConnection connection = null;
                try
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();

                    //Grab existing message
                    MessageRecord existingMessage = MessageQuery.GetMessageById(messageId);
                    // The message is read first so that a missing Id leaves isSuccess false and
                    // leads to a rollback without any write. Setting the property on the loaded
                    // record changes only the in-memory copy.
                    if (existingMessage != null)
                    {
                        existingMessage.LocalMessageId = localMessageId;
                        messageEntity = new EntityManager<MessageRecord>(connection);
                        string messageMappingUpdateWELNEFENMessageIdQuery = "UPDATE [Message] SET [LocalMessageId] = ? WHERE Id=?;";
                        // The mapping is touched only after the message row was changed, so the
                        // two tables cannot end up with different local ids.
                        if (messageEntity.ExecuteNonQuery(messageMappingUpdateWELNEFENMessageIdQuery, localMessageId, messageId) > 0)
                        {
                            messageMappingEntity = new EntityManager<MessageMappingRecord>(connection);

                            isSuccess = MessageMappingOperations.UpdateMessageMappingByLocalMessageId(messageId, localMessageId, messageMappingEntity);
                        }
                    }

                    // Commit depends on the mapping result, which is reached only when the message
                    // UPDATE changed a row.
                    if (isSuccess)
                    {
                        connection.Commit();
                    }
                    else
                    {
                        connection.Rollback();
                    }
                }
                catch (Exception exp)
                {
                    if (connection != null)
                        connection.Rollback();

                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
                finally
                {
                    if (messageEntity != null)
                        messageEntity.Dispose();
                    if (messageMappingEntity != null)
                        messageMappingEntity.Dispose();
                    if (connection != null)
                        connection.Close();
                }
                return isSuccess;
            }, 50);
        }

        /// <summary>
        /// Sets LocalMessageId and the mapping hash for a message found either by hash or by local
        /// id. An empty hash returns false. The work commits only when the mapping update succeeds,
        /// and a message that is not found is logged at Info and rolled back.
        /// </summary>
        public static bool TransUpdateLocalMessageId([In]string localMsgId, [In]string hash, [In]bool isMatchedUsingHash)
        {
            return RetryMethodOperation.RetryMethod<bool>(() =>
            {
                bool isSuccess = false;
                if (string.IsNullOrEmpty(hash))
                {
                    return isSuccess;
                }

                EntityManager<MessageRecord> messageEntity = null;
                EntityManager<MessageMappingRecord> messageMappingEntity = null;

                SQLiteConnection connection = null;
                try
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();

                    // The hash path calls GetMessageIdByHash with -1 as the uid and an empty final
                    // argument. The other path looks the message up by localMsgId alone.
                    int messageId = -1;
                    //Grab existing messageId
                    if (isMatchedUsingHash)
                        messageId = MessageMappingQuery.GetMessageIdByHash(hash, -1, localMsgId, string.Empty);
                    else
                        messageId = MessageMappingQuery.GetMessageIdByLocalMessageId(localMsgId);

                    int nRet = -1;
                    if (messageId > 0)
                    {
                        messageEntity = new EntityManager<MessageRecord>(connection);
                        string messageMappingUpdateWELNEFENMessageIdQuery = "UPDATE [Message] SET [LocalMessageId] = ? WHERE Id=?;";
                        nRet = messageEntity.ExecuteNonQuery(messageMappingUpdateWELNEFENMessageIdQuery, localMsgId, messageId);
                    }
                    else
                    {
                        DBLogger.Log.LogMessage("TransUpdateLocalMessageId() not able to find messageId", LoggerType.Info, true);
                    }

                    // The mapping is updated only when the Message UPDATE changed a row, and a
                    // missing mapping leaves isSuccess false.
                    if (nRet > 0)
                    {
                        messageMappingEntity = new EntityManager<MessageMappingRecord>(connection);

                        //Grab existing messageMapping
                        MessageMappingRecord existingMessageMapping = MessageMappingQuery.GetMessageMappingByMessageId(messageId, messageMappingEntity);
                        if (existingMessageMapping != null)
                        {
                            // On the hash path, isMatched depends on whether the mapping already
                            // has a UID: UID 5 gives true, UID 0 gives false. On the local-id path
                            // it stays false.
                            bool isMatched = isMatchedUsingHash;
                            if (isMatchedUsingHash)
                            {
                                if (existingMessageMapping.UID > 0)
                                    isMatched = true;
                                else
                                    isMatched = false;
                            }

                            //Update LocalMsgId in messageMapping table with the help of hash as it is two div case
                            if (isMatchedUsingHash)
                                isSuccess = MessageMappingOperations.UpdateLocalMessageIdByHash(localMsgId, isMatched, hash, messageId, messageMappingEntity);
                            else
                                isSuccess = MessageMappingOperations.UpdateHashByLocalMessageId(localMsgId, isMatched, hash, messageMappingEntity);
                        }
                    }

                    if (isSuccess)
                    {
                        connection.Commit();
                    }
                    else
                    {
                        connection.Rollback();
                    }
                }
                catch (Exception exp)
                {
                    if (connection != null)
                        connection.Rollback();
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
                finally
                {
                    if (messageEntity != null)
                        messageEntity.Dispose();
                    if (messageMappingEntity != null)
                        messageMappingEntity.Dispose();
                    if (connection != null)
                        connection.Close();
                }
                return isSuccess;
            }, 50);
        }

        /// <summary>
        /// [PT-1197]
        /// This function updates MessageSourceType by MessageId
        /// </summary>
        public static bool UpdateMessageSourceType([In]int messageId, [In]MessageSourceType messageSourceType)
        {
            // Ids below 1 throw before any work. The enum value is bound as a parameter, and the
            // method returns true when at least one row changed.
            if (messageId < 1)
                throw new ArgumentNullException("Value must be a greater than zero", "messageId");

            return RetryMethodOperation.RetryMethod<bool>(() =>
            {
                bool isSuccess = false;
                try
                {
                    if (messageId > 0)
                    {
                        string query = "UPDATE [Message] SET [SourceType] = ? WHERE [Id]=? ;";

                        int nRet = -1;
                        using (EntityManager<MessageRecord> messageEntity = new EntityManager<MessageRecord>(ConnectionBehavior.Default))
                        {
                            nRet = messageEntity.ExecuteNonQuery(query, messageSourceType, messageId);
                        }
                        if (nRet > 0)
                        {
                            isSuccess = true;
                        }
                    }

                }
                catch (Exception exp)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
                return isSuccess;
            }, 50);
        }

        /// <summary>
        /// Finds a message by hash or by UID and, in one transaction, stamps the server UID, time,
        /// size and the caller's message id onto it and its mapping, and moves the conversation
        /// time. For outgoing messages it also applies per-recipient delivery statuses. After
        /// commit it recomputes the message and conversation status outside the transaction.
        /// </summary>
        public static bool TransUpdateUId([In]int uid, [In]string welnefenMessageId, [In]string hash, [In]bool isMatchedUsingHash, [In]IList<DeliveryStatusRecord> listDeliveryStatus, [In]DateTimeOffset serverDateTimeOffset, [In]float messageSize, [In] bool isIncoming)
        {
            return RetryMethodOperation.RetryMethod<bool>(() =>
            {
                bool isSuccess = false;
                // An empty hash returns false before any connection is opened, on either lookup
                // path.
                if (string.IsNullOrEmpty(hash))
                {
                    return isSuccess;
                }

                EntityManager<ConversationRecord> conversationEntity = null;
                EntityManager<MessageRecord> messageEntity = null;
                EntityManager<MessageMappingRecord> messageMappingEntity = null;

                SQLiteConnection connection = null;
                EntityManager<DeliveryStatusRecord> deliveryStatusEntity = null;

                try
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();

                    // The hash path passes the uid and the caller's message id to
                    // GetMessageIdByHash. The other path finds the message by uid alone.
                    int messageId = -1;
                    //Grab existing messageId
                    if (isMatchedUsingHash)
                        messageId = MessageMappingQuery.GetMessageIdByHash(hash, uid, string.Empty, welnefenMessageId);
                    else
                        messageId = MessageMappingQuery.GetMessageIdByUID(uid);

                    if (messageId > 0)
                    {
                        messageEntity = new EntityManager<MessageRecord>(connection);

                        //Update UID in message table
                        string messageUpdateQuery = "UPDATE [Message] SET [UID] = ? , [CreatedOn] = ? , [Size] = ? , [MMSCID] = ? WHERE Id=?;";
                        // The bound order is uid, server time, size, the caller's message id into
                        // MMSCID, then messageId. The server time replaces the client CreatedOn.
                        if (messageEntity.ExecuteNonQuery(messageUpdateQuery, uid, serverDateTimeOffset, messageSize, welnefenMessageId, messageId) > 0)
                        {
                            messageMappingEntity = new EntityManager<MessageMappingRecord>(connection);
                            //Grab existing messageMapping
                            MessageMappingRecord existingMessageMapping = MessageMappingQuery.GetMessageMappingByMessageId(messageId, messageMappingEntity);

                            if (existingMessageMapping != null)
                            {
                                // Unlike the local-id overload, isMatched is not checked against
                                // the mapping's UID here; it just repeats the caller's flag.
                                bool isMatched = isMatchedUsingHash;

                                //Update UID in messageMapping table with the help of hash as it is two div case
                                if (isMatchedUsingHash)
                                    isSuccess = MessageMappingOperations.UpdateUIdByHash(uid, welnefenMessageId, isMatched, hash, messageId, messageMappingEntity);
                                else
                                    isSuccess = MessageMappingOperations.UpdateHashByUID(uid, welnefenMessageId, isMatched, hash, messageMappingEntity);
                            }
                        }

                        conversationEntity = new EntityManager<ConversationRecord>(connection);

                        // Runs whether or not the mapping update succeeded. When isSuccess is
                        // false, it is undone by the rollback along with the rest.
                        ConversationOperations.UpdateConversationMessageCreatedOn(messageId, serverDateTimeOffset, conversationEntity);

                        MessageStatusType messageStatusType = MessageStatusType.Default;
                        // The stored per-recipient rows are read before any update. Their count
                        // later decides whether the status has to be recomputed from several
                        // recipients.
                        var deliveryStatusList = DeliveryStatusDbQuery.GetDeliveryStatusByMessageId(messageId);//only single obj in need'd
                        bool isMessageStatusUpdated = false;
                        // Delivery statuses are applied only to outgoing messages, and only when
                        // both the incoming list and the stored rows are non-empty.
                        if (!isIncoming
                            && listDeliveryStatus != null && listDeliveryStatus.Count > 0 &&
                            deliveryStatusList != null && deliveryStatusList.Count > 0)
                        {
                            // Failures here are logged and swallowed, so the UID and mapping
                            // changes can still commit without the status changes.
                            try
                            {
                                #region update deleivery status

                                deliveryStatusEntity = new EntityManager<DeliveryStatusRecord>(connection);
                                conversationEntity = new EntityManager<ConversationRecord>(connection);
                                //status is one for one (multiple recipient - message sent and follows diffrent status types)

                                foreach (var dbDeliveryStatus in deliveryStatusList)
                                {
                                    // Stored and incoming rows are paired by Recipient. A stored
                                    // row whose status differs is updated by its Id. After one
                                    // update the inner loop stops for that stored row, and
                                    // messageStatusType keeps the last status written. For
                                    // example, stored A=Sent and incoming A=Delivered updates A
                                    // and sets Delivered.
                                    foreach (var deliveryStatus in listDeliveryStatus)
                                    {
                                        if (dbDeliveryStatus.Recipient == deliveryStatus.Recipient)
                                        {
                                            //Status in db is not same with latest
                                            if (dbDeliveryStatus.Status != deliveryStatus.Status)
                                            {
                                                //Update deliveryStatus table
                                                if (deliveryStatus.Status != MessageStatusType.Deleted
                                                    || deliveryStatus.Status != MessageStatusType.Default)
                                                {
                                                    DeliveryStatusDbOperations.UpdateDeliveryStatusById(deliveryStatus.Status, dbDeliveryStatus.Id, deliveryStatusEntity);

                                                    messageStatusType = deliveryStatus.Status;

                                                    // Marks that at least one recipient row changed,
                                                    // which is what allows the post-commit status write.
                                                    if (isMessageStatusUpdated)
                                                        break;
                                                    else
                                                        isMessageStatusUpdated = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                #endregion
                            }
                            catch (Exception exp)
                            {
                                DBLogger.Log.LogMessage(exp);
                            }
                        }

                        // The commit decision rests on the mapping update alone. Delivery status
                        // writes made above are committed with it or rolled back with it.
                        if (isSuccess)
                        {
                            connection.Commit();

                            try
                            {
                                #region Update itself and referring tables - Message status etc.,

                                // Runs after the commit through UpdateStatusType and
                                // ConversationOperations calls that are not given this connection.
                                // Errors are logged and swallowed, so the method still returns
                                // true.
                                if (isMessageStatusUpdated)
                                {
                                    // Default and Deleted never reach the message or conversation
                                    // rows here.
                                    if (messageStatusType != MessageStatusType.Default && messageStatusType != MessageStatusType.Deleted)
                                    {
                                        //[PT-7466] - Added count check (Start)
                                        if (deliveryStatusList.Count() > 1)
                                        {
                                            // With more than one recipient row, the status becomes
                                            // the summary GetSummationMessageStatusTypeByMessageId
                                            // reads from the committed rows, not the last single
                                            // status written above.
                                            messageStatusType = DeliveryStatusDbQuery.GetSummationMessageStatusTypeByMessageId(messageId);
                                        }
                                        //[PT-7466] - Added count check (End)

                                        //in message table
                                        UpdateStatusType(messageId, messageStatusType);

                                        //in conversation table
                                        ConversationOperations.UpdateConversationMessageDeliveryStatus(messageId, messageStatusType);
                                    }
                                }
                                #endregion
                            }
                            catch (Exception exp)
                            {
                                DBLogger.Log.LogMessage(exp);
                            }
                        }
                        else
                        {
                            connection.Rollback();
                        }
                    }
                    else
                    {
                        // A message that is not found is logged at Info and false is returned.
                        // Neither Commit nor Rollback is called on this path before finally closes
                        // the connection.
                        DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: GetMessageIdByUID() or GetMessageIdByHash() is not not able to found messageId ", LoggerType.Info, true);
                    }
                }
                catch (Exception exp)
                {
                    if (connection != null)
                        connection.Rollback();
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
                finally
                {
                    if (conversationEntity != null)
                        conversationEntity.Dispose();
                    if (messageEntity != null)
                        messageEntity.Dispose();
                    if (messageMappingEntity != null)
                        messageMappingEntity.Dispose();
                    if (deliveryStatusEntity != null)
                        deliveryStatusEntity.Dispose();
                    if (connection != null)
                        connection.Close();
                }

                return isSuccess;
            }, 50);
        }

        //Used to update delivery status
        public static MessageRecord TransUpdateByOTTMessageId([In]string oTTMessageId, [In]IList<DeliveryStatusRecord> listDeliveryStatus)
        {
            // Applies delivery statuses to the message found by OTT id, then writes the combined
            // status to the message and its conversation. Returns null for an empty id, for a
            // message that is not found, or when a status update fails. Otherwise it returns the
            // loaded message, with StatusType refreshed when that write succeeds.
            return RetryMethodOperation.RetryMethod<MessageRecord>(() =>
            {
                if (string.IsNullOrEmpty(oTTMessageId))
                {
                    return null;
                }
                SQLiteConnection connection = null;
                EntityManager<ConversationRecord> conversationEntity = null;
                EntityManager<MessageRecord> messageEntity = null;
                EntityManager<DeliveryStatusRecord> deliveryStatusEntity = null;
                MessageRecord existingMessage = null;
                try
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();
                    //Grab existing messageId
                    existingMessage = MessageQuery.GetMessageIdByOTTMessageId(oTTMessageId);
                    if (existingMessage != null && existingMessage.Id > 0)
                    {
                        MessageStatusType messageStatusType = MessageStatusType.Default;
                        // Stored rows are read before the updates. Their count decides below how
                        // the message status is derived.
                        var deliveryStatusList = DeliveryStatusDbQuery.GetDeliveryStatusByMessageId(existingMessage.Id);
                        bool isSucess = false;
                        bool isStatusUpdated = false;
                        deliveryStatusEntity = new EntityManager<DeliveryStatusRecord>(connection);
                        conversationEntity = new EntityManager<ConversationRecord>(connection);
                        // With a null or empty list nothing is written, isSucess stays false, and
                        // the message is returned unchanged without Commit or Rollback being
                        // called.
                        if (listDeliveryStatus != null && listDeliveryStatus.Count > 0)
                        {
                            foreach (var deliveryStatus in listDeliveryStatus)
                            {
                                // Failed statuses are skipped and never written here. If every
                                // incoming status is Failed, isStatusUpdated stays false and the
                                // transaction is rolled back.
                                if (deliveryStatus.Status != MessageStatusType.Failed)
                                {
                                    // Each incoming row is stamped with the found message's Id
                                    // before the update by Id. One failure rolls back everything
                                    // and returns null.
                                    deliveryStatus.MessageId = existingMessage.Id;
                                    isStatusUpdated = DeliveryStatusDbOperations.UpdateDeliveryStatusById(deliveryStatus, deliveryStatusEntity);
                                    if (!isStatusUpdated)
                                    {
                                        connection.Rollback();
                                        return null;
                                    }
                                }
                            }

                            // isStatusUpdated holds the result of the last row that was not
                            // Failed. Since any failure already returned, reaching true means
                            // every written row succeeded.
                            if (isStatusUpdated)
                            {
                                //should update other tables only if delivery status update ing is sucessful
                                isSucess = true;
                                connection.Commit();
                            }
                            else
                            {
                                connection.Rollback();
                            }
                        }
                        if (isSucess)
                        {
                            // With several stored rows, the status is the summary of the committed
                            // rows. With exactly one, it is the first incoming status as given.
                            // With none, it stays Default.
                            if (deliveryStatusList.Count() > 1)
                            {
                                messageStatusType = DeliveryStatusDbQuery.GetSummationMessageStatusTypeByMessageId(existingMessage.Id);
                            }
                            else if (deliveryStatusList.Count() == 1)
                            {
                                messageStatusType = listDeliveryStatus.FirstOrDefault().Status;
                            }
                            // The message and conversation status writes run after the commit on
                            // their own connections. The returned record reflects the new status
                            // only when the message row was changed.
                            if (UpdateStatusType(existingMessage.Id, messageStatusType))
                            {
                                existingMessage.StatusType = messageStatusType;
                            }
                            ConversationOperations.UpdateConversationMessageDeliveryStatus(existingMessage.Id, messageStatusType);
                        }
                    }
                }
                catch (Exception exp)
                {
                    if (connection != null)
                        connection.Rollback();
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
                finally
                {
                    if (messageEntity != null)
                        messageEntity.Dispose();
                    if (conversationEntity != null)
                        conversationEntity.Dispose();
                    if (deliveryStatusEntity != null)
                        deliveryStatusEntity.Dispose();

                    if (connection != null)
                        connection.Close();
                }
                return existingMessage;
            }, 50);
        }

        public static bool TransUpdateUIdMappingByLocalMessageId([In]int uid, [In]string welnefenMessageId, [In]string hash, [In]bool isMatched, [In]DateTimeOffset serverDateTimeOffset, [In]float messageSize, [In] bool isIncoming, [In]string localMessageId)
        {
            // Finds the message by local id only and, in one transaction, stamps UID, server time,
            // size and the caller's message id onto it, updates the mapping by message id with the
            // caller's isMatched, and moves the conversation time. Commits only when the mapping
            // update succeeds.
            return RetryMethodOperation.RetryMethod<bool>(() =>
            {
                bool isSuccess = false;
                // An empty hash still returns false before any work, although the lookups below do
                // not use it.
                if (string.IsNullOrEmpty(hash))
                {
                    return isSuccess;
                }

                EntityManager<ConversationRecord> conversationEntity = null;
                EntityManager<MessageRecord> messageEntity = null;
                EntityManager<MessageMappingRecord> messageMappingEntity = null;

                SQLiteConnection connection = null;
                try
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();

                    int messageId = -1;
                    //Grab existing messageId
                    messageId = MessageMappingQuery.GetMessageIdByLocalMessageId(localMessageId);

                    if (messageId > 0)
                    {
                        messageEntity = new EntityManager<MessageRecord>(connection);

                        //Update UID in message table
                        string messageUpdateQuery = "UPDATE [Message] SET [UID] = ? , [CreatedOn] = ? , [Size] = ? , [MMSCID] = ? WHERE Id=?;";
                        // The bound order matches TransUpdateUId: uid, server time, size, the
                        // caller's message id into MMSCID, then messageId.
                        if (messageEntity.ExecuteNonQuery(messageUpdateQuery, uid, serverDateTimeOffset, messageSize, welnefenMessageId, messageId) > 0)
                        {
                            messageMappingEntity = new EntityManager<MessageMappingRecord>(connection);
                            //Grab existing messageMapping
                            MessageMappingRecord existingMessageMapping = MessageMappingQuery.GetMessageMappingByMessageId(messageId, messageMappingEntity);

                            if (existingMessageMapping != null)
                            {
                                //Update UID in messageMapping table by messageId
                                isSuccess = MessageMappingOperations.UpdateUIdByMessageId(uid, welnefenMessageId, isMatched, messageId, messageMappingEntity);
                            }
                        }

                        conversationEntity = new EntityManager<ConversationRecord>(connection);

                        // The conversation time is moved even when the mapping failed, and the
                        // rollback below then discards it.
                        ConversationOperations.UpdateConversationMessageCreatedOn(messageId, serverDateTimeOffset, conversationEntity);

                        if (isSuccess)
                            connection.Commit();
                        else
                            connection.Rollback();
                    }
                    else
                    {
                        // A local id with no message is logged at Info and false is returned, with
                        // no Commit or Rollback called before finally closes the connection.
                        DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: GetMessageIdByUID() or GetMessageIdByHash() is not not able to found messageId ", LoggerType.Info, true);
                    }
                }
                catch (Exception exp)
                {
                    if (connection != null)
                        connection.Rollback();
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
                finally
                {
                    if (conversationEntity != null)
                        conversationEntity.Dispose();
                    if (messageEntity != null)
                        messageEntity.Dispose();
                    if (messageMappingEntity != null)
                        messageMappingEntity.Dispose();
                    if (connection != null)
                        connection.Close();
                }

                return isSuccess;
            }, 50);
        }

        /// <summary>
        /// [ PT_859 ]
        /// This method is used to update/Insert OTTGroupId by messageId (message and conversation entities)
        /// </summary>
        public static bool TransInsertUpdateOTTGroupIdById([In]int messageId, [In]int conversationId, [In]string OTTGroupId, [In]GroupRecord group)
        {
            // A conversationId below 1 or an empty group id returns false before any work.
            // Otherwise, under the shared semaphore and in one transaction, the group is inserted
            // if missing, the conversation's OTTGroupId is set and, for a positive messageId, the
            // message's too.
            if (conversationId < 1 || string.IsNullOrEmpty(OTTGroupId))
            {
                return false;
            }

            return RetryMethodOperation.RetryMethod<bool>(() =>
            {
                bool isSuccess = false;
                // Recorded so finally releases the shared semaphore only when Wait granted it
                // within the timeout.
                bool isLocalLockAcquired = false;

                EntityManager<ConversationRecord> conversationEntity = null;
                EntityManager<MessageRecord> messageEntity = null;
                SQLiteConnection connection = null;
                EntityManager<GroupRecord> groupEntity = null;
                EntityManager<ProfileRecord> profileEntity = null;
                try
                {
                    //Should take global lock
                    isLocalLockAcquired = lockMessageInsertObject.Wait(lockTimeout);

                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();

                    if (conversationId > 0)
                    {
                        #region Insert group if the group does not exists

                        if (group != null)
                        {
                            groupEntity = new EntityManager<GroupRecord>(connection);

                            //Check and add group
                            var existingGroup = GroupQuery.GetGroupByOTTGroupId(group.OTTGroupId, false);
                            // An existing group counts as success without being updated, and its
                            // profiles and admin links are left unchanged.
                            bool isSucessGroup = false;
                            string oTTgroupId = string.Empty;
                            // Profiles and group-profile links are written only for a group
                            // inserted by this call.
                            bool isGroupInserted = false;
                            if (existingGroup == null)
                            {
                                isSucessGroup = GroupDbOperations.InsertGroup(group, groupEntity);
                                oTTgroupId = group.OTTGroupId;
                                isGroupInserted = true;
                            }
                            else
                            {
                                isSucessGroup = true;
                                //False -> Indicates that the group already present and IsAdmin info already availble
                                isGroupInserted = false;
                            }
                            // A failed group insert rolls back, closes the connection and returns
                            // false before the conversation is touched.
                            if (!isSucessGroup)
                            {
                                connection.Rollback();
                                connection.Close();
                                DBLogger.Log.LogMessage("Transaction Rolling Back - InsertGroup Failed!! at TransInsertUpdateOTTGroupIdById()", LoggerType.Error);
                                return false;
                            }
                            if (isGroupInserted && group.IgnoreProp_Profiles != null && group.IgnoreProp_Profiles.Count != 0)
                            {
                                profileEntity = new EntityManager<ProfileRecord>(connection);
                                foreach (var profile in group.IgnoreProp_Profiles)
                                {
                                    //Check and add profile
                                    var existingProfile = ProfileDbQueries.GetProfileByOTTProfileId(profile.OTTProfileId);
                                    // Each profile is inserted or refreshed and then linked with
                                    // its admin flag under the new group's id. The first failure
                                    // rolls back the group insert too.
                                    if (!InsertOrUpdateProfile(profileEntity, profile))
                                    {
                                        connection.Rollback();
                                        connection.Close();
                                        DBLogger.Log.LogMessage("Transaction Rolling Back - InsertAttachment Failed!! at TransInsertMessage()", LoggerType.Error);
                                        return false;
                                    }

                                    //GroupProfile can be updated multiple times
                                    EntityManager<GroupProfileRecord> groupProfileEntity = new EntityManager<GroupProfileRecord>(connection);
                                    if (!InsertOrUpdateGroupProfile(groupProfileEntity, oTTgroupId, profile.IgnoreProp_IsAdmin, profile.OTTProfileId))
                                    {
                                        connection.Rollback();
                                        connection.Close();
                                        DBLogger.Log.LogMessage("Transaction Rolling Back - InsertAttachment Failed!! at TransInsertMessage()", LoggerType.Error);
                                        return false;
                                    }
                                }
                            }
                        }

                        #endregion

                        conversationEntity = new EntityManager<ConversationRecord>(connection);
                        // The conversation update must affect rows, or isSuccess stays false and
                        // everything, including a new group, is rolled back.
                        if (ConversationOperations.UpdateConversationOTTGroupId(conversationId, OTTGroupId, conversationEntity) > 0)
                        {
                            // When a message id is given, the message row must also change for
                            // success. A messageId of 0 or less succeeds on the conversation
                            // update alone.
                            if (messageId > 0)
                            {
                                messageEntity = new EntityManager<MessageRecord>(connection);
                                string messageUpdateQuery = "UPDATE [Message] SET [OTTGroupId] = ? WHERE Id=?;";
                                if (messageEntity.ExecuteNonQuery(messageUpdateQuery, OTTGroupId, messageId) > 0)
                                {
                                    isSuccess = true;
                                }
                            }
                            else
                            {
                                isSuccess = true;
                            }
                        }
                    }
                    else
                    {
                        DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: TransUpdateOTTGroupIdById() or is not not able to found messageId ", LoggerType.Info, true);
                    }

                    if (isSuccess)
                    {
                        connection.Commit();
                    }
                    else
                    {
                        connection.Rollback();
                    }
                }
                catch (Exception exp)
                {
                    if (connection != null)
                        connection.Rollback();
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
                finally
                {
                    if (messageEntity != null)
                        messageEntity.Dispose();
                    if (conversationEntity != null)
                        conversationEntity.Dispose();
                    if (connection != null)
                        connection.Close();
                    if (isLocalLockAcquired)
                        lockMessageInsertObject?.Release();
                }
                return isSuccess;
            }, 50);
        }

        public static bool TransDeleteMessageByMessageId([In]int messageId)
        {
            // Deletes a message and its dependent rows in one transaction and returns true on
            // commit. An id of 0 or less, a message that is not found, or a failed step returns
            // false with a rollback.
            return RetryMethodOperation.RetryMethod<bool>(() =>
            {
                bool isSucess = false;
                if (messageId <= 0)
                {
                    return isSucess;
                }

                EntityManager<MessageRecord> messageEntity = null;
                EntityManager<ConversationRecord> conversationEntity = null;

                EntityManager<MessageMappingRecord> messageMappingEntity = null;
                EntityManager<AttachmentRecord> attachmentEntity = null;
                EntityManager<DeliveryStatusRecord> deliveryStatusEntity = null;
                EntityManager<LinkPreviewRecord> linkPreviewEntity = null;

                SQLiteConnection connection = null;

                try
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();

                    //Find the message to be deleted
                    MessageRecord existingMessage = MessageQuery.GetMessageById(messageId);

                    // The message is read first because the later steps need its type, its link
                    // flag and the whole record for the conversation update.
                    if (existingMessage != null && existingMessage.Id >= 0)
                    {

                        // Delivery statuses are removed first, and each later step runs only when
                        // the step before it succeeded.
                        deliveryStatusEntity = new EntityManager<DeliveryStatusRecord>(connection);
                        //Delete from the DeliveryStatus Table - deliveryStatus
                        isSucess = DeliveryStatusDbOperations.DeleteDeliveryStatusByMessageId(existingMessage.Id, deliveryStatusEntity);

                        // Attachment rows are deleted only for MMS. Other message types keep
                        // isSucess from the delivery status step.
                        if (isSucess && existingMessage.MessageType == MessageType.MMS)
                        {
                            //[PT-799] - Phase1 - Goofy UI - Thread Screen
                            attachmentEntity = new EntityManager<AttachmentRecord>(connection);
                            //Delete from the Attachment Table - attachment
                            isSucess = AttachmentOperations.DeleteAttachmentForMessageId(existingMessage.Id, attachmentEntity);
                        }

                        if (isSucess)
                        {
                            messageMappingEntity = new EntityManager<MessageMappingRecord>(connection);
                            //Delete from the MessageMapping Table - messageMapping
                            isSucess = MessageMappingOperations.DeleteMessageMappingByMessageId(existingMessage.Id, messageMappingEntity);

                            if (isSucess)
                            {
                                conversationEntity = new EntityManager<ConversationRecord>(connection);
                                //Update in Conversation Table - conversation
                                isSucess = ConversationOperations.UpdateOrDeleteConversationBasedOnSecondHighestMessage(existingMessage, conversationEntity, false);
                                if (isSucess)
                                {
                                    // Link preview rows are removed only when the message is
                                    // flagged as having a link.
                                    if (existingMessage.IsLinkPresent)
                                    {
                                        linkPreviewEntity = new EntityManager<LinkPreviewRecord>(connection);
                                        isSucess = LinkPreviewOperation.DeleteLinkPreview(existingMessage.Id, linkPreviewEntity);
                                    }

                                    if (isSucess)
                                    {
                                        // The Message row is deleted last, after the rows that
                                        // reference it by message id and after the conversation
                                        // adjustment.
                                        messageEntity = new EntityManager<MessageRecord>(connection);
                                        //Delete from the message table - message
                                        string query = "DELETE FROM [Message] WHERE Id=?;";
                                        if (messageEntity.ExecuteNonQuery(query, existingMessage.Id) > 0)
                                        {
                                            isSucess = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (isSucess)
                        connection.Commit();
                    else
                        connection.Rollback();
                }
                catch (Exception exp)
                {
                    if (connection != null)
                        connection.Rollback();
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
                finally
                {
                    if (connection != null)
                        connection.Close();
                    if (messageEntity != null)
                        messageEntity.Dispose();
                    if (conversationEntity != null)
                        conversationEntity.Dispose();
                    if (messageMappingEntity != null)
                        messageMappingEntity.Dispose();
                    if (attachmentEntity != null)
                        attachmentEntity.Dispose();
                    if (deliveryStatusEntity != null)
                        deliveryStatusEntity.Dispose();
                    if (linkPreviewEntity != null)
                        linkPreviewEntity.Dispose();
                }
                return isSucess;
            }, 50);
        }

        /// <summary>
        /// Sets the caller's message id as MMSCID on a message and recomputes the mapping hash, in
        /// one transaction. A missing message or conversation, no changed row, or a failed mapping
        /// update rolls back and returns false.
        /// </summary>
        public static bool UpdateWELNEFENMessageId([In]int messageID, [In]string WELNEFENMessageId)
        {
            return RetryMethodOperation.RetryMethod<bool>(() =>
            {

                bool isSuccess = false;

                string messageQuery = "UPDATE [Message] SET [MMSCID] = ? WHERE Id=?;";

                EntityManager<MessageRecord> entited = null;
                EntityManager<MessageMappingRecord> messageMappingEntity = null;

                SQLiteConnection connection = null;

                try
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();

                    MessageRecord existingMessage = MessageQuery.GetMessageById(messageID);
                    if (existingMessage != null)
                    {
                        //Grab Display Conversation Id
                        ConversationRecord conversation = ConversationDBQuery.GetConversationByConversationId(existingMessage.ConversationId, true);

                        // The hash needs the conversation's display id, so a message whose
                        // conversation cannot be loaded is not updated at all.
                        if (conversation != null)
                        {
                            // The hash inputs are the display id, the body, an MMS flag, the new
                            // message id and an iOS device flag, so it must be rebuilt whenever
                            // the id it includes changes.
                            string hash = WELNEFENMessageHashGenerator.ComputeHash(conversation.DisplayConversationId, existingMessage.Body, (existingMessage.MessageType == MessageType.MMS ? true : false), WELNEFENMessageId, (GlobalHelper.GetDeviceType() == DeviceType.iOS) ? true : false);
                            entited = new EntityManager<MessageRecord>(connection);
                            if (entited.ExecuteNonQuery(messageQuery, WELNEFENMessageId, messageID) > 0)
                            {
                                messageMappingEntity = new EntityManager<MessageMappingRecord>(connection);
                                // The mapping receives the same hash and id just written, and
                                // commit depends on this result.
                                isSuccess = MessageMappingOperations.UpdateHashByMessageId(existingMessage.Id, hash, WELNEFENMessageId, messageMappingEntity);
                            }
                        }
                    }

                    if (isSuccess)
                    {
                        connection.Commit();
                    }
                    else
                    {
                        connection.Rollback();
                    }
                }
                catch (Exception exp)
                {
                    if (connection != null)
                        connection.Rollback();
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
                finally
                {
                    if (connection != null)
                        connection.Close();
                    if (entited != null)
                        entited.Dispose();
                    if (messageMappingEntity != null)
                        messageMappingEntity.Dispose();
                }
                return isSuccess;
            }, 50);
        }

        /// <summary>
        /// Writes an error code and message to one message row. Returns true when a row changed and
        /// false for an unknown id. Begin and end log lines wrap the attempt, and exceptions are
        /// logged and rethrown.
        /// </summary>
        public static bool UpdateErrorCode([In]int messageID, [In]int errorCode, [In]string errorMessage)
        {
            DBLogger.Log.LogMessage("Begin : UpdateErrorCode", LoggerType.Info);
            bool isSuccess = RetryMethodOperation.RetryMethod<bool>(() =>
            {
                try
                {
                    bool isUpdated = false;

                    int nRet = -1;
                    string messageUpdateQuery = "UPDATE [Message] SET [ErrorCode] = ? , [ErrorMessage] = ? WHERE Id=?;";
                    using (EntityManager<MessageRecord> messageEntity = new EntityManager<MessageRecord>(ConnectionBehavior.Default))
                    {
                        nRet = messageEntity.ExecuteNonQuery(messageUpdateQuery, errorCode, errorMessage, messageID);
                    }
                    if (nRet > 0)
                    {
                        isUpdated = true;
                    }
                    return isUpdated;
                }
                catch (Exception exp)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
            }, 50);
            DBLogger.Log.LogMessage("End : UpdateErrorCode with status - " + isSuccess.ToString(), LoggerType.Info);
            return isSuccess;
        }

        /// <summary>
        /// Writes StatusType through a Default-behaviour manager of its own, so a call made after
        /// another method's commit runs outside that method's transaction. Returns true when a row
        /// changed.
        /// </summary>
        public static bool UpdateStatusType([In]int messageID, [In]MessageStatusType statusType)
        {
            DBLogger.Log.LogMessage("Begin : Update StatusType", LoggerType.Info);

            bool isSuccess = RetryMethodOperation.RetryMethod<bool>(() =>
            {
                try
                {
                    bool isUpdated = false;

                    int nRet = -1;

                    string messageUpdateQuery = "UPDATE [Message] SET [StatusType] = ? WHERE Id=?;";
                    using (EntityManager<MessageRecord> messageEntity = new EntityManager<MessageRecord>(ConnectionBehavior.Default))
                    {
                        nRet = messageEntity.ExecuteNonQuery(messageUpdateQuery, statusType, messageID);
                    }
                    if (nRet > 0)
                    {
                        isUpdated = true;
                    }
                    return isUpdated;
                }
                catch (Exception exp)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
            }, 50);
            DBLogger.Log.LogMessage("End : Updated StatusType with status - " + isSuccess.ToString(), LoggerType.Info);
            return isSuccess;
        }

        /// <summary>
        /// Runs on the caller's manager, and so inside the caller's transaction. A null manager
        /// returns false without logging or writing. Unlike the public overload there is no catch
        /// here, so exceptions reach the caller.
        /// </summary>
        internal static bool UpdateStatusType(int messageID, MessageStatusType statusType, EntityManager<MessageRecord> messageEntity)
        {
            if (messageEntity != null)
            {
                DBLogger.Log.LogMessage("Begin : Update StatusType", LoggerType.Info);
                bool isSuccess = RetryMethodOperation.RetryMethod<bool>(() =>
                {
                    bool isUpdated = false;
                    string messageUpdateQuery = "UPDATE [Message] SET [StatusType] = ? WHERE Id=?;";
                    if (messageEntity.ExecuteNonQuery(messageUpdateQuery, statusType, messageID) > 0)
                    {
                        isUpdated = true;
                    }
                    return isUpdated;
                }, 50);
                DBLogger.Log.LogMessage("End : Updated StatusType with status - " + isSuccess.ToString(), LoggerType.Info);
                return isSuccess;
            }
            return false;
        }

        /// <summary>
        /// Marks a conversation and all its messages read in one transaction. The connection and
        /// managers live outside the lambda and are assigned inside it. Commit or rollback is
        /// decided after RetryMethod returns, from nRet.
        /// </summary>
        public static bool MarkAsReadByConversationId([In]int conversationId)
        {
            SQLiteConnection connection = null;
            EntityManager<ConversationRecord> conversationEntity = null;
            EntityManager<MessageRecord> messageEntity = null;

            string updateMessageQuery = "UPDATE [Message] SET [IsRead] = 1 WHERE ConversationId=?;";

            bool isSucess = false;
            int nRet = 0;

            try
            {
                nRet = RetryMethodOperation.RetryMethod<int>(() =>
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();

                    conversationEntity = new EntityManager<ConversationRecord>(connection);
                    nRet = ConversationOperations.MarkAsReadByConversationId(conversationId, conversationEntity);
                    // A zero result from the conversation step stops before the messages are
                    // touched. The rollback below then discards the attempt.
                    if (nRet == 0)
                    {
                        DBLogger.Log.LogMessage("Transaction Rolling Back - ConversationDBOperation.MarkAsReadByConversationId() Failed!! ", LoggerType.Error);
                        return nRet;
                    }

                    messageEntity = new EntityManager<MessageRecord>(connection);
                    // Sets IsRead on every message of the conversation, already read or not. A
                    // zero count therefore means the conversation has no message rows, and the
                    // conversation change is then rolled back too.
                    nRet = messageEntity.ExecuteNonQuery(updateMessageQuery, conversationId);
                    if (nRet == 0)
                    {
                        DBLogger.Log.LogMessage("Transaction Rolling Back - MessageDBOperation.MarkAsReadByConversationId() Failed!! ", LoggerType.Error);
                        return nRet;
                    }

                    return nRet;
                }, 50);
                // Zero from either step rolls back. Any other count commits both updates together.
                if (nRet == 0)
                {
                    connection.Rollback();
                    isSucess = false;
                }
                else
                {
                    connection.Commit();
                    isSucess = true;
                }
            }
            catch (Exception)
            {
                if (connection != null)
                    connection.Rollback();

                DBLogger.Log.LogMessage("MarkAsReadByConversationId() Failed for the given conversationId : " + conversationId, LoggerType.Error);
                throw;
            }
            finally
            {
                if (conversationEntity != null)
                    conversationEntity.Dispose();

                if (messageEntity != null)
                    messageEntity.Dispose();

                if (connection != null)
                    connection.Close();
            }

            return isSucess;
        }

        /// <summary>
        /// Marks one unread message read and then its whole conversation read, in one transaction.
        /// Returns false for an id of 0 or less, for a missing or already read message, or when the
        /// conversation step changes nothing.
        /// </summary>
        public static bool MarkAsReadByMessageId([In]int messageId)
        {
            SQLiteConnection connection = null;
            EntityManager<ConversationRecord> conversationEntity = null;
            EntityManager<MessageRecord> messageEntity = null;

            int nRet = -1;

            bool isSucess = false;
            try
            {
                string updateMessageIsReadQuery = "UPDATE [Message] SET [IsRead] = 1 WHERE Id=?;";
                if (messageId > 0)
                {
                    nRet = RetryMethodOperation.RetryMethod<int>(() =>
                    {
                        try
                        {
                            MessageRecord message = MessageQuery.GetMessageById(messageId);
                            // The message is read before the transaction opens. An already read
                            // message skips the write, and nRet stays -1, which yields false.
                            if (message != null && !message.IsRead)
                            {
                                connection = ConnectionManager.GetConnection();
                                connection.BeginTransaction();

                                messageEntity = new EntityManager<MessageRecord>(connection);
                                nRet = messageEntity.ExecuteNonQuery(updateMessageIsReadQuery, messageId);
                                if (nRet > 0)
                                {
                                    nRet = 0;
                                    conversationEntity = new EntityManager<ConversationRecord>(connection);
                                    // nRet is replaced by the conversation step's result, so
                                    // success reflects that step. The message UPDATE is committed
                                    // only when the conversation step also changed something.
                                    nRet = ConversationOperations.MarkAsReadByConversationId(message.ConversationId, conversationEntity);
                                }
                            }
                            // No explicit rollback happens when nRet is not positive. The nested
                            // finally closes the connection, and the outer finally repeats the
                            // same cleanup.
                            if (nRet > 0)
                            {
                                connection.Commit();
                            }
                        }
                        catch (Exception)
                        {
                            if (connection != null)
                                connection.Rollback();

                            DBLogger.Log.LogMessage("MarkAsReadByConversationId() Failed for the given MessageId : " + messageId, LoggerType.Error);
                            throw;
                        }
                        finally
                        {
                            if (conversationEntity != null)
                                conversationEntity.Dispose();

                            if (messageEntity != null)
                                messageEntity.Dispose();

                            if (connection != null)
                                connection.Close();

                        }
                        return nRet;
                    }, 50);
                    if (nRet > 0)
                    {
                        isSucess = true;
                    }
                }
            }
            catch (Exception)
            {
                if (connection != null)
                    connection.Rollback();
                DBLogger.Log.LogMessage("MarkAsReadByConversationId() Failed for the given MessageId : " + messageId, LoggerType.Error);
                throw;
            }
            finally
            {
                if (conversationEntity != null)
                    conversationEntity.Dispose();

                if (messageEntity != null)
                    messageEntity.Dispose();

                if (connection != null)
                    connection.Close();
            }

            return isSucess;
        }

        /// <summary>
        /// Same flow as MarkAsReadByMessageId, keyed by UID. A null or empty string gives uid -1,
        /// and with "0" the method returns false. A non-numeric value makes Convert.ToInt32 throw
        /// FormatException, which the outer catch logs and rethrows.
        /// </summary>
        public static bool MarkAsReadByUID([In]string m_uid)
        {
            SQLiteConnection connection = null;
            EntityManager<ConversationRecord> conversationEntity = null;
            EntityManager<MessageRecord> messageEntity = null;

            int nRet = -1;

            bool isSucess = false;
            try
            {
                int uid = -1;
                string updateMessageIsReadQuery = "UPDATE [Message] SET [IsRead] = 1 WHERE UID=?;";
                if (!string.IsNullOrEmpty(m_uid))
                    uid = Convert.ToInt32(m_uid);

                if (uid > 0)
                {
                    nRet = RetryMethodOperation.RetryMethod<int>(() =>
                    {
                        try
                        {
                            MessageRecord message = MessageQuery.GetMessageByUID(uid);
                            if (message != null && !message.IsRead)
                            {
                                connection = ConnectionManager.GetConnection();
                                connection.BeginTransaction();

                                messageEntity = new EntityManager<MessageRecord>(connection);
                                // The UPDATE binds the parsed integer uid, the same value used to
                                // load the message.
                                nRet = messageEntity.ExecuteNonQuery(updateMessageIsReadQuery, uid);
                                if (nRet > 0)
                                {
                                    nRet = 0;
                                    conversationEntity = new EntityManager<ConversationRecord>(connection);
                                    // After the message rows change, the whole conversation is
                                    // marked read. Commit needs a positive result from this step.
                                    nRet = ConversationOperations.MarkAsReadByConversationId(message.ConversationId, conversationEntity);
                                }
                                if (nRet > 0)
                                {
                                    connection.Commit();
                                }
                            }
                        }
                        catch (Exception)
                        {
                            if (connection != null)
                                connection.Rollback();

                            DBLogger.Log.LogMessage("MarkAsReadByConversationId() Failed for the given UID : " + m_uid, LoggerType.Error);
                            throw;
                        }
                        finally
                        {
                            if (conversationEntity != null)
                                conversationEntity.Dispose();

                            if (messageEntity != null)
                                messageEntity.Dispose();

                            if (connection != null)
                                connection.Close();
                        }
                        return nRet;
                    }, 50);
                    if (nRet > 0)
                    {
                        isSucess = true;
                    }
                }
            }
            catch (Exception)
            {
                if (connection != null)
                    connection.Rollback();

                DBLogger.Log.LogMessage("MarkAsReadByConversationId() Failed for the given UID : " + m_uid, LoggerType.Error);
                throw;
            }
            finally
            {
                if (conversationEntity != null)
                    conversationEntity.Dispose();

                if (messageEntity != null)
                    messageEntity.Dispose();

                if (connection != null)
                    connection.Close();
            }

            return isSucess;
        }

        /// <summary>
        /// Applies a read receipt from one recipient to the group conversation's messages, then
        /// records the last read time. It then recomputes each message's status in a second
        /// transaction. Returns the Ids of messages whose status was rewritten, or null for an
        /// empty group id, for no applicable update, or on a failed write.
        /// </summary>
        public static IList<int> TransOTTMessageReadDeliveryStatusUpdate([In]string oTTGroupId, [In]DateTimeOffset lastSeenDateTime, [In]DeliveryStatusRecord updatedDeliveryStatus)
        {
            return RetryMethodOperation.RetryMethod<IList<int>>(() =>
            {
                IList<int> updatedMessageIdList = new List<int>();
                // An empty id returns null, not an empty list, so callers must handle both.
                if (string.IsNullOrEmpty(oTTGroupId))
                {
                    return null;
                }

                SQLiteConnection connection = null;
                EntityManager<ConversationRecord> conversationEntity = null;
                EntityManager<DeliveryStatusRecord> deliveryStatusEntity = null;
                EntityManager<MessageRecord> messageEntity = null;

                try
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();

                    ConversationRecord conversation = ConversationDBQuery.GetConversationByOTTGroupId(oTTGroupId, false);
                    List<MessageRecord> messageList = null;
                    if (conversation != null)
                    {
                        // With no conversation for the group, messageList stays null. isSucess
                        // then stays false and the method returns null after a rollback.
                        messageList = MessageQuery.GetAllOTTMessageBasedOnLastSeen(conversation, lastSeenDateTime, updatedDeliveryStatus);
                    }

                    deliveryStatusEntity = new EntityManager<DeliveryStatusRecord>(connection);

                    bool isSucess = false;
                    if (messageList != null && messageList.Count > 0)
                    {
                        foreach (var messageItem in messageList)
                        {
                            // Only messages with an OTT id are updated, and only the stored rows
                            // for this recipient are changed.
                            if (!string.IsNullOrEmpty(messageItem.OTTMessageId))
                            {
                                IList<DeliveryStatusRecord> deliveryStatusList = DeliveryStatusDbQuery.GetDeliveryStatusByMessageIdAndRecipient(messageItem.Id, updatedDeliveryStatus.Recipient);

                                if (deliveryStatusList != null && deliveryStatusList.Count > 0)
                                {
                                    foreach (var deliveryStatusItem in deliveryStatusList)
                                    {
                                        // Each matching row takes the receipt's status and read
                                        // time and is flagged read. The first failed update rolls
                                        // back and returns null.
                                        deliveryStatusItem.Status = updatedDeliveryStatus.Status;
                                        deliveryStatusItem.ReadDateTime = updatedDeliveryStatus.ReadDateTime;
                                        deliveryStatusItem.IsRead = true;
                                        isSucess = DeliveryStatusDbOperations.UpdateDeliveryStatusById(deliveryStatusItem, deliveryStatusEntity);
                                        if (!isSucess)
                                        {
                                            connection.Rollback();
                                            return null;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // isSucess is true only when at least one recipient row was updated. Otherwise
                    // the last read time is not written, and the method rolls back and returns
                    // null.
                    if (isSucess)
                    {
                        conversationEntity = new EntityManager<ConversationRecord>(connection);
                        isSucess = ConversationOperations.UpdateConversationLastOTTMessageReadDateTime(lastSeenDateTime, conversation.Id, conversationEntity);
                    }

                    if (isSucess)
                    {
                        // The first phase commits here. A failure in the second transaction cannot
                        // undo the receipt rows or the last read time.
                        connection.Commit();

                        MessageStatusType messageStatusType = MessageStatusType.Default;

                        //Update Messag Status in Message table and Conversation table
                        messageEntity = new EntityManager<MessageRecord>(connection);
                        conversationEntity = new EntityManager<ConversationRecord>(connection);
                        // The second transaction reuses the same connection, with the internal
                        // UpdateStatusType overload and the conversation update both bound to it.
                        connection.BeginTransaction();
                        if (messageList != null && messageList.Count > 0)
                        {
                            foreach (var messageItem in messageList)
                            {
                                IList<DeliveryStatusRecord> deliveryStatusList = DeliveryStatusDbQuery.GetDeliveryStatusByMessageId(messageItem.Id);

                                // Messages with no delivery rows are skipped and left out of the
                                // returned list.
                                if (deliveryStatusList.Count() > 0)
                                {
                                    // The status is the summary across all recipients. For
                                    // example, one recipient read and another only delivered
                                    // yields whatever summary
                                    // GetSummationMessageStatusTypeByMessageId gives for that mix.
                                    messageStatusType = DeliveryStatusDbQuery.GetSummationMessageStatusTypeByMessageId(messageItem.Id);
                                    // A failed status write rolls back the second transaction and
                                    // returns null, even though the first phase is already
                                    // committed.
                                    if (!UpdateStatusType(messageItem.Id, messageStatusType, messageEntity))
                                    {
                                        connection.Rollback();
                                        return null;
                                    }
                                    //update message status on the returned item as well
                                    messageItem.StatusType = messageStatusType;
                                    //update conversation status
                                    ConversationOperations.UpdateConversationMessageDeliveryStatus(messageItem.Id, messageStatusType, conversationEntity);
                                    updatedMessageIdList.Add(messageItem.Id);
                                }
                            }
                            connection.Commit();
                        }
                    }
                    else
                    {
                        connection.Rollback();
                        return null;
                    }
                }
                catch (Exception exp)
                {
                    if (connection != null)
                        connection.Rollback();
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
                finally
                {
                    if (messageEntity != null)
                        messageEntity.Dispose();
                    if (conversationEntity != null)
                        conversationEntity.Dispose();
                    if (deliveryStatusEntity != null)
                        deliveryStatusEntity.Dispose();
                    if (connection != null)
                        connection.Close();
                }

                return updatedMessageIdList;
            }, 50);
        }

        /// <summary>
        /// Marks messages read from the stored last OTT read time up to lastSeenDateTime, recounts
        /// unread messages and saves the count and the new read time. Returns the updated
        /// conversation, or null when the group id is empty, no conversation exists, no message
        /// falls in the window, or the final write changes nothing.
        /// </summary>
        public static ConversationRecord OTTMessageUnReadUpdate([In]string oTTGroupId, [In]DateTimeOffset lastSeenDateTime)
        {
            return RetryMethodOperation.RetryMethod<ConversationRecord>(() =>
            {
                if (string.IsNullOrEmpty(oTTGroupId))
                {
                    return null;
                }
                try
                {
                    var conversation = ConversationDBQuery.GetConversationByOTTGroupId(oTTGroupId, false);

                    if (conversation == null)
                        return null;

                    //Update (Date Criteria : MESSAGE.CreatedOn between Conversation.LastOTTMessageReadDateTime and given)
                    int nRet = -1;

                    // There is no transaction: each of the three steps uses its own
                    // Default-behaviour manager, so the read flags stay set even when the later
                    // conversation write fails.
                    using (EntityManager<MessageRecord> messageEntity = new EntityManager<MessageRecord>(ConnectionBehavior.Default))
                    {
                        // BETWEEN includes both ends. With a stored time of 10:00 and lastSeen of
                        // 10:30, messages created at exactly 10:00 and at exactly 10:30 are both
                        // marked read.
                        string messageUpdateQuery = "UPDATE [Message] SET [IsRead] = 1 WHERE  ConversationId = ? AND ( CreatedOn BETWEEN ? AND ?);";

                        nRet = messageEntity.ExecuteNonQuery(messageUpdateQuery, conversation.Id, conversation.LastOTTMessageReadDateTime, lastSeenDateTime);
                    }

                    int unreadCount = 0;

                    // No message in the window returns null without touching the conversation's
                    // count or read time.
                    if (nRet >= 1)
                    {

                        //adhoc - find and update unread count
                        using (EntityManager<MessageRecord> messageEntity = new EntityManager<MessageRecord>(ConnectionBehavior.Default))
                        {
                            string selectFields = @"SELECT Count(*) as [TotalUnread] 
                                                       FROM [MESSAGE] 
                                                       WHERE [IsRead] = 0 AND  [ConversationId] == ?";
                            // Counts every unread message in the conversation, inside and outside
                            // the window. With five unread before, three marked now and two
                            // outside the window, the count stored is 2.
                            unreadCount = messageEntity.ExecuteScalar<int>(selectFields, conversation.Id);
                        }

                        //update unreadcount at end
                        using (EntityManager<ConversationRecord> conversationEntity = new EntityManager<ConversationRecord>(ConnectionBehavior.Default))
                        {
                            string conversationReadCountQuery = "UPDATE [Conversation] SET [UnreadCount]= ?, [LastOTTMessageReadDateTime] = ? WHERE Id=?";
                            // The in-memory record is updated only when the row changed, so the
                            // caller receives exactly what was saved. Otherwise it receives null.
                            if (conversationEntity.ExecuteNonQuery(conversationReadCountQuery, unreadCount, lastSeenDateTime, conversation.Id) >= 1)
                            {
                                conversation.LastOTTMessageReadDateTime = lastSeenDateTime;
                                conversation.UnreadCount = unreadCount;
                            }
                            else
                            {
                                conversation = null;
                            }
                        }
                    }
                    else
                    {
                        conversation = null;
                    }
                    return conversation;
                }
                catch (Exception exp)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
            }, 50);
        }

        /// <summary>
        /// Soft-deletes a conversation and flags all its messages deleted in one transaction. The
        /// connection and managers are shared with the lambda. Commit happens only when both steps
        /// return a non-zero count; otherwise the method rolls back and returns false.
        /// </summary>
        public static bool MarkAsDeleteByConversationId([In]int conversationId)
        {
            SQLiteConnection connection = null;
            EntityManager<ConversationRecord> conversationEntity = null;
            EntityManager<MessageRecord> messageEntity = null;

            string updateMessageQuery = "UPDATE [Message] SET [IsDeleted] = 1 WHERE ConversationId=?;";

            bool isSucess = false;
            int nRet = 0;

            try
            {
                nRet = RetryMethodOperation.RetryMethod<int>(() =>
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();

                    conversationEntity = new EntityManager<ConversationRecord>(connection);
                    nRet = ConversationOperations.MarkAsDeleteByConversationId(conversationId, conversationEntity);
                    if (nRet == 0)
                    {
                        DBLogger.Log.LogMessage("Transaction Rolling Back - ConversationDBOperation.MarkAsDeleteByConversationId() Failed!! ", LoggerType.Error);
                        return nRet;
                    }

                    messageEntity = new EntityManager<MessageRecord>(connection);
                    // Sets IsDeleted on every message row of the conversation, whatever its
                    // current value, so zero means the conversation has no messages.
                    nRet = messageEntity.ExecuteNonQuery(updateMessageQuery, conversationId);
                    if (nRet == 0)
                    {
                        DBLogger.Log.LogMessage("Transaction Rolling Back - MessageDBOperation.MarkAsDeleteByConversationId() Failed!! ", LoggerType.Error);
                        return nRet;
                    }

                    return nRet;
                }, 50);
                if (nRet == 0)
                {
                    connection.Rollback();
                    isSucess = false;
                }
                else
                {
                    connection.Commit();
                    isSucess = true;
                }
            }
            catch (Exception)
            {
                if (connection != null)
                    connection.Rollback();

                DBLogger.Log.LogMessage("MarkAsDeleteByConversationId() Failed for the given conversationId : " + conversationId, LoggerType.Error);
                throw;
            }
            finally
            {
                if (conversationEntity != null)
                    conversationEntity.Dispose();

                if (messageEntity != null)
                    messageEntity.Dispose();

                if (connection != null)
                    connection.Close();
            }

            return isSucess;
        }

        /// <summary>
        /// Soft-deletes one message and then adjusts or deletes its conversation from the remaining
        /// messages, in one transaction. Returns false for an id of 0 or less or a missing message.
        /// The UPDATE count and the conversation result are not checked, so a found message commits
        /// and returns true.
        /// </summary>
        public static bool MarkAsDeleteByMessageId([In]int messageId)
        {
            bool isSucess = false;

            SQLiteConnection connection = null;
            EntityManager<ConversationRecord> conversationEntity = null;
            EntityManager<MessageRecord> messageEntity = null;

            try
            {
                if (messageId > 0)
                {
                    MessageRecord message = MessageQuery.GetMessageById(messageId);
                    if (message != null)
                    {
                        connection = ConnectionManager.GetConnection();
                        connection.BeginTransaction();

                        messageEntity = new EntityManager<MessageRecord>(connection);
                        string query = "UPDATE [Message] SET [IsDeleted] = 1 WHERE Id=?;";
                        messageEntity.ExecuteNonQuery(query, messageId);

                        #region delete conversation if there is no message related

                        conversationEntity = new EntityManager<ConversationRecord>(connection);

                        // Passing true here, with the message record loaded before the flag was
                        // set, lets the conversation helper handle the soft-deleted case. The hard
                        // delete passes false.
                        ConversationOperations.UpdateOrDeleteConversationBasedOnSecondHighestMessage(message, conversationEntity, true);
                        #endregion
                        connection.Commit();
                        isSucess = true;
                    }
                }
            }
            catch (Exception)
            {
                if (connection != null)
                    connection.Rollback();
                DBLogger.Log.LogMessage("MarkAsDeleteByUID() Failed for the given MessageId : " + messageId, LoggerType.Error);
                throw;
            }
            finally
            {
                if (conversationEntity != null)
                    conversationEntity.Dispose();
                if (messageEntity != null)
                    messageEntity.Dispose();

                if (connection != null)
                    connection.Close();
            }

            return isSucess;
        }

        /// <summary>
        /// Same flow as MarkAsDeleteByMessageId, keyed by UID parsed from the string. Empty or
        /// non-positive values return false, and non-numeric text throws FormatException, which is
        /// logged and rethrown. After commit, a message that was read triggers a conversation
        /// read-mark outside the transaction.
        /// </summary>
        public static bool MarkAsDeleteByUID([In]string m_uid)
        {
            bool isSucess = false;
            int uid = -1;

            SQLiteConnection connection = null;
            EntityManager<ConversationRecord> conversationEntity = null;
            EntityManager<MessageRecord> messageEntity = null;

            try
            {
                if (!string.IsNullOrEmpty(m_uid))
                    uid = Convert.ToInt32(m_uid);

                if (uid > 0)
                {
                    MessageRecord message = MessageQuery.GetMessageByUID(uid);
                    if (message != null)
                    {
                        connection = ConnectionManager.GetConnection();
                        connection.BeginTransaction();

                        messageEntity = new EntityManager<MessageRecord>(connection);
                        string messageIsDeleteQuery = "UPDATE [Message] SET [IsDeleted] = 1 WHERE UID=?;";
                        // The UPDATE binds the string m_uid, while the lookup above used the
                        // parsed integer.
                        messageEntity.ExecuteNonQuery(messageIsDeleteQuery, m_uid);

                        #region delete conversation if there is no message related

                        conversationEntity = new EntityManager<ConversationRecord>(connection);

                        ConversationOperations.UpdateOrDeleteConversationBasedOnSecondHighestMessage(message, conversationEntity, true);

                        #endregion
                        connection.Commit();
                        // Uses the overload that takes no manager, so it runs after the commit on
                        // its own connection.
                        if (message.IsRead)
                            ConversationOperations.MarkAsReadByConversationId(message.ConversationId);

                        isSucess = true;
                    }
                }
            }
            catch (Exception)
            {
                if (connection != null)
                    connection.Rollback();
                DBLogger.Log.LogMessage("MarkAsDeleteByUID() Failed for the given UID : " + m_uid, LoggerType.Error);
                throw;
            }
            finally
            {
                if (conversationEntity != null)
                    conversationEntity.Dispose();
                if (messageEntity != null)
                    messageEntity.Dispose();

                if (connection != null)
                    connection.Close();
            }

            return isSucess;
        }

        /// <summary>
        /// For each non-empty link, flags the message as having links and queues the link, in one
        /// transaction. Returns true when at least one link was written. An id below 1 returns
        /// false without a connection. A null, empty or all-blank list commits an empty transaction
        /// and returns false.
        /// </summary>
        public static bool TransInsertLinks([In]IList<string> webLinks, [In]int messageId)
        {
            bool isInsert;
            // isInsert is captured by the lambda and then reassigned from RetryMethod's result, so
            // the returned value is whatever the last lambda run produced.
            isInsert = RetryMethodOperation.RetryMethod<bool>(() =>
            {
                isInsert = false;
                if (messageId < 1)
                {
                    return isInsert;
                }

                EntityManager<MessageRecord> existingMessageEntity = null;
                EntityManager<LinkQueueRecord> linkQueueEntity = null;
                EntityManager<LinkPreviewRecord> linkPreviewEntity = null;

                SQLiteConnection connection = null;

                try
                {
                    connection = ConnectionManager.GetConnection();
                    connection.BeginTransaction();

                    if (webLinks != null && webLinks.Count != 0)
                    {
                        existingMessageEntity = new EntityManager<MessageRecord>(connection);
                        foreach (var webLink in webLinks)
                        {
                            if (!string.IsNullOrEmpty(webLink))
                            {
                                // The link flag is set again for each link. This is harmless
                                // because the value is always 1, but a failure rolls back the
                                // links queued before it.
                                isInsert = UpdateIsWebLinkPresent(messageId, existingMessageEntity);
                                if (!isInsert)
                                {
                                    connection.Rollback();
                                    connection.Close();
                                    DBLogger.Log.LogMessage("Transaction Rolling Back - InsertAttachment Failed!! at TransInsertLinks()", LoggerType.Error);
                                    return false;
                                }
                                // Each queued link records the message Id and the raw link text
                                // exactly as supplied, without trimming.
                                LinkQueueRecord linkText = new LinkQueueRecord()
                                {
                                    MessageId = messageId,
                                    LinkText = webLink
                                };
                                linkQueueEntity = new EntityManager<LinkQueueRecord>(connection);
                                // A failed queue insert rolls back the flag and every earlier
                                // link, closes the connection and returns false.
                                isInsert = LinkQueueOperation.InsertLinkQueue(linkText, linkQueueEntity);
                                if (!isInsert)
                                {
                                    connection.Rollback();
                                    connection.Close();
                                    DBLogger.Log.LogMessage("Transaction Rolling Back - InsertLinkQueue Failed!! at TransInsertLinks()", LoggerType.Error);
                                    return false;
                                }
                            }
                        }
                    }

                    // Closed here because the finally block disposes the managers but does not
                    // close the connection.
                    connection.Commit();
                    connection.Close();
                }
                catch (Exception exp)
                {
                    if (connection != null)
                        connection.Rollback();
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
                finally
                {
                    if (existingMessageEntity != null)
                        existingMessageEntity.Dispose();
                    if (linkQueueEntity != null)
                        linkQueueEntity.Dispose();
                    if (linkPreviewEntity != null)
                        linkPreviewEntity.Dispose();
                }
                return isInsert;
            }, 50);
            return isInsert;
        }

        /// <summary>
        /// Sets IsLinkPresent on one message through the caller's manager, so the write belongs to
        /// the caller's transaction. A null manager leaves nRet at -1 and returns false. Exceptions
        /// are logged and rethrown.
        /// </summary>
        private static bool UpdateIsWebLinkPresent(int messageId, EntityManager<MessageRecord> existingMessageEntity)
        {
            DBLogger.Log.LogMessage("Begin : UpdateIsWebLinkPresent", LoggerType.Info);
            bool isSuccess = RetryMethodOperation.RetryMethod<bool>(() =>
            {
                try
                {
                    bool isUpdated = false;

                    int nRet = -1;
                    string messageUpdateQuery = "UPDATE [Message] SET [IsLinkPresent] = 1 WHERE Id=?;";
                    if (existingMessageEntity != null)
                    {
                        nRet = existingMessageEntity.ExecuteNonQuery(messageUpdateQuery, messageId);
                    }
                    if (nRet > 0)
                    {
                        isUpdated = true;
                    }
                    return isUpdated;
                }
                catch (Exception exp)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exp.ToString(), LoggerType.Fatal, true);
                    throw;
                }
            }, 50);
            DBLogger.Log.LogMessage("End : UpdateIsWebLinkPresent with status - " + isSuccess.ToString(), LoggerType.Info);
            return isSuccess;
        }
    }
}
