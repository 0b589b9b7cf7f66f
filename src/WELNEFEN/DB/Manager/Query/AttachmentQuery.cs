/*
 * Reads attachment data from the SQLite-backed Attachment table, often joined to Message,
 * Conversation or LinkPreview, through static methods that each run one parameterised query. Every
 * method opens its own EntityManager in a using block, so no connection or state is shared between
 * calls and no call order is needed. Each method catches any exception from its query, logs the
 * full text through DBLogger and returns the value its result variable started with. That value is
 * 0 for sizes and counts, an empty list for the message lookups, and null for the single-record
 * lookup and the conversation and gallery queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Utility;
using WELNEFEN.DB.Manager.CompositeTables;
using WELNEFEN.Global.Common.Enums;
namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// Holds only static read methods, so an instance carries no data and every caller goes through
    /// the type name.
    /// </summary>
    public sealed class AttachmentQuery
    {
        /// <summary>
        /// Totals the Size column over all attachments of one message and returns it as a float, or
        /// 0 when the id is 0 or negative, in which case the database is never opened.
        /// </summary>
        public static float GetAttachmentSizeByMessageId(int messageId)
        {
            // This 0 is what the caller gets both for a rejected id and for a failed query, so the
            // two cases can't be told apart from the result.
            float attachmentSize = 0;
            if (messageId > 0)
            {
                // The equality filter leaves a single MessageId, so GROUP BY forms at most one
                // group and the scalar is that group's sum. For example, attachments of sizes 100
                // and 250 on message 5 give 350.
                string query = "  SELECT SUM(Size) FROM Attachment WHERE MessageId=? GROUP BY MessageId";
                try
                {
                    using (EntityManager<AttachmentRecord> entitymanager = new EntityManager<AttachmentRecord>())
                    {
                        // The messageId binds to the only ? placeholder, and ExecuteScalar<float>
                        // converts the SUM result to the return type.
                        attachmentSize = entitymanager.ExecuteScalar<float>(query, messageId);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed here, so the method falls through and
                    // returns 0.
                    WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
                }
            }
            return attachmentSize;
        }

        /// <summary>
        /// Returns full attachment records for one message, matched by Message.Id. A non-positive
        /// id skips the query and returns the empty list created below.
        /// </summary>
        public static IList<AttachmentRecord> GetAttachmentByMessageId(int messageId)
        {
            // Starting with an empty list means callers get a non-null result for bad ids and for
            // failures alike.
            List<AttachmentRecord> AttachmentList = new List<AttachmentRecord>();
            if (messageId > 0)
            {
                // The inner join keeps only attachments whose Message row exists, and the WHERE on
                // Message.Id then selects that one message. The column list is explicit and
                // includes GroupId, so those are the columns read from each row.
                string query = @"SELECT [Attachment].[Id],
                                                 [Attachment].[MessageId],
                                                 [Attachment].[GroupId],
                                                 [Attachment].[MIMEHeader],
                                                 [Attachment].[AttachmentType],
                                                 [Attachment].[FileName],
                                                 [Attachment].[FilePath],
                                                 [Attachment].[ThumbnailFileName],
                                                 [Attachment].[ThumbnailPath],
                                                 [Attachment].[MediaUrl],
                                                 [Attachment].[IsSaved],
                                                 [Attachment].[IsUploaded],
                                                 [Attachment].[Width],
                                                 [Attachment].[Height],
                                                 [Attachment].[Duration],
                                                 [Attachment].[IsDownloaded],
                                                 [Attachment].[Size],
                                                 [Attachment].[ServerAttachmentId],
                                                 [Attachment].[RemoteId],
                                                 [Attachment].[IsLocation]
                                             FROM [Attachment] INNER JOIN [Message]
                                                 ON [Message].Id = [Attachment].MessageId 
                                             WHERE[Message].[Id]=?";
                try
                {

                    using (EntityManager<AttachmentRecord> entitymanager = new EntityManager<AttachmentRecord>())
                    {
                        // On success, the list the wrapper builds replaces the empty starting
                        // list.
                        AttachmentList = entitymanager.ExecuteCommand(query, messageId);
                    }
                }
                catch (Exception ex)
                {
                    WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
                }
            }
            return AttachmentList;
        }

        /// <summary>
        /// Looks attachments up through the message's OTTMessageId string instead of its numeric
        /// key. A null or empty string skips the database and returns an empty list.
        /// </summary>
        public static IList<AttachmentRecord> GetAttachmentByOTTMessageId(string OTTMessageId)
        {
            List<AttachmentRecord> AttachmentList = new List<AttachmentRecord>();
            if (!string.IsNullOrEmpty(OTTMessageId))
            {
                // This column list leaves out GroupId, so records from this method don't get that
                // column from the row, unlike GetAttachmentByMessageId. If several Message rows
                // share the same OTTMessageId, the attachments of all of them are returned
                // together.
                const string query = @"SELECT  A.Id, A.MessageId, A.MIMEHeader, A.AttachmentType, A.IsSaved, A.IsLocation, A.FileName, A.FilePath,
                                      A.ThumbnailFileName, A.ThumbnailPath, A.Size, A.ServerAttachmentId, A.RemoteId, A.MediaUrl, A.IsUploaded,
                                      A.Width,A.Height,A.Duration, A.IsDownloaded
                                      FROM [Attachment] AS A INNER JOIN [Message] AS M
                                      ON M.Id = A.MessageId
                                      WHERE M.OTTMessageId=?";
                try
                {
                    using (EntityManager<AttachmentRecord> entitymanager = new EntityManager<AttachmentRecord>())
                    {
                        // The string id binds to M.OTTMessageId=?.
                        AttachmentList = entitymanager.ExecuteCommand(query, OTTMessageId);
                    }
                }
                catch (Exception ex)
                {
                    WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
                }
            }
            return AttachmentList;
        }

        /// <summary>
        /// Fetches one attachment by its primary key, or returns null when no row matches or the
        /// query fails.
        /// </summary>
        public static AttachmentRecord GetAttachmentByAttachmentId(int attachmentId)
        {
            AttachmentRecord attachment = null;
            // This check sits outside the try, so ids of 0 or below throw
            // ArgumentOutOfRangeException straight to the caller instead of being logged. That
            // makes this the only method here that signals bad input by throwing.
            if (attachmentId < 1)
            {
                throw new ArgumentOutOfRangeException("Attachment", "Attachment Id should be greater than zero");
            }
            // SELECT * leaves the column-to-field mapping to the wrapper, so every column the
            // table currently has is returned.
            string query = @"SELECT *
                                FROM [Attachment]
                                WHERE Id=?";
            try
            {
                using (EntityManager<AttachmentRecord> entitymanager = new EntityManager<AttachmentRecord>())
                {
                    List<AttachmentRecord> attachmentList = entitymanager.ExecuteCommand(query, attachmentId);
                    // A null or empty result leaves attachment at null. FirstOrDefault takes the
                    // first row, and the Id filter means there is at most one row in a keyed
                    // table.
                    if (attachmentList != null && attachmentList.Count > 0)
                    {
                        attachment = attachmentList.FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }
            return attachment;
        }

        /// <summary>
        /// Counts a message's attachments that have a stored file or thumbnail path, matching the
        /// message by its UID column rather than by its Id. Unlike the other message lookups, there
        /// is no guard on the value passed in.
        /// </summary>
        public static int GetMessageAttachmentsCount(int messageUID, bool forThumbnail)
        {
            string query;
            // forThumbnail decides which path column must be filled: ThumbnailPath when true,
            // FilePath when false.
            if (forThumbnail)
            {
                // length(...)>1 counts only paths of two or more characters. A NULL path gives a
                // NULL length, which fails the test. For example, a message with three attachments
                // of which two have thumbnails returns 2.
                query = @"SELECT count([Attachment].[Id]) as AttachmentCount 
                          FROM [Attachment] INNER JOIN [Message] 
                                ON [Message].Id = [Attachment].MessageId 
                          WHERE length([Attachment].[ThumbnailPath])>1 and [Message].[UID]=?";
            }
            else
            {
                // Same count as above but tested against FilePath, so it counts attachments with a
                // local file rather than a thumbnail.
                query = @"SELECT count([Attachment].[Id]) as AttachmentCount 
                          FROM [Attachment] INNER JOIN [Message]
                                ON [Message].Id = [Attachment].MessageId
                          WHERE length([Attachment].[FilePath])>1 and [Message].[UID]=?";
            }
            int attachmentCount = 0;
            try
            {
                using (EntityManager<AttachmentRecord> entitymanager = new EntityManager<AttachmentRecord>())
                {
                    // messageUID binds to [Message].[UID]=?, and the COUNT scalar is converted to
                    // int. The result stays 0 if the query throws.
                    attachmentCount = entitymanager.ExecuteScalar<int>(query, messageUID);
                }
            }
            catch (Exception ex)
            {
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }
            return attachmentCount;
        }

        /// <summary>
        /// Counts every row in the Attachment table across all messages and conversations, with no
        /// filter, and returns 0 if the query fails.
        /// </summary>
        public static int GetMessageAttachmentsCount()
        {
            int attachmentCount = 0;
            try
            {
                string query = "SELECT count([Attachment].[Id]) as AttachmentCount  FROM [Attachment] ";
                using (EntityManager<AttachmentRecord> entitymanager = new EntityManager<AttachmentRecord>())
                {
                    attachmentCount = entitymanager.ExecuteScalar<int>(query);
                }
            }
            catch (Exception ex)
            {
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }
            return attachmentCount;
        }

        /// <summary>
        /// Lists every attachment of one conversation whatever its type, deletion flag or status.
        /// With no ORDER BY, row order is whatever SQLite produces. A non-positive id returns null,
        /// not an empty list, so callers must check for null.
        /// </summary>
        public static IList<CompositeTables.AttachmentThumbnail> GetAllAttachments(int ConversationId)
        {
            IList<CompositeTables.AttachmentThumbnail> attachments = null;
            if (ConversationId <= 0)
            {
                return attachments;
            }
            try
            {
                // The aliases rename the joined columns to AttachmentId, Sender, Date and
                // ConversationId in the result set. The join to Conversation also drops
                // attachments whose message points at a missing conversation.
                string query = "Select Attachment.Id as AttachmentId,Attachment.AttachmentType, Attachment.ThumbnailPath, Attachment.FileName, Attachment.FilePath,Attachment.MIMEHeader,Message.Sender as Sender,Message.CreatedOn as Date,Conversation.Id as ConversationId From Attachment inner join Message on Attachment.MessageId = Message.Id inner join Conversation on Message.ConversationId = Conversation.Id where (Message.ConversationId = ?)";
                using (EntityManager<CompositeTables.AttachmentThumbnail> entitymanager = new EntityManager<CompositeTables.AttachmentThumbnail>())
                {
                    attachments = entitymanager.ExecuteCommand(query, ConversationId);
                }
            }
            catch (Exception ex)
            {
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }
            return attachments;
        }

        /// <summary>
        /// Builds the photo and video gallery for one conversation, newest message first, returning
        /// null for a non-positive id or a failed query.
        /// </summary>
        public static IList<CompositeTables.AttachmentThumbnail> GetAttachmentsForPhotosAndVideos(int ConversationId)
        {
            IList<CompositeTables.AttachmentThumbnail> attachments = null;
            if (ConversationId <= 0)
            {
                return attachments;
            }
            try
            {
                // Compared with GetAllAttachments, this adds MessageId and StatusType to the
                // output. It skips deleted messages and keeps only types 1, 3 and 7 and the listed
                // status values. It also requires a FilePath that is neither NULL nor empty,
                // which, unlike the length>1 test in the count method, admits a one-character
                // path.
                string query = @"SELECT 
		                                Attachment.Id AS AttachmentId, 
		                                Attachment.AttachmentType,

		                                Attachment.MessageId, 
		                                Attachment.ThumbnailPath, 
		                                Attachment.FileName, 
		                                Attachment.FilePath,
		                                Attachment.MIMEHeader,
		                                Message.Sender AS Sender,
		                                Message.CreatedOn AS Date,
		                                Message.StatusType, 
		                                Conversation.Id AS ConversationId
                                FROM 
		                                Attachment 
		                                INNER JOIN Message 
			                                ON  Attachment.MessageId = Message.Id 
		                                INNER JOIN Conversation 
			                                ON Message.ConversationId = Conversation.Id 
                                WHERE
                                        Message.ConversationId = ?
                                        AND Message.IsDeleted = 0 --False
                                        AND Attachment.AttachmentType IN(1, 3, 7) --Image - 1; Video - 3
                                        AND Message.StatusType IN (0, 2, 4, 5, 7, 13, 10, 16, 20) --Delivered = 2, Sent = 7
                                        AND(Attachment.FilePath IS NOT NULL AND Attachment.FilePath != '') ORDER BY Message.CreatedOn DESC";
                using (EntityManager<CompositeTables.AttachmentThumbnail> entitymanager = new EntityManager<CompositeTables.AttachmentThumbnail>())
                {
                    // The conversation id is the only bound parameter.
                    attachments = entitymanager.ExecuteCommand(query, ConversationId);
                }
            }
            catch (Exception ex)
            {
                // The result is reset to null here, so a failure always yields null even if a
                // value was assigned before the exception.
                attachments = null;
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }
            return attachments;
        }

        /// <summary>
        /// Chooses one of three queries by attachment type for one conversation: a fixed document
        /// type set, link previews, or an exact type match. All three return newest first.
        /// </summary>
        public static IList<CompositeTables.AttachmentThumbnail> GetAttachmentsForOthers(int ConversationId, AttachmentType attachementType)
        {
            IList<CompositeTables.AttachmentThumbnail> attachments = null;
            if (ConversationId <= 0)
            {
                return attachments;
            }
            try
            {
                string query;
                // For Document, the type numbers 2 and 8 are written into the SQL and the enum
                // value itself is never bound, so this branch needs only the conversation id.
                if (attachementType == AttachmentType.Document)
                {
                    // Same shape and filters as the photo and video query, except for the type
                    // set, so each row carries the same columns.
                    query = @"SELECT 
		                                Attachment.Id AS AttachmentId, 
		                                Attachment.AttachmentType,

		                                Attachment.MessageId, 
		                                Attachment.ThumbnailPath, 
		                                Attachment.FileName, 
		                                Attachment.FilePath,
		                                Attachment.MIMEHeader,
		                                Message.Sender AS Sender,
		                                Message.CreatedOn AS Date,
		                                Message.StatusType, 
		                                Conversation.Id AS ConversationId
                                FROM 
		                                Attachment 
		                                INNER JOIN Message 
			                                ON  Attachment.MessageId = Message.Id 
		                                INNER JOIN Conversation 
			                                ON Message.ConversationId = Conversation.Id 
                                WHERE 
		                                Message.ConversationId = ?
                                        AND Message.IsDeleted = 0
                                        AND Attachment.AttachmentType in (2,8)      
                                        AND Message.StatusType IN (0,2,4,5,7,13,10,16,20) -- Delivered = 2, Sent = 7
		                                AND (Attachment.FilePath IS NOT NULL AND Attachment.FilePath != '') ORDER BY Message.CreatedOn DESC";
                    // Only ConversationId is passed, matching the single ? in this query.
                    using (EntityManager<CompositeTables.AttachmentThumbnail> entitymanager = new EntityManager<CompositeTables.AttachmentThumbnail>())
                    {
                        attachments = entitymanager.ExecuteCommand(query, ConversationId);
                    }
                }
                else if (attachementType == AttachmentType.URL)
                {
                    // For URL, rows come from LinkPreview instead of Attachment. Constant 0 and 4
                    // fill AttachmentId and AttachmentType, and FileName, FilePath and MIMEHeader
                    // come back as 0. The link's icon path, title, text and description are added
                    // as extra columns. There is no FilePath filter, so every link preview of a
                    // non-deleted message with a listed status is returned.
                    query = @"SELECT 
		                                0 AS AttachmentId, 
		                                4 AS AttachmentType,
		                                LinkPreview.MessageId, 
		                                LinkPreview.FavouriteIconPath, 
                                        LinkPreview.Title,  
                                        LinkPreview.LinkText,  
                                        LinkPreview.Description,
		                                0 as FileName, 
                                        0 as FilePath,
		                                0 MIMEHeader,
		                                Message.Sender AS Sender,
		                                Message.CreatedOn AS Date,
		                                Message.StatusType, 
		                                Conversation.Id AS ConversationId
                                FROM 
		                                LinkPreview 
		                                INNER JOIN Message 
			                                ON  LinkPreview.MessageId = Message.Id 
		                                INNER JOIN Conversation 
			                                ON Message.ConversationId = Conversation.Id 
                              
                                WHERE 
		                                Message.ConversationId = ?
                                        AND Message.IsDeleted = 0      
                                        AND Message.StatusType IN (0,2,4,5,7,13,10,16,20) ORDER BY Message.CreatedOn DESC -- Delivered = 2, Sent = 7";
                    using (EntityManager<CompositeTables.AttachmentThumbnail> entitymanager = new EntityManager<CompositeTables.AttachmentThumbnail>())
                    {
                        // The conversation id again fills the single placeholder in the link
                        // preview query.
                        attachments = entitymanager.ExecuteCommand(query, ConversationId);
                    }
                }
                else
                {
                    // Any other type is matched exactly through a second ? placeholder, keeping
                    // the deletion, status and non-empty FilePath filters.
                    query = @"SELECT 
		                                Attachment.Id AS AttachmentId, 
		                                Attachment.AttachmentType,

		                                Attachment.MessageId, 
		                                Attachment.ThumbnailPath, 
		                                Attachment.FileName, 
		                                Attachment.FilePath,
		                                Attachment.MIMEHeader,
		                                Message.Sender AS Sender,
		                                Message.CreatedOn AS Date,
		                                Message.StatusType, 
		                                Conversation.Id AS ConversationId
                                FROM 
		                                Attachment 
		                                INNER JOIN Message 
			                                ON  Attachment.MessageId = Message.Id 
		                                INNER JOIN Conversation 
			                                ON Message.ConversationId = Conversation.Id 
                                WHERE 
		                                Message.ConversationId = ?
                                        AND Message.IsDeleted = 0
                                        AND Attachment.AttachmentType = ?      
                                        AND Message.StatusType IN (0,2,4,5,7,13,10,16,20) -- Delivered = 2, Sent = 7
		                                AND (Attachment.FilePath IS NOT NULL AND Attachment.FilePath != '') ORDER BY Message.CreatedOn DESC";
                    using (EntityManager<CompositeTables.AttachmentThumbnail> entitymanager = new EntityManager<CompositeTables.AttachmentThumbnail>())
                    {
                        // The arguments must follow the placeholder order: the conversation id
                        // first, then the type bound to AttachmentType = ?.
                        attachments = entitymanager.ExecuteCommand(query, ConversationId, attachementType);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reset so every failure path returns null, matching the photo and video query.
                attachments = null;
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }
            return attachments;
        }

        /// <summary>
        /// Returns one conversation's attachments of a single type with none of the deletion,
        /// status or path filters and no ordering. It gives null for a non-positive id and, since
        /// the assignment never runs, also when the query throws.
        /// </summary>
        public static IList<CompositeTables.AttachmentThumbnail> GetAttachments(int ConversationId, AttachmentType AttachmentType)
        {
            IList<CompositeTables.AttachmentThumbnail> attachments = null;
            if (ConversationId <= 0)
            {
                return attachments;
            }
            try
            {
                // Same column set as GetAllAttachments plus MessageId, with an extra equality test
                // on AttachmentType.
                string query = "Select Attachment.Id as AttachmentId,Attachment.AttachmentType,Attachment.MessageId,Attachment.ThumbnailPath, Attachment.FileName, Attachment.FilePath,Attachment.MIMEHeader,Message.Sender as Sender,Message.CreatedOn as Date,Conversation.Id as ConversationId From Attachment inner join Message on Attachment.MessageId = Message.Id inner join Conversation on Message.ConversationId = Conversation.Id where (Message.ConversationId = ? ) and (Attachment.AttachmentType = ?)";
                using (EntityManager<CompositeTables.AttachmentThumbnail> entitymanager = new EntityManager<CompositeTables.AttachmentThumbnail>())
                {
                    // The argument order matters: ConversationId fills the first ? and
                    // AttachmentType the second.
                    attachments = entitymanager.ExecuteCommand(query, ConversationId, AttachmentType);
                }
            }
            catch (Exception ex)
            {
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }
            return attachments;
        }

        /// <summary>
        /// Runs the same photo and video filters as GetAttachmentsForPhotosAndVideos but with no
        /// conversation filter, so it gathers matching media from all conversations, newest first.
        /// </summary>
        public static IList<CompositeTables.AttachmentThumbnail> GetAttachmentsForPhotosAndVideosForFullMSB()
        {
            IList<CompositeTables.AttachmentThumbnail> attachments = null;
            try
            {
                // Without a conversation placeholder this query has no parameters. The join to
                // Conversation still drops messages whose conversation row is missing.
                string query = @"SELECT 
		                                Attachment.Id AS AttachmentId, 
		                                Attachment.AttachmentType,

		                                Attachment.MessageId, 
		                                Attachment.ThumbnailPath, 
		                                Attachment.FileName, 
		                                Attachment.FilePath,
		                                Attachment.MIMEHeader,
		                                Message.Sender AS Sender,
		                                Message.CreatedOn AS Date,
		                                Message.StatusType, 
		                                Conversation.Id AS ConversationId
                                FROM 
		                                Attachment 
		                                INNER JOIN Message 
			                                ON  Attachment.MessageId = Message.Id 
		                                INNER JOIN Conversation 
			                                ON Message.ConversationId = Conversation.Id 
                                WHERE
                                        Attachment.AttachmentType IN(1, 3, 7) --Image - 1; Video - 3
                                        AND Message.IsDeleted = 0
                                        AND Message.StatusType IN (0, 2, 4, 5, 7, 13,10,16,20) --Delivered = 2, Sent = 7
                                        AND(Attachment.FilePath IS NOT NULL AND Attachment.FilePath != '') ORDER BY Message.CreatedOn DESC";
                using (EntityManager<CompositeTables.AttachmentThumbnail> entitymanager = new EntityManager<CompositeTables.AttachmentThumbnail>())
                {
                    // Called without arguments because the SQL contains no placeholders.
                    attachments = entitymanager.ExecuteCommand(query);
                }
            }
            catch (Exception ex)
            {
                // Any failure yields null.
                attachments = null;
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }
            return attachments;
        }

        /// <summary>
        /// Works like GetAttachmentsForOthers across all conversations. Every non-URL type shares
        /// one query that uses a boolean switch, while URL reads LinkPreview.
        /// </summary>
        public static IList<CompositeTables.AttachmentThumbnail> GetAttachmentsForOthersFullMSB(AttachmentType attachementType)
        {
            IList<CompositeTables.AttachmentThumbnail> attachments = null;
            try
            {
                string query;
                // Every type except URL, Document included, takes this single query.
                if (attachementType != AttachmentType.URL)
                {
                    // The first ? takes the type for an exact match. The second ? takes a flag
                    // that, when true, also admits types 2 and 8. For Document this returns the
                    // enum's own value plus 2 and 8. For any other type the flag is false and only
                    // the exact match applies.
                    query = @"SELECT 
		                                Attachment.Id AS AttachmentId, 
		                                Attachment.AttachmentType,

		                                Attachment.MessageId, 
		                                Attachment.ThumbnailPath, 
		                                Attachment.FileName, 
		                                Attachment.FilePath,
		                                Attachment.MIMEHeader,
		                                Message.Sender AS Sender,
		                                Message.CreatedOn AS Date,
		                                Message.StatusType, 
		                                Conversation.Id AS ConversationId
                                FROM 
		                                Attachment 
		                                INNER JOIN Message 
			                                ON  Attachment.MessageId = Message.Id 
		                                INNER JOIN Conversation 
			                                ON Message.ConversationId = Conversation.Id 
                                WHERE 
                                         (Attachment.AttachmentType = ? OR (? AND Attachment.AttachmentType IN (2,8)))
                                         AND Message.IsDeleted = 0
                                         AND Message.StatusType IN (0, 2, 4, 5, 7, 13,10,16,20) --Delivered = 2, Sent = 7
                                         AND(Attachment.FilePath IS NOT NULL AND Attachment.FilePath != '') ORDER BY Message.CreatedOn DESC";
                    using (EntityManager<CompositeTables.AttachmentThumbnail> entitymanager = new EntityManager<CompositeTables.AttachmentThumbnail>())
                    {
                        // The flag is computed here as attachementType == AttachmentType.Document,
                        // so it is true for Document only. Its position must stay second to line
                        // up with the (? AND ...) placeholder.
                        attachments = entitymanager.ExecuteCommand(query, attachementType, attachementType == AttachmentType.Document);
                    }
                }
                else
                {
                    // URL across all conversations: the same constant-filled LinkPreview
                    // projection as the per-conversation version, filtered only by deletion and
                    // status.
                    query = @"SELECT 
		                                0 AS AttachmentId, 
		                                4 AS AttachmentType,
		                                LinkPreview.MessageId, 
		                                LinkPreview.FavouriteIconPath, 
                                        LinkPreview.Title, 
                                        LinkPreview.LinkText, 
                                        LinkPreview.Description,
		                                0 as FileName, 
                                        0 as FilePath,
		                                0 MIMEHeader,
		                                Message.Sender AS Sender,
		                                Message.CreatedOn AS Date,
		                                Message.StatusType, 
		                                Conversation.Id AS ConversationId
                                FROM 
		                                LinkPreview 
		                                INNER JOIN Message 
			                                ON  LinkPreview.MessageId = Message.Id 
		                                INNER JOIN Conversation 
			                                ON Message.ConversationId = Conversation.Id  
                                WHERE 
                                         Message.IsDeleted = 0
                                         AND Message.StatusType IN (0, 2, 4, 5, 7, 13,10,16,20) ORDER BY Message.CreatedOn DESC --Delivered = 2, Sent = 7";
                    using (EntityManager<CompositeTables.AttachmentThumbnail> entitymanager = new EntityManager<CompositeTables.AttachmentThumbnail>())
                    {
                        // No parameters are passed because this query has no placeholders.
                        attachments = entitymanager.ExecuteCommand(query);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failure is reported to the caller only as a null result, with the details in the
                // log.
                attachments = null;
                WELNEFEN.DB.SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }
            return attachments;
        }
    }
}
