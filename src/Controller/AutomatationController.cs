/*
 * Runs the unattended workflow on a one-shot timer. Each tick, under a lock and only while
 * started, imports input files, polls job states, polls label URLs, downloads and optionally
 * prints labels, and stores shipment data, then rearms the timer. The stages pass work on through
 * the persisted lists that DataController keeps in the settings, and they run in that order, so a
 * job that finishes in PollJobs has its labels polled in the same tick. Each message goes through
 * Post, which logs it and pushes it, colored by its type, to the subscribed observers.
 * MiddlewareColors has to be called first, or every color stays default(Color).
 */
using calsaRa.Model.alneTro.Api.Fileimport;
using calsaRa.Properties;
using calsaRa.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows.Media;

namespace calsaRa.Controller
{
    public class AutomatationController : IObservable<ObserverableData>
    {
        /// <summary>
        /// What StartStop returns to tell the caller which way it switched; separate from the
        /// AutomatationState property, which also has PERFORMING_TICK.
        /// </summary>
        public enum state
        {
            AUTOMATATION_START,
            AUTOMATATION_STOP
        }

        public static readonly AutomatationController instance = new AutomatationController();

        /// <summary>
        /// Raised after every timer tick, whether the tick did its work, found the automation
        /// stopped, or failed.
        /// </summary>
        public event ElapsedEventHandler AutomatationTickElapsed;

        public AutomatationState AutomatationState { get; private set; } = AutomatationState.STOP;

        /// <summary>
        /// Read at each start, so a change of the debug flag only takes effect at the next start;
        /// the resource text must parse as an integer number of milliseconds, or int.Parse throws.
        /// </summary>
        public int AutomatationDuration => int.Parse(MainWindowController.instance.IsDebugEnabled
            ? Resources.Automatation_Timer_Elapsed_Debug
            : Resources.Automatation_Timer_Elapsed_Release);

        private readonly Timer _Timer;
        private readonly object _TickLock = new object();
        private readonly List<IObserver<ObserverableData>> _Observers = new List<IObserver<ObserverableData>>();

        private Color _Color_Blue;
        private Color _Color_Grey;
        private Color _Color_Green;
        private Color _Color_Orange;
        private Color _Color_Red;

        private AutomatationController()
        {
            // With AutoReset off the timer fires once, and Tick restarts it only after all stages
            // are done, so ticks don't pile up when one runs longer than the interval.
            _Timer = new Timer { AutoReset = false };
            _Timer.Elapsed += Tick;
        }

        public state StartStop()
        {
            // Any other state, PERFORMING_TICK included, leads to stopping; the running tick then
            // finds the state changed in its finally block and leaves the timer off.
            if (AutomatationState == AutomatationState.STOP)
            {
                AutomatationState = AutomatationState.START;
                _Timer.Interval = AutomatationDuration;
                _Timer.Start();
                Post(Resources.UserMessage_LogText_AutomatationStart_Title,
                    Resources.UserMessage_LogText_AutomatationStart_Message, DefaultResponseResultMessageType.NOTICE);
                return state.AUTOMATATION_START;
            }

            AutomatationState = AutomatationState.STOP;
            _Timer.Stop();
            Post(Resources.UserMessage_LogText_AutomatationStop_Title,
                Resources.UserMessage_LogText_AutomatationStop_Message, DefaultResponseResultMessageType.NOTICE);
            return state.AUTOMATATION_STOP;
        }

        /// <summary>
        /// Adding the same observer twice is ignored, but every call returns a new Unsubscriber,
        /// and disposing any of them removes the observer.
        /// </summary>
        public IDisposable Subscribe(IObserver<ObserverableData> observer)
        {
            if (!_Observers.Contains(observer))
            {
                _Observers.Add(observer);
            }
            return new Unsubscriber(_Observers, observer);
        }

        public void MiddlewareColors(Color blue, Color grey, Color green, Color orange, Color red)
        {
            _Color_Blue = blue;
            _Color_Grey = grey;
            _Color_Green = green;
            _Color_Orange = orange;
            _Color_Red = red;
        }

        /// <summary>
        /// Types not listed here, and any new ones, get grey.
        /// </summary>
        public Color GetResourceColor(DefaultResponseResultMessageType type)
        {
            switch (type)
            {
                case DefaultResponseResultMessageType.NOTICE:
                    return _Color_Blue;
                case DefaultResponseResultMessageType.SUCCESS:
                    return _Color_Green;
                case DefaultResponseResultMessageType.TRANSITIONAL:
                    return _Color_Orange;
                case DefaultResponseResultMessageType.ERROR:
                    return _Color_Red;
                default:
                    return _Color_Grey;
            }
        }

        private void Tick(object sender, ElapsedEventArgs e)
        {
            // Serialises ticks, for example a tick fired by a timer that was stopped and restarted
            // while an earlier tick was still running.
            lock (_TickLock)
            {
                // A tick that arrives after a stop leaves here without restarting the timer.
                if (AutomatationState != AutomatationState.START) return;
                AutomatationState = AutomatationState.PERFORMING_TICK;
                try
                {
                    // An exception in any stage skips the later stages for this tick; the lists
                    // they work on are persisted, so they are worked on again next tick.
                    ImportInputFiles();
                    PollJobs();
                    PollLabels();
                    HandleLabels();
                    StoreShipmentData();
                }
                catch (Exception exception)
                {
                    LogController.Log("Automatation tick failed: " + exception.Message + " Trace:" + exception.StackTrace);
                }
                finally
                {
                    // Rearms only if nobody switched the state meanwhile: after a stop it is STOP,
                    // and after a stop and start the timer is already running again.
                    if (AutomatationState == AutomatationState.PERFORMING_TICK)
                    {
                        AutomatationState = AutomatationState.START;
                        _Timer.Start();
                    }
                }
            }
            // Raised outside the lock, so handlers never run while holding it.
            AutomatationTickElapsed?.Invoke(this, e);
        }

        private void ImportInputFiles()
        {
            var files = MainWindowController.instance.GetInputFiles();
            // Nothing to upload means no profile request at all.
            if (files.Count == 0) return;

            var profile = ApiController.instance.GetProfile(ProfileType.IMPORT);
            if (profile == null || profile.StatusEnum != DefaultResponseStatus.SUCCESS)
            {
                Post(Resources.UserMessage_DefaultApiError_Profile_Error_Title,
                    string.Format(Resources.UserMessage_DefaultApiError_Profile_Error_Text, Settings.Default.ImportProfile, ApiController.GetErrorText(profile)),
                    DefaultResponseResultMessageType.ERROR);
                return;
            }

            // Reuses the fetched profile; without a known encoding no file of this batch is
            // uploaded.
            var encoding = ApiController.GetProfileEncoding(profile);
            if (encoding == null)
            {
                Post(Resources.UserMessage_DefaultApiError_Profile_EncodingTitle,
                    string.Format(Resources.UserMessage_DefaultApiError_Profile_EncodingText, Settings.Default.ImportProfile),
                    DefaultResponseResultMessageType.ERROR);
                return;
            }

            foreach (var file in files)
            {
                var response = MainWindowController.instance.UploadInputFile(file, encoding);
                // A null response (no answer) and a non-success status both count as failure, and
                // GetErrorText words either case.
                if (response != null && response.StatusEnum == DefaultResponseStatus.SUCCESS)
                {
                    Post(Resources.UserMessage_LogText_FileUploadedToApi_Success_Title,
                        string.Format(Resources.UserMessage_LogText_FileUploadedToApi_Success_Message, file.Filename, response.result.job_id),
                        DefaultResponseResultMessageType.SUCCESS, file.FullName);
                }
                else
                {
                    Post(Resources.UserMessage_LogText_FileUploadedToApi_Error_Title,
                        string.Format(Resources.UserMessage_LogText_FileUploadedToApi_Error_Message, file.Filename, ApiController.GetErrorText(response)),
                        DefaultResponseResultMessageType.ERROR, file.FullName);
                }
            }
        }

        private void PollJobs()
        {
            // ToList takes a snapshot, because PollJob removes finished ids from this same
            // settings collection while the loop runs.
            foreach (var job_id in Settings.Default.Data_Job_Ids_Processing.Cast<string>().ToList())
            {
                var response = DataController.instance.PollJob(job_id);
                // Every answer, finished or still running, is passed to observers; only a missing
                // answer is skipped.
                if (response != null)
                {
                    Notify(new ObserverableData { StatusResult = response });
                }
            }
        }

        private void PollLabels()
        {
            // Snapshot again, since PollLabels removes an order id once its labels came.
            foreach (var order_id in Settings.Default.Data_Order_Ids_Processing.Cast<string>().ToList())
            {
                DataController.instance.PollLabels(order_id);
            }
        }

        private void HandleLabels()
        {
            foreach (var url in Settings.Default.Data_Label_Url_Open.Cast<string>().ToList())
            {
                // The local name is the last segment of the URL path, e.g. .../labels/123.pdf is
                // saved as 123.pdf in the output folder.
                var filename = MainWindowController.instance.GetFullFilename(FileTypeRequest.OUTPUT,
                    Path.GetFileName(new Uri(url).LocalPath));
                // A failed download keeps the URL in the list, so it is tried again next tick.
                if (!ApiController.instance.DownloadLabel(url, filename)) continue;

                if (Settings.Default.Autoprint)
                {
                    if (MainWindowController.instance.PrintLabel(filename))
                    {
                        filename = MainWindowController.instance.MoveFile(filename, FileTypeRequest.OUTPUT_PRINTED);
                        Post(Resources.UserMessage_LogText_FilePrint_Success_Title,
                            string.Format(Resources.UserMessage_LogText_FilePrint_Success_Message, Path.GetFileName(filename)),
                            DefaultResponseResultMessageType.SUCCESS, filename);
                    }
                    else
                    {
                        Post(Resources.UserMessage_LogText_FilePrint_Error_Title,
                            string.Format(Resources.UserMessage_LogText_FilePrint_Error_Message, Path.GetFileName(filename)),
                            DefaultResponseResultMessageType.ERROR, filename);
                    }
                }
                // Reached after every successful download, whether printing was off, worked or
                // failed, so a failed print is not retried.
                DataController.instance.RemoveLabelUrl(url);
            }
        }

        private void StoreShipmentData()
        {
            // This loop removes nothing itself; an order id is handled on every tick for as long
            // as it stays in the list.
            foreach (var order_id in Settings.Default.Data_Order_Ids_ShipmentData.Cast<string>().ToList())
            {
                // One success message per returned file; an empty result posts nothing.
                foreach (var filename in MainWindowController.instance.StoreShipmentData(order_id))
                {
                    Post(Resources.UserMessage_LogText_OrderExportData_DownloadSuccess_Title,
                        string.Format(Resources.UserMessage_LogText_OrderExportData_DownloadSuccess_Message, Path.GetFileName(filename), order_id),
                        DefaultResponseResultMessageType.SUCCESS, filename);
                }
            }
        }

        /// <summary>
        /// filename is left null for messages that are not about a file.
        /// </summary>
        private void Post(string title, string message, DefaultResponseResultMessageType type, string filename = null)
        {
            LogController.Log(title + ": " + message);
            Notify(new ObserverableData
            {
                MessageData = new UserMessageData
                {
                    Title = title,
                    Message = message,
                    Type = type,
                    Color = GetResourceColor(type),
                    ShowDeleteIcon = true,
                    Filename = filename
                }
            });
        }

        private void Notify(ObserverableData data)
        {
            // Iterates a snapshot, so an observer can unsubscribe from inside OnNext.
            foreach (var observer in _Observers.ToList())
            {
                observer.OnNext(data);
            }
        }

        /// <summary>
        /// Holds the controller's own list, so Dispose removes from the live list; a second Dispose
        /// finds nothing to remove.
        /// </summary>
        private class Unsubscriber : IDisposable
        {
            private readonly List<IObserver<ObserverableData>> _Observers;
            private readonly IObserver<ObserverableData> _Observer;

            public Unsubscriber(List<IObserver<ObserverableData>> observers, IObserver<ObserverableData> observer)
            {
                _Observers = observers;
                _Observer = observer;
            }

            public void Dispose()
            {
                _Observers.Remove(_Observer);
            }
        }
    }
}
