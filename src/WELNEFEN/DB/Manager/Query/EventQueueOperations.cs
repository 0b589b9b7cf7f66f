/*
 * Inserts, updates, deletes and batch-saves rows of the EventQueue SQLite table, and copies
 * payload identifiers onto the messages that an event points to. Single inserts and updates run
 * inside RetryMethodOperation.RetryMethod. Each one either opens its own EntityManager or reuses
 * one passed in through SaveEvent. That reuse lets the batch methods keep every row on one
 * connection and one transaction, which is committed only if every save returns an id of 1 or
 * more. InsertEvent picks a priority from the action type and skips the write when a matching
 * event already exists. UpdateEvent builds its SET list only from fields that hold meaningful
 * values. Caught exceptions are logged through DBLogger and reported as -1 or false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;


namespace WELNEFEN.DB.Manager.Query
{

    /// <summary>
    /// All members are static and share no fields, so there is no call order to keep between them;
    /// each call opens its own EntityManager or borrows the one a batch passes down.
    /// </summary>
    public static class EventQueueOperations
    {


        /// <summary>
        /// Writes on a fresh EntityManager. Returns the new event id, or the id of an already
        /// stored matching event. A null event gives -1, and a write that does not insert exactly
        /// one row gives a value below 1.
        /// </summary>
        public static int InsertEvent(WELNEFEN.DB.Manager.Tables.EventQueueRecord messageEvent)
        {

            return InsertEvent(messageEvent, null);
        }

        /// <summary>
        /// Shared by the public overload and SaveEvent. A non-null existingEntity makes the insert
        /// run on the caller's connection, and therefore inside the caller's transaction. Note that
        /// the priority is written back onto the caller's object before any database work.
        /// </summary>
        private static int InsertEvent(WELNEFEN.DB.Manager.Tables.EventQueueRecord messageEvent, WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord> existingEntity)
        {
            // This local is captured and assigned by the retry lambda below. When the insert does
            // not report one row, the value left over from the duplicate lookup (zero or below)
            // becomes the result.
            int eventId = -1;
            if (messageEvent == null)
            {
                return -1;
            }

            // A priority of 4 set by the caller is kept as is. Any other value is replaced when
            // the action type is one of those tested below, and left untouched for every other
            // action type.
            if (messageEvent.Priority != 4)
            {
                if (messageEvent.ActionType == WELNEFEN.Global.Common.Enums.EventActionType.RubeDelete)
                {
                    messageEvent.Priority = 0;
                }
                else if (messageEvent.ActionType == WELNEFEN.Global.Common.Enums.EventActionType.MediaUpload || messageEvent.ActionType == WELNEFEN.Global.Common.Enums.EventActionType.EUDFileMediaUpload)
                {
                    // Media uploads take their priority from the attached media record. VMACALL
                    // and QUESTIONNAIREREPLYPAYLOAD attachments get 1, and any other attachment
                    // type gets 0.
                    WELNEFEN.DB.Manager.Tables.WelnefenMediaRecord mediaObject = MediaQueries.GetWELNEFENMediaById(messageEvent.WELNEFENMediaId);
                    if (mediaObject != null)
                    {
                        if (mediaObject.AttachmentType == WELNEFEN.Global.Common.Enums.AttachmentType.VMACALL || mediaObject.AttachmentType == WELNEFEN.Global.Common.Enums.AttachmentType.QUESTIONNAIREREPLYPAYLOAD)
                        {
                            messageEvent.Priority = 1;
                        }
                        else
                        {
                            messageEvent.Priority = 0;
                        }
                    }
                    else
                    {
                        // No media record was found for WELNEFENMediaId, so the event gets 3.
                        messageEvent.Priority = 3;
                    }


                }
                else if (
                        messageEvent.ActionType == WELNEFEN.Global.Common.Enums.EventActionType.MessageSend ||
                            messageEvent.ActionType == WELNEFEN.Global.Common.Enums.EventActionType.MessageResend ||
                                messageEvent.ActionType == WELNEFEN.Global.Common.Enums.EventActionType.SaveDraftMessage ||
                                    messageEvent.ActionType == WELNEFEN.Global.Common.Enums.EventActionType.DisconversationMessageSend
                        )
                {
                    messageEvent.Priority = 2;
                }
                else if (messageEvent.ActionType == EventActionType.FilesTransferMessageSend || messageEvent.ActionType == EventActionType.CustomSearchMessageSend)
                {
                    // This branch sets the same 4 that the outer check preserves. A later
                    // InsertEvent call on the same object therefore keeps it unchanged.
                    messageEvent.Priority = 4;
                }
            }

            // Duplicate check on LocalMessageId, MessageId, UID and ActionType. A positive id
            // means the event is already queued, and that id is returned with no insert, so
            // repeated calls for the same message do not pile up rows.
            eventId = EventQueueQuery.GetExistingEventId(messageEvent.LocalMessageId, messageEvent.MessageId, messageEvent.UID, messageEvent.ActionType);
            if (eventId > 0)
            {
                return eventId;
            }

            // The lambda's return value becomes the result. Exceptions inside it are caught before
            // they reach RetryMethod.
            eventId = WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod<int>(() =>
            {

                try
                {
                    // Both timestamps are set inside the lambda, so each attempt stamps the
                    // current time and CreatedOn always equals UpdatedOn on a new row.
                    messageEvent.CreatedOn = DateTimeOffset.Now;
                    messageEvent.UpdatedOn = DateTimeOffset.Now;

                    // Blank error fields become an empty string, so new rows never hold null or
                    // whitespace in ErrorType or ErrorCode.
                    if (String.IsNullOrWhiteSpace(messageEvent.ErrorType))
                    {
                        messageEvent.ErrorType = string.Empty;
                    }

                    if (String.IsNullOrWhiteSpace(messageEvent.ErrorCode))
                    {
                        messageEvent.ErrorCode = string.Empty;
                    }

                    // The caller's EntityManager is used without disposing it, because its owner
                    // (a batch method) still needs it for the commit.
                    if (existingEntity != null)
                    {
                        // Only an Insert result of exactly 1 counts as success, and the id is then
                        // read back from messageEvent.Id.
                        if (existingEntity.Insert(messageEvent) == 1)
                        {
                            eventId = messageEvent.Id;
                        }
                    }
                    else
                    {
                        using (WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord> db = new WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord>(WELNEFEN.DB.SQLiteWrapper.ConnectionBehavior.DEFAULT))
                        {
                            if (db.Insert(messageEvent) == 1)
                            {
                                eventId = messageEvent.Id;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
                    eventId = -1;
                }

                return eventId;

            }, 50, 0);


            return eventId;
        }

        /// <summary>
        /// Updates on a fresh EntityManager. Returns the row's id read back after the update, or
        /// -1.
        /// </summary>
        public static int UpdateEvent(WELNEFEN.DB.Manager.Tables.EventQueueRecord messageEvent)
        {
            return UpdateEvent(messageEvent, null);
        }

        /// <summary>
        /// The row is located by Id when Id is positive, otherwise by MessageId. The result is an
        /// id only when exactly one row changed.
        /// </summary>
        private static int UpdateEvent(WELNEFEN.DB.Manager.Tables.EventQueueRecord messageEvent, WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord> existingEntity)
        {
            if (messageEvent == null)
            {
                return -1;
            }

            // With neither key set there is no row to target, so nothing is run.
            if (messageEvent.Id == 0 && messageEvent.MessageId == 0)
            {
                return -1;
            }

            // Assigned inside the lambda but never read afterwards. Only updatedEventId decides
            // the result.
            int updated = -1;
            int updatedEventId = -1;


            updatedEventId = WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod<int>(() =>
            {


                // The statement is rebuilt on every attempt, so each retry starts from an empty
                // parameter list.
                string updateQuery = string.Empty;


                List<object> queryParameters = new List<object>();
                StringBuilder queryString = new StringBuilder();
                queryString.Append("UPDATE [EventQueue]");
                queryString.Append(" SET ");

                // ActionType is always first in the SET list. This lets every later field start
                // with a comma without a check for a leading separator.
                queryString.Append(" [ActionType]=? ");
                // Parameters are added in the same order as the ? markers. Example: Id 0,
                // MessageId 42, empty LocalMessageId, UID -1, Priority 2 and RetryCount 0 give
                // "SET [ActionType]=?, [Priority]=?, [IsOTTChannel]=? … WHERE MessageID=?". The
                // parameters are ActionType, Priority, the seven fixed fields and 42.
                queryParameters.Add(messageEvent.ActionType);

                if (!string.IsNullOrWhiteSpace(messageEvent.LocalMessageId))
                {
                    queryString.Append(",");
                    queryString.Append(" [LocalMessageId]=? ");
                    queryParameters.Add(messageEvent.LocalMessageId);
                }

                // A negative UID or Priority is left out, so the stored column keeps its old
                // value.
                if (messageEvent.UID >= 0)
                {
                    queryString.Append(",");
                    queryString.Append(" [UID]=? ");
                    queryParameters.Add(messageEvent.UID);
                }

                if (messageEvent.Priority >= 0)
                {
                    queryString.Append(",");
                    queryString.Append(" [Priority]=? ");
                    queryParameters.Add(messageEvent.Priority);
                }

                // A RetryCount of 0 is skipped, so this path never writes 0 into RetryCount.
                // Raising it is done by IncrementRetryCount.
                if (messageEvent.RetryCount != 0)
                {
                    queryString.Append(",");
                    queryString.Append(" [RetryCount]=? ");
                    queryParameters.Add(messageEvent.RetryCount);
                }

                if (!String.IsNullOrWhiteSpace(messageEvent.ErrorType))
                {
                    queryString.Append(",");
                    queryString.Append(" [ErrorType]=? ");
                    queryParameters.Add(messageEvent.ErrorType);
                }

                if (!String.IsNullOrWhiteSpace(messageEvent.ErrorCode))
                {
                    queryString.Append(",");
                    queryString.Append(" [ErrorCode]=? ");
                    queryParameters.Add(messageEvent.ErrorCode);
                }

                // DateTimeOffset.MinValue means no retry time was set, and the stored value is
                // kept.
                if (messageEvent.LastRetryTime != DateTimeOffset.MinValue)
                {
                    queryString.Append(",");
                    queryString.Append(" [LastRetryTime]=? ");
                    queryParameters.Add(messageEvent.LastRetryTime);
                }

                if (!String.IsNullOrWhiteSpace(messageEvent.PayloadIdentifier))
                {
                    queryString.Append(",");
                    queryString.Append(" [PayloadIdentifier]=? ");
                    queryParameters.Add(messageEvent.PayloadIdentifier);
                }

                // The seven fields from here on are written on every update, so the caller's
                // object must carry their current values or they are overwritten.
                queryString.Append(",");
                queryString.Append(" [IsOTTChannel]=? ");
                queryParameters.Add(messageEvent.IsOTTChannel);

                queryString.Append(",");
                queryString.Append(" [ReferenceEventId]=? ");
                queryParameters.Add(messageEvent.ReferenceEventId);

                queryString.Append(",");
                queryString.Append(" [IsProcessing]=? ");
                queryParameters.Add(messageEvent.IsProcessing);

                queryString.Append(",");
                queryString.Append(" [OTTMessageId]=? ");
                queryParameters.Add(messageEvent.OTTMessageId);

                queryString.Append(",");
                queryString.Append(" [ClientMessageId]=? ");
                queryParameters.Add(messageEvent.ClientMessageId);

                queryString.Append(",");
                queryString.Append(" [MessagingChannelFlagType]=? ");
                queryParameters.Add(messageEvent.MessagingChannelFlagType);

                queryString.Append(",");
                queryString.Append(" [SessionRetryCount]=? ");
                queryParameters.Add(messageEvent.SessionRetryCount);


                // Id takes precedence over MessageId. Matching by MessageID can touch several
                // rows.
                if (messageEvent.Id > 0)
                {
                    queryString.Append(" WHERE Id=? ");
                    queryParameters.Add(messageEvent.Id);
                }
                else if (messageEvent.MessageId > 0)
                {
                    queryString.Append(" WHERE MessageID=? ");
                    queryParameters.Add(messageEvent.MessageId);
                }
                updateQuery = queryString.ToString();

                // Example: Id 0 and MessageId -5 pass the guard above but produce no WHERE clause,
                // so the statement is not run and the result is -1.
                if (!string.IsNullOrWhiteSpace(updateQuery) && updateQuery.Contains("WHERE"))
                {
                    try
                    {
                        if (existingEntity != null)
                        {
                            updated = existingEntity.ExecuteNonQuery(updateQuery, queryParameters.ToArray());
                            // More than one affected row, possible with a MessageID match, also
                            // leaves the result at -1. The id is re-read through
                            // EventQueueQuery.GetEventId rather than taken from the object.
                            if (updated == 1)
                            {
                                WELNEFEN.DB.Manager.Tables.EventQueueRecord updatedEvent = EventQueueQuery.GetEventId(messageEvent);
                                if (updatedEvent != null)
                                {
                                    updatedEventId = updatedEvent.Id;
                                }
                            }
                        }
                        else
                        {
                            using (WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord> db = new WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord>(WELNEFEN.DB.SQLiteWrapper.ConnectionBehavior.DEFAULT))
                            {
                                updated = db.ExecuteNonQuery(updateQuery, queryParameters.ToArray());
                                if (updated == 1)
                                {
                                    WELNEFEN.DB.Manager.Tables.EventQueueRecord updatedEvent = EventQueueQuery.GetEventId(messageEvent);
                                    if (updatedEvent != null)
                                    {
                                        updatedEventId = updatedEvent.Id;
                                    }
                                }
                            }
                        }
                    }
                    catch (SQLiteException)
                    {
                        updatedEventId = -1;
                    }
                    catch (Exception ex)
                    {
                        updatedEventId = -1;
                        WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
                    }
                }

                return updatedEventId;
            }, 50, 0);

            return updatedEventId;
        }


        /// <summary>
        /// Pushes PayloadIdentifier and IsProcessing onto the message row behind an event. It
        /// always returns true, whether or not a message was updated.
        /// </summary>
        public static bool TransUpdatePayloadIdentifierInMessageTableByEventId(int eventId, string PayloadIdentifier, bool IsProcessing)
        {
            return WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod<bool>(() =>
            {

                // Nothing is done for a non-positive id, or while PayloadProcessingQuery reports
                // that sending for this payload identifier is still in progress.
                if (eventId > 0)
                {
                    if (!PayloadProcessingQuery.IsMessageSendingInProgress(DateTimeOffset.Now, PayloadIdentifier))
                    {
                        WELNEFEN.DB.Manager.Tables.EventQueueRecord eventObj = EventQueueQuery.GetEventById(eventId);
                        if (eventObj != null)
                        {
                            // A MessageCopyToRube event does not carry the message itself. The
                            // message id comes from the event in ReferenceEventId, and only if
                            // that event is a MessageSend with a positive MessageId.
                            if (eventObj.ActionType == EventActionType.MessageCopyToRube && eventObj.ReferenceEventId > 0)
                            {
                                WELNEFEN.DB.Manager.Tables.EventQueueRecord referenceEvent = EventQueueQuery.GetEventById(eventObj.ReferenceEventId);
                                if (referenceEvent != null && referenceEvent.ActionType == EventActionType.MessageSend && referenceEvent.MessageId > 0)
                                {
                                    MessagePayloadOperations.UpdatePayloadIdentifierForMessage(referenceEvent.MessageId, PayloadIdentifier, IsProcessing);
                                }
                            }
                            else if ((eventObj.ActionType == EventActionType.MessageSend || eventObj.ActionType == EventActionType.MessageResend) && eventObj.MessageId > 0)
                            {
                                MessagePayloadOperations.UpdatePayloadIdentifierForMessage(eventObj.MessageId, PayloadIdentifier, IsProcessing);
                            }
                        }
                    }
                }

                return true;

            }, 50, 0);

        }

        /// <summary>
        /// Same guards and event lookup as the message-table variant, but it updates the journal
        /// messages through UpdatePayloadIdentifierForJorunalMessages. It also returns true in
        /// every case.
        /// </summary>
        public static bool TransUpdatePayloadIdentifierInConversationTableByEventId(int eventId, string PayloadIdentifier, bool IsProcessing)
        {
            return WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod<bool>(() =>
            {

                if (eventId > 0)
                {
                    if (!PayloadProcessingQuery.IsMessageSendingInProgress(DateTimeOffset.Now, PayloadIdentifier))
                    {
                        WELNEFEN.DB.Manager.Tables.EventQueueRecord eventObj = EventQueueQuery.GetEventById(eventId);
                        if (eventObj != null)
                        {
                            // Unlike the message-table variant, the reference lookup runs with no
                            // ReferenceEventId > 0 check. A missing reference event just yields
                            // null and no update.
                            if (eventObj.ActionType == EventActionType.MessageCopyToRube)
                            {
                                WELNEFEN.DB.Manager.Tables.EventQueueRecord referenceEvent = EventQueueQuery.GetEventById(eventObj.ReferenceEventId);
                                if (referenceEvent != null && referenceEvent.ActionType == EventActionType.MessageSend && referenceEvent.MessageId > 0)
                                {
                                    MessagePayloadOperations.UpdatePayloadIdentifierForJorunalMessages(referenceEvent.MessageId, PayloadIdentifier, IsProcessing);
                                }
                            }
                            else if (eventObj.ActionType == EventActionType.MessageSend || eventObj.ActionType == EventActionType.MessageResend)
                            {
                                // No positive-MessageId check is made here before the update call.
                                MessagePayloadOperations.UpdatePayloadIdentifierForJorunalMessages(eventObj.MessageId, PayloadIdentifier, IsProcessing);
                            }
                        }
                    }
                }

                return true;

            }, 50, 0);

        }
        /// <summary>
        /// Deletes one row by primary key inside an explicit transaction on the EntityManager.
        /// </summary>
        public static bool DeleteEventFromEventId(int eventId)
        {
            bool success = false;
            try
            {
                string deleteQuery = "DELETE FROM [EventQueue] WHERE Id=?;";
                using (WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord> db = new WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord>(WELNEFEN.DB.SQLiteWrapper.ConnectionBehavior.DEFAULT))
                {
                    db.BeginTransaction();
                    db.ExecuteNonQuery(deleteQuery, new object[]
                    {
                            eventId
                    });
                    db.CommitTransaction();
                }
                // Success means no exception was thrown, so an id that matches no row still
                // returns true.
                success = true;
            }
            catch (Exception ex)
            {
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
            }

            return success;
        }

        /// <summary>
        /// Deletes by Id when it is positive, otherwise by MessageId. It returns false for a null
        /// event, for no usable key, or for an exception.
        /// </summary>
        public static bool DeleteEvent(WELNEFEN.DB.Manager.Tables.EventQueueRecord messageEvent)
        {
            bool success = false;

            if (messageEvent == null)
            {
                return success;
            }

            if (messageEvent.Id == 0 && messageEvent.MessageId == 0)
            {
                return success;
            }

            string deleteQuery = string.Empty;

            if (messageEvent.Id > 0)
            {
                deleteQuery = "DELETE FROM [EventQueue] WHERE Id=?;";
            }
            else if (messageEvent.Id == 0 && messageEvent.MessageId > 0)
            {
                deleteQuery = "DELETE FROM [EventQueue] WHERE MessageID=?;";
            }
            else
            {
                return success;
            }

            List<object> queryParameters = new List<object>();

            if (!string.IsNullOrWhiteSpace(deleteQuery))
            {
                try
                {
                    if (messageEvent.Id > 0)
                    {
                        queryParameters.Add(messageEvent.Id);
                    }
                    else
                    {
                        queryParameters.Add(messageEvent.MessageId);
                    }
                    using (WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord> db = new WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord>(WELNEFEN.DB.SQLiteWrapper.ConnectionBehavior.DEFAULT))
                    {
                        db.ExecuteNonQuery(deleteQuery, queryParameters.ToArray());
                    }
                    // Set even when no row matched, because only an exception counts as failure.
                    success = true;
                }
                catch (Exception ex)
                {
                    WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
                }
            }
            return success;
        }

        /// <summary>
        /// Deletes the queued events whose ActionType column holds 13 and whose additional info
        /// pair matches the attachment type name and the given profile id.
        /// </summary>
        public static bool DeleteEventFromProfileID(string profileID)
        {
            bool success = false;

            try
            {
                // AdditionalInfo1 is compared with the enum's name text produced by ToString, not
                // its number.
                string deleteQuery = "DELETE FROM [EventQueue] WHERE ActionType=13 AND AdditionalInfo1=? AND AdditionalInfo2=?;";
                using (WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord> db = new WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord>(WELNEFEN.DB.SQLiteWrapper.ConnectionBehavior.DEFAULT))
                {
                    db.ExecuteNonQuery(deleteQuery, new object[]
                    {
                              WELNEFEN.Global.Common.Enums.AttachmentType.QUESTIONNAIREREPLYPAYLOAD.ToString(),
                              profileID
                    });
                }
                success = true;
            }
            catch (Exception ex)
            {
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
            }

            return success;
        }

        /// <summary>
        /// Routes to insert or update while forwarding the shared EntityManager. Any non-zero Id,
        /// negative ones included, goes to UpdateEvent.
        /// </summary>
        internal static int SaveEvent(WELNEFEN.DB.Manager.Tables.EventQueueRecord messageEvent, WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord> existingEntity)
        {
            if (messageEvent == null)
            {
                return -1;
            }

            // Id 0 marks a record that has not been stored yet.
            if (messageEvent.Id == 0)
            {
                return InsertEvent(messageEvent, existingEntity);
            }
            else
            {
                return UpdateEvent(messageEvent, existingEntity);
            }
        }

        /// <summary>
        /// Raises RetryCount by one for an existing event. It returns false for a non-positive id,
        /// an unknown event or an exception.
        /// </summary>
        public static bool IncrementRetryCount(int eventID)
        {
            if (eventID > 0)
            {
                // The current count is read first through EventQueueQuery. The new value is
                // computed in code, not in SQL.
                WELNEFEN.DB.Manager.Tables.EventQueueRecord eventObj = EventQueueQuery.GetEventById(eventID);
                if (eventObj == null)
                {
                    return false;
                }

                string updateQuery = "UPDATE [EventQueue] SET [RetryCount]=? where Id=?";
                try
                {
                    using (WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord> db = new WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord>(WELNEFEN.DB.SQLiteWrapper.ConnectionBehavior.DEFAULT))
                    {
                        // Example: a stored RetryCount of 3 writes 4. The read and the write are
                        // separate statements.
                        db.ExecuteNonQuery(updateQuery, new object[]
                               {
                                  (eventObj.RetryCount+1),
                                  eventID
                               });
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
                }
            }
            return false;
        }


        /// <summary>
        /// Sets SessionRetryCount to 0 on every row. It returns true unless an exception is thrown,
        /// including for an empty table.
        /// </summary>
        public static bool ResetSessionRetryCount()
        {
            bool success = false;

            // No WHERE clause, so the reset covers the whole queue.
            string updateQuery = "UPDATE [EventQueue] SET [SessionRetryCount]=0";
            try
            {
                using (WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord> db = new WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord>(WELNEFEN.DB.SQLiteWrapper.ConnectionBehavior.DEFAULT))
                {
                    db.ExecuteNonQuery(updateQuery, new object[] { });
                }
                success = true;
            }
            catch (Exception ex)
            {
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
            }
            return success;
        }


        /// <summary>
        /// Removes every queued event tied to a message of the given conversation. A non-positive
        /// id returns false without touching the database.
        /// </summary>
        public static bool DeleteEventsByConversationId(int ConversationId)
        {
            bool success = false;
            string deleteQuery = string.Empty;

            if (ConversationId > 0)
            {
                try
                {
                    // The subquery selects Message ids of the conversation, so events with no
                    // MessageID link to it stay in the queue.
                    deleteQuery = "DELETE FROM EventQueue where MessageID in (select Id from Message WHERE ConversationId=?);";
                    using (WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord> db = new WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord>(WELNEFEN.DB.SQLiteWrapper.ConnectionBehavior.DEFAULT))
                    {
                        db.ExecuteNonQuery(deleteQuery, new object[]
                        {
                            ConversationId
                        });
                    }
                    success = true;
                }
                catch (Exception ex)
                {
                    WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
                }
            }
            return success;
        }

        /// <summary>
        /// API to save the events batch together with the conversation's sync snapshot
        /// </summary>
        public static bool BatchSaveEvents(string conversationID, IList<WELNEFEN.DB.Manager.Tables.EventQueueRecord> lstEvents)
        {

            // Held outside the try so the catch blocks can roll back and the finally block can
            // close it.
            SQLiteConnection conn = null;
            bool success = false;
            int minuid = 0;
            int maxuid = 0;
            try
            {
                // An empty or null list returns false before the snapshot is read.
                if (lstEvents == null || lstEvents.Count <= 0)
                {
                    return success;
                }

                // Loads the conversation's stored UID window. If it cannot be read, nothing is
                // saved.
                success = WELNEFEN.DB.Manager.Query.SyncSnapshotDBQuery.GetSyncSnapshot(conversationID, out minuid, out maxuid);
                if (!success)
                {
                    return success;
                }
                // A stored bound of 0 means the window has no value yet, and the batch's first UID
                // is taken as the lower bound.
                if (minuid == 0)
                {
                    minuid = lstEvents[0].UID;
                }
                else
                {
                    // Otherwise the lower bound becomes the larger of the stored value and the
                    // first event's UID. Only the first and last list elements are read, so the
                    // UIDs in between do not affect the window.
                    minuid = (lstEvents[0].UID > minuid) ? lstEvents[0].UID : minuid;
                }

                if (maxuid == 0)
                {
                    maxuid = lstEvents[lstEvents.Count - 1].UID;
                }
                else
                {
                    // The upper bound becomes the smaller of the stored value and the last event's
                    // UID. Example: stored 100..500 and a batch from 120 to 480 give 120..480.
                    // Stored 0..0 and a batch from 50 to 90 give 50..90.
                    maxuid = (lstEvents[lstEvents.Count - 1].UID < maxuid) ? lstEvents[lstEvents.Count - 1].UID : maxuid;
                }


                conn = ConnectionManager.GetConnection();
                // The EntityManager is built on conn, so every SaveEvent call below and the
                // snapshot save share this connection's transaction.
                using (WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord> db = new WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord>(conn))
                {
                    conn.BeginTransaction();

                    for (int idx = 0; idx < lstEvents.Count; idx++)
                    {
                        // Inserts and updates catch their own exceptions and return a value below
                        // 1. The first failing event ends the loop, and the rollback below
                        // discards the rows saved before it.
                        if (SaveEvent(lstEvents[idx], db) < 1)
                        {
                            success = false;
                            break;
                        }
                        success = true;
                    }

                    if (success)
                    {
                        // The snapshot is written only after all events succeed, and on the same
                        // EntityManager, so events and window are committed or rolled back
                        // together.
                        success = WELNEFEN.DB.Manager.Query.SyncSnapshotDbOperations.SaveSyncSnapshot(conversationID, minuid, maxuid, db);
                    }

                    if (success)
                    {
                        conn.Commit();
                    }
                    else
                    {
                        conn.Rollback();
                    }
                }
            }
            catch (SQLiteException ex)
            {
                // An exception after BeginTransaction is undone here. The finally block then
                // closes the connection in every case.
                if (conn != null)
                {
                    conn.Rollback();
                }
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
            }
            catch (Exception ex)
            {
                if (conn != null)
                {
                    conn.Rollback();
                }
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
            return success;
        }


        /// <summary>
        /// API to save the events batch
        /// </summary>
        public static bool BatchSaveEvents(IList<WELNEFEN.DB.Manager.Tables.EventQueueRecord> lstEvents)
        {
            // Same batch flow without a sync snapshot. All events are committed together or none
            // are.
            SQLiteConnection conn = null;
            bool success = false;

            // Checked before the connection is opened, so an empty batch returns false with no
            // database work.
            if (lstEvents == null || lstEvents.Count <= 0)
            {
                return success;
            }
            try
            {



                conn = ConnectionManager.GetConnection();
                using (WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord> db = new WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord>(conn))
                {
                    conn.BeginTransaction();

                    for (int idx = 0; idx < lstEvents.Count; idx++)
                    {
                        // A result below 1 from any save rolls back the entire batch.
                        if (SaveEvent(lstEvents[idx], db) < 1)
                        {
                            success = false;
                            break;
                        }
                        success = true;
                    }

                    // Commit happens only when the loop ran to the end with every save succeeding.
                    if (success)
                    {
                        conn.Commit();
                    }
                    else
                    {
                        conn.Rollback();
                    }
                }
            }
            catch (SQLiteException ex)
            {
                if (conn != null)
                {
                    conn.Rollback();
                }
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
            }
            catch (Exception ex)
            {
                if (conn != null)
                {
                    conn.Rollback();
                }
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
            return success;
        }

        /// <summary>
        /// API to set processing status to all events.
        /// </summary>        
        /// <returns>bool</returns>
        public static bool SetAllEventsProcessingStatus(bool isProcessing)
        {

            // Returns true only when the update changed at least one row. An empty queue is rolled
            // back and reported as false.
            SQLiteConnection conn = null;
            bool success = false;
            try
            {
                conn = ConnectionManager.GetConnection();
                // The value formatted into the SQL is only ever 1 or 0, taken from the bool.
                string updateEventsProcessStatus = String.Format("UPDATE EVENTQUEUE SET IsProcessing={0}", isProcessing == true ? 1 : 0);

                using (WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord> db = new WELNEFEN.DB.SQLiteWrapper.EntityManager<WELNEFEN.DB.Manager.Tables.EventQueueRecord>(WELNEFEN.DB.SQLiteWrapper.ConnectionBehavior.DEFAULT))
                {
                    conn.BeginTransaction();

                    // The row count decides between commit and rollback. A count of zero leaves
                    // success false.
                    if (db.ExecuteNonQuery(updateEventsProcessStatus, new object[] { }) > 0)
                    {
                        conn.Commit();
                        success = true;
                    }
                    else
                    {
                        conn.Rollback();
                    }
                }
            }
            catch (SQLiteException ex)
            {
                if (conn != null)
                {
                    conn.Rollback();
                }
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
            }
            catch (Exception ex)
            {
                if (conn != null)
                {
                    conn.Rollback();
                }
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
            return success;
        }





    }



}
