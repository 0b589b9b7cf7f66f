/*
 * Reads the [EventQueue] table through EntityManager instances, each method creating its own
 * inside a using block so it is disposed before the method returns. Batch readers cap the rows
 * with LIMIT, skip rows whose RetryCount is above 4, and sort by Priority and then Id. They split
 * the queue into OTT-channel rows, action types 3 and 4 on non-OTT rows, and a fixed list of other
 * action types. Lookup methods find one event by Id, media id, message keys or MessageId, and one
 * method joins to WELNEFENMedia to find media that has an upload or download event queued. Failure
 * handling differs: some methods log and return an empty or default value, others log and rethrow,
 * and the last two let exceptions pass straight through.
 */
namespace WELNEFEN.DB.Manager.Query
{
    using System;
    using WELNEFEN.DB.Manager.Query;
    using System.Collections.Generic;
    using System.Linq;
    using WELNEFEN.DB.Manager.Tables;
    using WELNEFEN.DB.SQLiteWrapper;
    using WELNEFEN.Global.Common.Enums;
    using WELNEFEN.Global.Log;

        /// <summary>
        /// Holds no fields, so the methods share nothing but the database and can be called in any
        /// order.
        /// </summary>
        public static class EventQueueQuery
        {

            /// <summary>
            /// Gets all events with topN specified records from the [EventQueue] table
            /// </summary>
            /// <param name="topNRecord">Top N records to fetch from the [EventQueue] table</param>
            /// <returns>IList type of EventQueue objects</returns>
            public static IList<EventQueueRecord> GetAllEvents(int topNRecord)
            {
                // Returned empty when the query throws, so callers cannot tell a failure from an
                // empty queue.
                var eventList = new List<EventQueueRecord>();

                try
                {
                    // RetryCount <= 4 keeps rows retried at most four times, and lower Priority
                    // values come first, then lower Id. Example: Ids 7, 8, 9 with priorities 2, 1,
                    // 1 come back as 8, 9, 7.
                    string selectQuery = @"SELECT * 
                                         FROM [EventQueue]
                                         WHERE [RetryCount]  <= 4
                                         ORDER BY [Priority],[Id] LIMIT ?";

                    using (var entityManager = new EntityManager<EventQueueRecord>())
                    {
                        // topNRecord binds to LIMIT ?; 0 yields no rows and, in SQLite, a negative
                        // value removes the limit.
                        eventList = entityManager.ExecuteCommand<EventQueueRecord>(selectQuery, topNRecord);
                    }


                }
                catch (Exception exception)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exception.ToString(), LoggerType.Error);
                }

                return eventList;
            }
            /// <summary>
            /// Handles errors like GetAllEvents: it logs and returns an empty list.
            /// </summary>
            public static IList<EventQueueRecord> GetOtherEvents(int topNRecord)
            {
                var eventList = new List<EventQueueRecord>();

                try
                {
                    // Takes action types 1 to 14 except 3 and 4, which
                    // GetMessageAndAttachmentFetchEvents reads. With no IsOTTChannel filter, OTT
                    // rows of these types also show up in GetAllOTTEvents. Id DESC puts the
                    // highest Id first within each priority, the reverse of the other batch
                    // queries.
                    string selectQuery = @"SELECT *
                                         FROM [EventQueue]
                                         WHERE ([ActionType] IN (1,2,5,6,7,8,9,10,11,12,13,14)) AND [RetryCount]  <= 4
                                         ORDER BY [Priority] ASC,[Id] DESC LIMIT ?";

                    using (var entityManager = new EntityManager<EventQueueRecord>())
                    {
                        eventList = entityManager.ExecuteCommand<EventQueueRecord>(selectQuery, topNRecord);
                    }


                }
                catch (Exception exception)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exception.ToString(), LoggerType.Error);
                }

                return eventList;
            }

            public static IList<EventQueueRecord> GetMessageAndAttachmentFetchEvents(int topNRecord)
            {
                var eventList = new List<EventQueueRecord>();

                try
                {
                    // Limited to action types 3 and 4 on non-OTT rows (IsOTTChannel = 0), leaving
                    // OTT rows to GetAllOTTEvents.
                    string selectQuery = @"SELECT *
                                        FROM [EventQueue] 
                                        WHERE ([ActionType]=3 OR [ActionType]=4) AND [IsOTTChannel] = 0 AND [RetryCount]  <= 4
                                        ORDER BY [Priority],[Id] LIMIT ?";

                    using (var entityManager = new EntityManager<EventQueueRecord>())
                    {
                        eventList = entityManager.ExecuteCommand<EventQueueRecord>(selectQuery, topNRecord);
                    }

                }
                catch (Exception exception)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exception.ToString(), LoggerType.Error);
                    // Unlike GetAllEvents and GetOtherEvents, the exception is rethrown after
                    // logging, so callers must handle database failures.
                    throw;
                }
                return eventList;
            }

            public static IList<EventQueueRecord> GetAllOTTEvents(int topNRecord)
            {
                var eventList = new List<EventQueueRecord>();

                try
                {
                    // Selects every action type for OTT-channel rows, with the same retry cap and
                    // ordering as GetAllEvents.
                    string selectQuery = @"SELECT *   
                                        FROM [EventQueue] 
                                        WHERE [IsOTTChannel] = 1 AND [RetryCount]  <= 4
                                        ORDER BY [Priority],[Id] LIMIT ?";

                    using (var entityManager = new EntityManager<EventQueueRecord>())
                    {
                        eventList = entityManager.ExecuteCommand<EventQueueRecord>(selectQuery, topNRecord);
                    }

                }
                catch (Exception exception)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exception.ToString(), LoggerType.Error);
                    throw;
                }
                return eventList;
            }

            public static EventQueueRecord GetEventByWELNEFENMediaId(int welnefenMediaId, EventActionType actionType)
            {
                var eventList = new List<EventQueueRecord>();
                EventQueueRecord eventQueueData = null;
                try
                {
                    // Only AttachmentFileDownload and AttachmentUpload are looked up; any other
                    // action type returns null without touching the database.
                    var isUploadingOrsending = actionType == EventActionType.AttachmentFileDownload || actionType == EventActionType.AttachmentUpload ? true : false;
                    if (!isUploadingOrsending)
                    {
                        return eventQueueData;
                    }
                    // Matches the media id and action type exactly with no RetryCount filter, so
                    // rows past the retry cap are still found.
                    string selectQuery = @"SELECT *
                                    FROM [EventQueue] 
                                    WHERE [WELNEFENMediaId] = ? AND [ActionType] = ?";
                    using (var entityManager = new EntityManager<EventQueueRecord>())
                    {
                        eventList = entityManager.ExecuteCommand<EventQueueRecord>(selectQuery, welnefenMediaId, actionType);
                        if (eventList != null && eventList.Count > 0)
                        {
                            // Duplicates are only logged and the first row is returned; with no
                            // ORDER BY, which row comes first is left to SQLite.
                            if (eventList.Count > 1)
                            {
                                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: IsWelnefenMediaPresentInEventQueue() - found duplicate items" + LoggerType.Error, LoggerType.Log, false);
                            }
                            return eventList[0];
                        }
                        else
                        {
                            return null;
                        }
                    }

                }
                catch (Exception exception)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exception.ToString(), LoggerType.Error);
                    throw;
                }
            }

            /// <summary>
            /// Picks one key by precedence: uid when positive, else messageId when positive, else a
            /// non-empty localMessageId, and queries only that key with the action type. Example:
            /// uid = 0 and messageId = 12 searches MessageId 12 even if localMessageId is set. With
            /// no usable key the result stays -1.
            /// </summary>
            public static int GetExistingEventId(string localMessageId, int messageId, int uid, EventActionType eventActionType)
            {
                int eventId = -1;
                string selectQuery = null;
                // The lookup runs inside RetryMethodOperation.RetryMethod with the argument 50.
                // The catch below rethrows, so exceptions reach that wrapper instead of being
                // swallowed.
                eventId = WELNEFEN.DB.SQLiteWrapper.RetryMethodOperation.RetryMethod<int>(() =>
                {
                    try
                    {
                        using (var entityManager = new EntityManager<EventQueueRecord>())
                        {
                            if (uid > 0)
                            {
                                selectQuery = @"SELECT Id 
                                               FROM [EventQueue]
                                               WHERE [UID] = ? AND  [ActionType] =?";
                                eventId = entityManager.ExecuteScalar<int>(selectQuery, uid, eventActionType);
                            }
                            else if (messageId > 0)
                            {
                                selectQuery = @"SELECT Id 
                                               FROM [EventQueue]
                                               WHERE [MessageId] = ? AND  [ActionType] =?";
                                eventId = entityManager.ExecuteScalar<int>(selectQuery, messageId, eventActionType);
                            }
                            else if (!(string.IsNullOrEmpty(localMessageId)))
                            {
                                selectQuery = @"SELECT Id 
                                               FROM [EventQueue]
                                               WHERE [LocalMessageId] = ? AND  [ActionType] =?";
                                eventId = entityManager.ExecuteScalar<int>(selectQuery, localMessageId, eventActionType);
                            }
                        }


                    }
                    catch (Exception exception)
                    {
                        DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exception.ToString(), LoggerType.Error);
                        throw;
                    }

                    // Returned from the lambda; RetryMethod hands this value back, and it is
                    // stored in eventId again.
                    return eventId;
                }, 50);
                return eventId;
            }

            /// <summary>
            /// Gets the number of events in the [EventQueue] table
            /// </summary>
            /// <returns>event count</returns>
            public static int GetEventsCount()
            {
                string selectQuery;
                var eventsCount = 0;

                try
                {
                    // Counts every row regardless of RetryCount, so the total includes events the
                    // batch queries skip.
                    selectQuery = "SELECT count([EventQueue].[Id]) as EventCount  FROM [EventQueue] ";

                    using (var entityManager = new EntityManager<EventQueueRecord>())
                    {
                        eventsCount = entityManager.ExecuteScalar<int>(selectQuery);
                    }
                }
                catch (Exception exception)
                {
                    // On failure the count stays 0, the same as an empty table.
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + exception.ToString(), LoggerType.Error);
                }

                return eventsCount;
            }
            public static WelnefenMediaRecord GetActiveUploadDownloadEventsByNotificationId(int attachmentId, bool isDownload)
            {
                WelnefenMediaRecord result = null;
                // Joins each event to its media row and filters on the media's NotificationId,
                // which is compared with the attachmentId argument. The two action-type slots take
                // the attachment and OTT variants for the chosen direction.
                string selectQuery = "SELECT WELNEFENMedia.* FROM EventQueue INNER JOIN WELNEFENMedia on WELNEFENMedia.Id = EventQueue.WELNEFENMediaId WHERE (WELNEFENMedia.NotificationId = ? and EventQueue.ActionType IN (?,?))";
                object[] parameters;
                if (isDownload)
                {
                    // Enum values are converted to int so they bind as integers against
                    // ActionType. Example: isDownload = true looks for AttachmentFileDownload or
                    // OTTContentDownload events.
                    parameters = new object[] { attachmentId, Convert.ToInt32(EventActionType.AttachmentFileDownload), Convert.ToInt32(EventActionType.OTTContentDownload) };
                }
                else
                {
                    parameters = new object[] { attachmentId, Convert.ToInt32(EventActionType.AttachmentUpload), Convert.ToInt32(EventActionType.OTTContentUpload) };
                }
                try
                {
                    using (var em = new EntityManager<WelnefenMediaRecord>())
                    {
                        // FirstOrDefault gives null when no event joins to the notification, so a
                        // null result means either no match or, through the catch, a failure.
                        result = em.ExecuteCommand<WelnefenMediaRecord>(selectQuery, parameters).FirstOrDefault();
                    }

                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage(ex);
                    result = null;
                }

                return result;


            }
        

            /// <summary>
            /// There is no try block here, so exceptions from the query reach the caller.
            /// </summary>
            public static EventQueueRecord GetEventById(int eventId)
            {
                using (var entityManager = new EntityManager<EventQueueRecord>())
                {
                    return entityManager.FirstOrDefault("SELECT * FROM [EventQueue] WHERE [Id] = ?", eventId);
                }
            }

            /// <summary>
            /// The stored event that an update of messageEvent reached: by its Id, else by its MessageId
            /// </summary>
            public static EventQueueRecord GetEventId(EventQueueRecord messageEvent)
            {
                // A null messageEvent throws here, before any query runs.
                if (messageEvent.Id > 0)
                {
                    return GetEventById(messageEvent.Id);
                }
                using (var entityManager = new EntityManager<EventQueueRecord>())
                {
                    // Reached only when Id is 0 or negative; Id DESC makes the row with the
                    // highest Id win when several share the MessageId.
                    return entityManager.FirstOrDefault("SELECT * FROM [EventQueue] WHERE [MessageId] = ? ORDER BY [Id] DESC", messageEvent.MessageId);
                }
            }
        }
}
