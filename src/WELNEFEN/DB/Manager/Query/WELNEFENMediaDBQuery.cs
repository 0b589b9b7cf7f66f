/*
 * Reads WELNEFENMedia rows through WELNEFENMediaQuery and turns any exception into a logged, empty
 * result. A failed single lookup yields a blank WELNEFENMedia and a failed list lookup yields an
 * empty vector.
 */
using System;
using System.Collections.Generic;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper.Query;
using System.Linq;
using Windows.Foundation;
using Windows.Foundation.Collections;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log.LogManager;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class WELNEFENMediaDBQuery
    {
        public static WELNEFENMedia GetWELNEFENMediaById(int Id)
        {
            try
            {
                // A null result and an empty sequence both fall through to a new blank
                // WELNEFENMedia, so a missing Id looks like a row with all default values.
                return new WELNEFENMediaQuery().GetById(Id)?.FirstOrDefault() ?? new WELNEFENMedia();
            }
            catch (Exception ex)
            {
                LogWriter.Log(LogLevel.Error, "WELNEFENMediaDBQuery", "GetWELNEFENMediaById", null, ex);
                return new WELNEFENMedia();
            }
        }
        public static IVector<WELNEFENMedia> GetWELNEFENMediaByNotificationId(string notificationId, AttachmentType attachmentType)
        {
            try
            {
                return new WELNEFENMediaQuery().GetByNotificationId(notificationId,attachmentType);
            }
            catch(Exception ex)
            {
                LogWriter.Log(LogLevel.Error, "WELNEFENMediaDBQuery", "GetWELNEFENMediaByNotificationId", null, ex);
                // On failure the caller gets an empty vector to enumerate, not null.
                return new List<WELNEFENMedia>().ToWELNEFENObservableVector();
            }
        }
    }
}
