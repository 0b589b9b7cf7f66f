/*
 * Runs as a Windows background task: it guards against a null instance or task, refreshes toast
 * store data and starts the toast call, then asks the sync component to update records after a
 * one-day cutoff, but only when both store checks pass.
 */
using System;

using WELNEFEN.Global.Common;
using WELNEFEN.Global.Params;
using WELNEFEN.Global.Models;
using WELNEFEN.Global.Log;
using WELNEFEN.Library.Store;
using WELNEFEN.Global.BT.Common;
using WELNEFEN.DB.Manager;
using WELNEFEN.Global.Common.Notifications;
using Windows.ApplicationModel.Background;
using WELNEFEN.Library.Store.StoreOption;
using Windows.UI.Notifications;
using WELNEFEN.Ott.Client;
using WELNEFEN.Ott.ClientInterface;

namespace App.SyncBackgroundTask2
{
    public sealed class SyncBackgroundTask : IBackgroundTask
    {
        public void Run(IBackgroundTaskInstance taskInstance)
        {
            if (taskInstance == null)
                return;

            if (taskInstance.Task == null)
                return;

            new BackgroundServiceRuntimeAccessor().Set();

            IStoreOption option = new ToastStore();
            option.UpdateData();

            Task.StartAppNotifyToast();

            // The toast work above runs even when these checks fail; only the record sync below
            // depends on them.
            if (!Configuration.Current.Store.IsAuthorise())
                return;

            if (!Configuration.Current.Store.IsConfigure())
                return;

            // Uses local time, so a run at 10:00 gives a cutoff of 10:00 the day before.
            DateTime filterDate = DateTime.Now.AddDays(-1);

            FileLogger.Info(String.Format("SyncBackgroundTask : try update record after {0}", filterDate));

            // This is set before the sync call, so that call sees IsOffline as true.
            Configuration.Current.Parameters.IsOffline = true;
            Configuration.Current.Sync.RecordUpdateAfter(filterDate);
        }
    }
}
