/*
 * Runs a background worker that wakes once per second, decides which batch jobs are due and runs
 * them in a fixed order: local files, SharePoint, local AFS files, a once-a-day cron block, a
 * tiered-price step and a VAT ID check. Start creates the thread running DoWork, and StopAsync
 * sets the shared ManualResetEvent and waits for that thread to finish. Every job receives the
 * event and the code polls it between steps, so a stop takes effect once the step in progress
 * returns. Per-job counters, INI switches and the feature flags on MyFunctions decide what runs.
 * The five static events report true or false as the loop and each job group start and end, while
 * the Dienst_ methods run related job sequences with log messages and raise none of them.
 */
using QuaviTroWorker.T_Main;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Garlevex
{
    public class MyTasks
    {
        // Add an event to notify when the work process information changes
        public static event Action<bool> OnServer1InfoChanged;
        /// <summary>
        /// Together with the event above, each event is raised with true when its group starts and
        /// false when it ends. Event 1 is the worker loop, 2 SharePoint, 3 local files, 4 local AFS
        /// files, and 5 both the daily cron block and the price-tier step. Handlers run on the
        /// worker thread.
        /// </summary>
        public static event Action<bool> OnServer2InfoChanged;
        public static event Action<bool> OnServer3InfoChanged;
        public static event Action<bool> OnServer4InfoChanged;
        public static event Action<bool> OnServer5InfoChanged;

        /// <summary>
        /// Created by Start and joined by StopAsync; it holds only the most recently started
        /// thread.
        /// </summary>
        public static Thread _thread;
        /// <summary>
        /// Shared stop signal. It is created unsignaled, cleared by Start, set by StopAsync, and
        /// polled with WaitOne(0), which returns at once without blocking. ProcessAFSFiles reads
        /// this field directly, while the other methods take it as a parameter.
        /// </summary>
        public static ManualResetEvent _shutdownEvent = new ManualResetEvent(false);

        /// <summary>
        /// Returns true when the stored LastCron day lies before today, meaning the daily block has
        /// not run yet today, and caches that day in MyFunctions.LastCron. An empty value is
        /// replaced by yesterday, so the very first check returns true. Example: stored day D and
        /// today D+1 gives true, while today D gives false.
        /// </summary>
        public static bool CheckCron()
        {
            var Result = false;
            var LastCronStr = MyFunctions.Get_InI("Cron", "LastCron", "", "");
            if (string.IsNullOrEmpty(LastCronStr))
            {
                MyFunctions.LastCron = DateTime.Now.Date.AddDays(-1);
                MyFunctions.Write_INI("Cron", "LastCron", MyFunctions.LastCron.ToString("dd.MM.yyyy"), "");
            }
            else
            {
                // ParseExact accepts only the dd.MM.yyyy form that this class writes. Any other
                // text throws FormatException, which in DoWork reaches the loop's catch and is
                // logged.
                var LastCron = DateTime.ParseExact(LastCronStr, "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture);
                MyFunctions.LastCron = LastCron.Date;
            }

            Result = DateTime.Now.Date > MyFunctions.LastCron;

            return Result;
        }
        /// <summary>
        /// Runs the local AFS import when Feature6 is on and the counter has reached its limit. The
        /// connection string is rebuilt and stored in the shared AFS.DatabaseConnectionString
        /// before the check. Unlike ProcessAFSFiles, this uses the passed event and raises no
        /// status event.
        /// </summary>
        public static void Dienst_ProcessAFSFiles(int interval, int maxInterval, ManualResetEvent _shutdownEvent)
        {
            if (MyFunctions.Feature6)
            {
                if (interval >= maxInterval)
                {
                    // Anbindung an die AFS-Datenbank

                    AFS.DatabaseConnectionString = AFS.Create_AFS_ConnectionStrg();
                    // An empty connection string skips the import without any message.
                    if (AFS.DatabaseConnectionString != "")
                    {
                        Verarbeitung.Execute_Local_AFS_Files(_shutdownEvent);
                    }
                }
            }
        }
        /// <summary>
        /// Runs the internet exports, picture upload, static AFS tables and partner export in that
        /// order, each under its own INI switch. None of the daily time window or LastCron checks
        /// used by the cron methods apply here. A switch is on only when its value is exactly "1".
        /// The stop check after each step returns before the next step starts, so a stop skips all
        /// later steps.
        /// </summary>
        public static void Dienst_ProcessIntervallOperations(ManualResetEvent _shutdownEvent)
        {
            if (MyFunctions.Feature6)
            {
                // Each step pairs Write_Missing_INI and Get_InI with the same section, key and
                // default "0".
                MyFunctions.Write_Missing_INI("Cron", "Cron-Internet-Export-Kunden", "0", "");
                if (MyFunctions.Get_InI("Cron", "Cron-Internet-Export-Kunden", "0", "") == "1")
                {
                    MyFunctions.AddPurMessage("Internet-Export-Kunden startet");
                    AFS.Export_To_Internet_Kunden(_shutdownEvent);
                }
                if (_shutdownEvent.WaitOne(0)) return;

                MyFunctions.Write_Missing_INI("Cron", "Cron-Internet-Export-Artikel", "0", "");
                if (MyFunctions.Get_InI("Cron", "Cron-Internet-Export-Artikel", "0", "") == "1")
                {
                    MyFunctions.AddPurMessage("Internet-Export-Artikel startet");
                    AFS.Export_To_Internet_Artikel(_shutdownEvent);
                }
                if (_shutdownEvent.WaitOne(0)) return;

                MyFunctions.Write_Missing_INI("Cron", "Cron-Internet-Export-Dokumente", "0", "");
                if (MyFunctions.Get_InI("Cron", "Cron-Internet-Export-Dokumente", "0", "") == "1")
                {
                    MyFunctions.AddPurMessage("Internet-Export-Dokumente startet");
                    AFS.Export_To_Internet_Dokumente(_shutdownEvent);
                }
                if (_shutdownEvent.WaitOne(0)) return;

                MyFunctions.Write_Missing_INI("Extra", "Upload_Picture", "0", "");
                if (MyFunctions.Get_InI("Extra", "Upload_Picture", "0", "") == "1")
                {
                    MyFunctions.AddPurMessage("Upload_Picture startet");
                    AFS.Upload_LocalPictureFolder_to_Internet(_shutdownEvent);
                }
                if (_shutdownEvent.WaitOne(0)) return;

                MyFunctions.Write_Missing_INI("Cron", "AFS_Tabellen", "0", "");
                if (MyFunctions.Get_InI("Cron", "AFS_Tabellen", "0", "") == "1")
                {
                    MyFunctions.AddPurMessage("AFS_Tabellen startet");

                    // Übertragung der statischen Afs-Tabellen 
                    AFS.Export_To_Internet("warengruppe", "Warengruppe", _shutdownEvent);
                    // The two static tables are sent one after the other; a stop after the first
                    // leaves the second for a later run.
                    if (_shutdownEvent.WaitOne(0)) return;
                    AFS.Export_To_Internet("zahlart", "Zahlungsart", _shutdownEvent);
                    if (_shutdownEvent.WaitOne(0)) return;
                }

                MyFunctions.Write_Missing_INI("IVG-Wordpress", "Cron-Export-FHP", "0", "");
                if (MyFunctions.Get_InI("IVG-Wordpress", "Cron-Export-FHP", "0", "") == "1")
                {
                    MyFunctions.AddPurMessage("Export-FHP startet");
                    AFS.Execute_Update_Fachhandelspartner("", _shutdownEvent);
                    if (_shutdownEvent.WaitOne(0)) return;
                }
                if (_shutdownEvent.WaitOne(0)) return;
            }
        }

        /// <summary>
        /// Daily block with log messages. It runs only when CheckCron reports that today has not
        /// run yet and the current time lies in the hour starting at Cron-Starttime (default 22).
        /// Today is recorded as LastCron before any step, so the block runs at most once a day even
        /// when a stop cuts it short, and the remaining steps wait for the next day.
        /// </summary>
        public static void Dienst_ProcessCronOperations(ManualResetEvent _shutdownEvent)
        {
            if (MyFunctions.Feature6)
            {
                var CronChecker = CheckCron();
                if (CronChecker)
                {
                    if (_shutdownEvent.WaitOne(0)) return;

                    DateTime currentTime = DateTime.Now;
                    string StartTimeStr = MyFunctions.Get_InI("Cron", "Cron-Starttime", "22", "");
                    // A non-numeric start hour skips the whole block; LastCron is then never
                    // advanced, so CheckCron keeps returning true on every pass.
                    if (MyFunctions.IsNumeric(StartTimeStr))
                    {
                        if (_shutdownEvent.WaitOne(0)) return;
                        int StartTime = Convert.ToInt16(StartTimeStr);
                        // Limiting the hour to 0..23 keeps the window inside one day. For 23 the
                        // upper bound is a full day, which TimeOfDay never reaches, so the window
                        // runs to midnight.
                        if (StartTime >= 0 && StartTime < 24)
                        {
                            if (_shutdownEvent.WaitOne(0)) return;
                            TimeSpan fromTime = new TimeSpan(StartTime, 0, 0);
                            TimeSpan toTime = new TimeSpan(StartTime + 1, 0, 0);

                            // Both bounds are inclusive: with start hour 22, times from 22:00:00
                            // through 23:00:00 match. Outside the window nothing is written, so
                            // the test repeats on the next pass.
                            if (currentTime.TimeOfDay >= fromTime && currentTime.TimeOfDay <= toTime)
                            {
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_INI("Cron", "LastCron", DateTime.Now.Date.ToString("dd.MM.yyyy"), "");

                                MyFunctions.Write_Missing_INI("Cron", "Cron-Update-Werbetext", "0", "");
                                if (MyFunctions.Get_InI("Cron", "Cron-Update-Werbetext", "0", "") == "1")
                                {
                                    MyFunctions.AddPurMessage("Update-Werbetext startet");
                                    AFS.Replace_Table_to_DIV_in_Werbetext(_shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("Cron", "Cron-Update-Hersteller", "0", "");
                                if (MyFunctions.Get_InI("Cron", "Cron-Update-Hersteller", "0", "") == "1")
                                {
                                    MyFunctions.AddPurMessage("Update-Hersteller startet");
                                    AFS.Update_Artikel_Hersteller(_shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("Cron", "Cron-Excel-Export", "0", "");
                                if (MyFunctions.Get_InI("Cron", "Cron-Excel-Export", "0", "") == "1")
                                {
                                    MyFunctions.AddPurMessage("ElmeBex Excel-Export startet");
                                    ElmeBex_Main.Export_To_elmeBex(false);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("Cron", "Cron-Export-DMS", "0", "");
                                if (MyFunctions.Get_InI("Cron", "Cron-Export-DMS", "0", "") == "1")
                                {
                                    MyFunctions.AddPurMessage("Export-DMS startet");
                                    // The DMS group runs its calls in a fixed order with stop
                                    // checks between them. Reset_Werbetext runs only when its own
                                    // DMS switch is also "1".
                                    AFS.Aktualisiere_DMS_Bemerkung(false, "", _shutdownEvent);
                                    if (_shutdownEvent.WaitOne(0)) return;

                                    AFS.Insert_Missing_Tags_in_Werbetext("", _shutdownEvent);
                                    if (_shutdownEvent.WaitOne(0)) return;

                                    if (MyFunctions.Get_InI("DMS", "Reset_Werbetext", "0", "") == "1")
                                    {
                                        AFS.Reset_Werbetext("", _shutdownEvent);
                                    }
                                    if (_shutdownEvent.WaitOne(0)) return;

                                    AFS.Update_DMS("", _shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("AFS", "Bereinige_AFS_Adressen", "0", "");
                                if (MyFunctions.Get_InI("AFS", "Bereinige_AFS_Adressen", "0", "") == "1")
                                {
                                    MyFunctions.AddPurMessage("Bereinige_AFS_Adressen startet");
                                    AFS.Bereinige_AFS_Adressen(_shutdownEvent);

                                    // Execute_SQL_Strings runs right after the address cleanup
                                    // under the same switch, with no stop check between them.
                                    AFS.Execute_SQL_Strings(_shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("AFS", "Bereinige_AFS_Artikel", "0", "");
                                if (MyFunctions.Get_InI("AFS", "Bereinige_AFS_Artikel", "0", "") == "1")
                                {
                                    MyFunctions.AddPurMessage("Bereinige_AFS_Artikel startet");
                                    AFS.Bereinige_AFS_Artikel(_shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("Cron", "Export_Hourly", "0", "");
                                // In this method the internet exports run only when Export_Hourly
                                // is "0"; any other value leaves them out of the daily block.
                                if (MyFunctions.Get_InI("Cron", "Export_Hourly", "0", "") == "0")
                                {
                                    MyFunctions.Write_Missing_INI("Cron", "Cron-Internet-Export-Kunden", "0", "");
                                    if (MyFunctions.Get_InI("Cron", "Cron-Internet-Export-Kunden", "0", "") == "1")
                                    {
                                        MyFunctions.AddPurMessage("Internet-Export-Kunden startet");
                                        AFS.Export_To_Internet_Kunden(_shutdownEvent);
                                    }
                                    if (_shutdownEvent.WaitOne(0)) return;

                                    MyFunctions.Write_Missing_INI("Cron", "Cron-Internet-Export-Artikel", "0", "");
                                    if (MyFunctions.Get_InI("Cron", "Cron-Internet-Export-Artikel", "0", "") == "1")
                                    {
                                        MyFunctions.AddPurMessage("Internet-Export-Artikel startet");
                                        AFS.Export_To_Internet_Artikel(_shutdownEvent);
                                    }
                                    if (_shutdownEvent.WaitOne(0)) return;

                                    MyFunctions.Write_Missing_INI("Cron", "Cron-Internet-Export-Dokumente", "0", "");
                                    if (MyFunctions.Get_InI("Cron", "Cron-Internet-Export-Dokumente", "0", "") == "1")
                                    {
                                        MyFunctions.AddPurMessage("Internet-Export-Dokumente startet");
                                        AFS.Export_To_Internet_Dokumente(_shutdownEvent);
                                    }
                                    if (_shutdownEvent.WaitOne(0)) return;

                                    MyFunctions.Write_Missing_INI("Extra", "Upload_Picture", "0", "");
                                    if (MyFunctions.Get_InI("Extra", "Upload_Picture", "0", "") == "1")
                                    {
                                        MyFunctions.AddPurMessage("Upload_Picture startet");
                                        AFS.Upload_LocalPictureFolder_to_Internet(_shutdownEvent);
                                    }
                                    if (_shutdownEvent.WaitOne(0)) return;

                                    MyFunctions.Write_Missing_INI("Extra", "Export_SerienNummern", "0", "");
                                    if (MyFunctions.Get_InI("Extra", "Export_SerienNummern", "0", "") == "1")
                                    {
                                        MyFunctions.AddPurMessage("Export_SerienNummern startet");
                                        AFS.Export_SerienNummern_to_Internet(_shutdownEvent);
                                    }
                                    if (_shutdownEvent.WaitOne(0)) return;

                                    MyFunctions.Write_Missing_INI("IVG-Wordpress", "Cron-Export-FHP", "0", "");
                                    if (MyFunctions.Get_InI("IVG-Wordpress", "Cron-Export-FHP", "0", "") == "1")
                                    {
                                        MyFunctions.AddPurMessage("Export-FHP startet");
                                        AFS.Execute_Update_Fachhandelspartner("", _shutdownEvent);
                                    }
                                    if (_shutdownEvent.WaitOne(0)) return;
                                }

                                MyFunctions.Write_Missing_INI("Cron", "Cron-UseAPI", "0", "");
                                // Cron-UseAPI only produces a log message here; no job is started
                                // for it.
                                if (MyFunctions.Get_InI("Cron", "Cron-UseAPI", "0", "") == "1")
                                {
                                    MyFunctions.AddPurMessage("UseAPI startet");
                                }
                                if (_shutdownEvent.WaitOne(0)) return;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs the tiered-price adjustment only when Feature6 and IVGMode are both on and
        /// Cron-Preisstaffel-Abgleich is "1". Execute_Update_Zusatzfelder runs first, then
        /// Execute_Update_AFS_Preisstaffel, with no stop check between them. There is no counter
        /// here; how often it runs depends on the caller.
        /// </summary>
        public static void Dienst_ProcessCronStaffelPreise(ManualResetEvent _shutdownEvent)
        {
            // Returns before touching the INI when a stop is already pending.
            if (_shutdownEvent.WaitOne(0)) return;

            if (MyFunctions.Feature6)
            {
                if (MyFunctions.IVGMode)
                {
                    // Wenn intervall > maxInterall dann wird die Schnittstelle des Staffelpreisabgleichs benachrichtigt
                    MyFunctions.Write_Missing_INI("Cron", "Cron-Preisstaffel-Abgleich", "0", "");
                    if (MyFunctions.Get_InI("Cron", "Cron-Preisstaffel-Abgleich", "0", "") == "1")
                    {
                        MyFunctions.AddPurMessage("Starte Anpassung der Staffelpreise");
                        AFS.Execute_Update_Zusatzfelder("", _shutdownEvent);
                        AFS.Execute_Update_AFS_Preisstaffel("", _shutdownEvent);
                    }
                    if (_shutdownEvent.WaitOne(0)) return;
                }
            }
        }
        /// <summary>
        /// Runs the local file job once the counter reaches its limit. It checks no feature flag,
        /// whereas ProcessLocalFiles also requires Feature1.
        /// </summary>
        public static void Dienst_ProcessLocalFiles(int interval, int maxInterval, ManualResetEvent _shutdownEvent)
        {
            if (interval >= maxInterval)
            {
                Verarbeitung.Execute_LocalFiles(_shutdownEvent);
            }
        }
        /// <summary>
        /// Same counter test as the local file job, gated by Feature2, without status events.
        /// </summary>
        public static void Dienst_ProcessSharePoint(int interval, int maxInterval, ManualResetEvent _shutdownEvent)
        {
            if (MyFunctions.Feature2)
            {
                if (interval >= maxInterval)
                {
                    Verarbeitung.Execute_SharePoint(_shutdownEvent);
                }
            }
        }

        /// <summary>
        /// Worker loop run on the thread created by Start. Each pass sleeps one second, adds one to
        /// each of the four counters and runs every group whose counter has reached its delay, so
        /// delays are counted in passes. Passes that do work last longer than a second, which
        /// stretches the real gap between runs. Any exception inside a pass is logged by its
        /// message and the loop continues. Only the shutdown checks leave the loop; after that, all
        /// five status events report false and ThreadIsRunning is cleared.
        /// </summary>
        public static void DoWork()
        {
            // Delays come from the Settings section, with a default of 3600 passes. Each value
            // must be integer text: Convert.ToInt32 throws for anything else, and these reads sit
            // outside the loop's try block.
            var LocalDelay = Convert.ToInt32(MyFunctions.Get_InI("Settings", "LocalDelay", "3600", ""));
            var SharepointDelay = Convert.ToInt32(MyFunctions.Get_InI("Settings", "SharepointDelay", "3600", ""));
            var AFSDelay = Convert.ToInt32(MyFunctions.Get_InI("Settings", "AFSDelay", "3600", ""));
            var StaffelDelay = Convert.ToInt32(MyFunctions.Get_InI("Settings", "StaffelDelay", "3600", ""));

            // Each counter starts equal to its delay so the group is due on the first pass. With
            // LocalDelay 3600, the counter becomes 3601 before the first test, the job runs and
            // the counter goes back to 0, so the next run comes 3600 passes later.
            int LocalInterval = LocalDelay;
            int SharepointInterval = SharepointDelay;
            int AFSInterval = AFSDelay;
            int StaffelInterval = StaffelDelay;

            while (true)
            {
                // Raised on every pass, so a listener sees true repeatedly while the loop runs.
                OnServer1InfoChanged?.Invoke(true);
                MainVars.ThreadIsRunning = true;

                try
                {
                    // The one-second sleep cannot be interrupted. A stop is noticed at the check
                    // after it, so stopping takes up to a second plus the step in progress.
                    Thread.Sleep(TimeSpan.FromSeconds(1));
                    MyFunctions.AddPurMessage("Pause");

                    LocalInterval += 1;
                    SharepointInterval += 1;
                    AFSInterval += 1;
                    StaffelInterval += 1;

                    if (_shutdownEvent.WaitOne(0)) break;

                    // While the local settings are open, the job is skipped and its counter is not
                    // reset. The counter keeps growing, so the job runs on the first pass after
                    // the settings close.
                    if (!MainVars.LocalSettingsOpen)
                    {
                        MyFunctions.AddPurMessage("Lokale verarbeitung startet");
                        ProcessLocalFiles(LocalInterval, LocalDelay, _shutdownEvent);
                        MyFunctions.AddPurMessage("Lokale verarbeitung beendet");
                        // The reset uses the same >= test that ProcessLocalFiles uses for its run.
                        // When Feature1 is off, the counter still resets on schedule without any
                        // work being done. A job that throws before this line stays due and is
                        // tried again on the next pass.
                        if (LocalInterval >= LocalDelay) LocalInterval = 0;
                    }
                    if (_shutdownEvent.WaitOne(0)) break;

                    if (!MainVars.SharePointsSettingsOpen)
                    {
                        if (MyFunctions.Feature2)
                        {
                            MyFunctions.AddPurMessage("Sharepoint verarbeitung startet");
                            ProcessSharePoint(SharepointInterval, SharepointDelay, _shutdownEvent);
                            MyFunctions.AddPurMessage("Sharepoint verarbeitung beendet");
                        }
                        // The reset happens even when Feature2 is off, so the counter cycles
                        // without running anything.
                        if (SharepointInterval >= SharepointDelay) SharepointInterval = 0;
                    }
                    if (_shutdownEvent.WaitOne(0)) break;

                    if (!MainVars.AFSSettingsOpen)
                    {
                        if (MyFunctions.Feature6)
                        {
                            MyFunctions.AddPurMessage("Lokale AFS verarbeitung startet");
                            // ProcessAFSFiles takes no event parameter and reads the static
                            // _shutdownEvent field, the same object this loop polls.
                            ProcessAFSFiles(AFSInterval, AFSDelay);
                            MyFunctions.AddPurMessage("Lokale AFS verarbeitung beendet");
                        }
                        if (AFSInterval >= AFSDelay) AFSInterval = 0;
                    }
                    if (_shutdownEvent.WaitOne(0)) break;

                    // When Feature6 is off, the else branch holds StaffelInterval at 0. After
                    // Feature6 is turned on, the price step therefore waits a full StaffelDelay of
                    // passes, for example 3600, before its first run.
                    if (MyFunctions.Feature6)
                    {
                        // The cron block has its own once-a-day and time-window gating, so it is
                        // called on every pass rather than on a counter.
                        ProcessCronOperations(_shutdownEvent);
                        if (_shutdownEvent.WaitOne(0)) break;
                        // The counter is reset after the call whether or not IVGMode and the INI
                        // switch let any work run.
                        if (StaffelInterval >= StaffelDelay)
                        {
                            ProcessCronStaffelPreise(_shutdownEvent);
                            StaffelInterval = 0;
                        }
                        if (_shutdownEvent.WaitOne(0)) break;

                        MyFunctions.Write_Missing_INI("UstIDCheck", "Enabled", "0", "");
                        // The VAT ID check runs when Enabled is "1" and today has reached
                        // NextExecutionDate. A value that DateTime.TryParse cannot read in the
                        // current culture skips the check without any message.
                        if (MyFunctions.Get_InI("UstIDCheck", "Enabled", "0", "") == "1")
                        {
                            var CurrDatum = DateTime.Now.Date;
                            var NextExecutionDate = MyFunctions.Get_InI("UstIDCheck", "NextExecutionDate", "01.06.2024", "");
                            if (DateTime.TryParse(NextExecutionDate, out var NextDate))
                            {
                                if (CurrDatum >= NextDate)
                                {
                                    // MyFunctions.NextExecutionDate is called before the check
                                    // starts, not after it finishes.
                                    MyFunctions.NextExecutionDate();

                                    // Wait blocks the worker thread until the asynchronous check
                                    // completes. A failure surfaces as an AggregateException and
                                    // reaches the catch below, which logs only its message.
                                    Task.Run(async () => await AFS.Umsatzsteuer_Identifikationsnummer(_shutdownEvent)).Wait();
                                }
                            }
                            if (_shutdownEvent.WaitOne(0)) break;
                        }
                    }
                    else { StaffelInterval = 0; }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and swallowed, and the while loop starts its next
                    // pass.
                    MyFunctions.AddPurMessage(ex.Message);
                }
                finally
                {
                }
            }

            // Reached only through a break on the shutdown signal. Setting every event to false
            // leaves no indicator at true after the loop ends.
            OnServer1InfoChanged?.Invoke(false);
            OnServer2InfoChanged?.Invoke(false);
            OnServer3InfoChanged?.Invoke(false);
            OnServer4InfoChanged?.Invoke(false);
            OnServer5InfoChanged?.Invoke(false);
            MainVars.ThreadIsRunning = false;
        }

        /// <summary>
        /// Runs the local AFS import when Feature6 is on, the counter has reached maxInterval and
        /// Create_AFS_ConnectionStrg yields a non-empty string. The import is bracketed by
        /// OnServer4InfoChanged true and false. The connection string is rebuilt and stored in
        /// AFS.DatabaseConnectionString on each due run.
        /// </summary>
        public static void ProcessAFSFiles(int interval, int maxInterval)
        {
            if (MyFunctions.Feature6)
            {
                if (interval >= maxInterval)
                {
                    // Anbindung an die AFS-Datenbank

                    AFS.DatabaseConnectionString = AFS.Create_AFS_ConnectionStrg();
                    if (AFS.DatabaseConnectionString != "")
                    {
                        OnServer4InfoChanged?.Invoke(true);
                        Verarbeitung.Execute_Local_AFS_Files(_shutdownEvent);
                        OnServer4InfoChanged?.Invoke(false);
                    }
                }
            }
        }
        /// <summary>
        /// Daily block, called by DoWork on every pass. It proceeds only when CheckCron reports the
        /// day has not run and the time lies in the inclusive hour from Cron-Starttime (default
        /// 22). It then raises OnServer5InfoChanged true, records today as LastCron so later passes
        /// that day skip the block, and runs each switched step in a fixed order with a stop check
        /// after each. A step is on only when its INI value is exactly "1".
        /// </summary>
        public static void ProcessCronOperations(ManualResetEvent _shutdownEvent)
        {
            if (MyFunctions.Feature6)
            {
                var CronChecker = CheckCron();
                if (CronChecker)
                {
                    if (_shutdownEvent.WaitOne(0)) return;

                    DateTime currentTime = DateTime.Now;
                    string StartTimeStr = MyFunctions.Get_InI("Cron", "Cron-Starttime", "22", "");
                    // With a non-numeric start hour nothing runs and LastCron keeps its old day,
                    // so the same checks repeat on every pass.
                    if (MyFunctions.IsNumeric(StartTimeStr))
                    {
                        if (_shutdownEvent.WaitOne(0)) return;
                        int StartTime = Convert.ToInt16(StartTimeStr);
                        // Limiting the hour to 0..23 keeps the window within one day. For 23 the
                        // upper bound equals a full day, which TimeOfDay never reaches.
                        if (StartTime >= 0 && StartTime < 24)
                        {
                            if (_shutdownEvent.WaitOne(0)) return;

                            TimeSpan fromTime = new TimeSpan(StartTime, 0, 0);
                            TimeSpan toTime = new TimeSpan(StartTime + 1, 0, 0);

                            // Example: start hour 22 matches 22:00:00 through 23:00:00 inclusive.
                            // At 21:59 nothing happens and the next pass tries again.
                            if (currentTime.TimeOfDay >= fromTime && currentTime.TimeOfDay <= toTime)
                            {
                                OnServer5InfoChanged?.Invoke(true);
                                if (_shutdownEvent.WaitOne(0)) return;

                                // Written before the steps, so a stop in the middle leaves the
                                // rest for the next day instead of repeating finished steps today.
                                MyFunctions.Write_INI("Cron", "LastCron", DateTime.Now.Date.ToString("dd.MM.yyyy"), "");

                                MyFunctions.Write_Missing_INI("Cron", "Cron-Update-Werbetext", "0", "");
                                if (MyFunctions.Get_InI("Cron", "Cron-Update-Werbetext", "0", "") == "1")
                                {
                                    AFS.Replace_Table_to_DIV_in_Werbetext(_shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("Cron", "Cron-Update-Hersteller", "0", "");
                                if (MyFunctions.Get_InI("Cron", "Cron-Update-Hersteller", "0", "") == "1")
                                {
                                    AFS.Update_Artikel_Hersteller(_shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("Cron", "Cron-Internet-Export-Kunden", "0", "");
                                if (MyFunctions.Get_InI("Cron", "Cron-Internet-Export-Kunden", "0", "") == "1")
                                {
                                    AFS.Export_To_Internet_Kunden(_shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("IVG-Wordpress", "Cron-Export-FHP", "0", "");
                                if (MyFunctions.Get_InI("IVG-Wordpress", "Cron-Export-FHP", "0", "") == "1")
                                {
                                    AFS.Execute_Update_Fachhandelspartner("", _shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("Cron", "Cron-Internet-Export-Artikel", "0", "");
                                if (MyFunctions.Get_InI("Cron", "Cron-Internet-Export-Artikel", "0", "") == "1")
                                {
                                    // The picture upload follows the article export under the same
                                    // switch. It runs a second time below when Upload_Picture is
                                    // also "1".
                                    AFS.Export_To_Internet_Artikel(_shutdownEvent);
                                    if (_shutdownEvent.WaitOne(0)) return;

                                    AFS.Upload_LocalPictureFolder_to_Internet(_shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("Cron", "Cron-Internet-Export-Dokumente", "0", "");
                                if (MyFunctions.Get_InI("Cron", "Cron-Internet-Export-Dokumente", "0", "") == "1")
                                {
                                    AFS.Export_To_Internet_Dokumente(_shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("Cron", "Cron-Excel-Export", "0", "");
                                if (MyFunctions.Get_InI("Cron", "Cron-Excel-Export", "0", "") == "1")
                                {
                                    ElmeBex_Main.Export_To_elmeBex(false);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("Cron", "Cron-Export-DMS", "0", "");
                                if (MyFunctions.Get_InI("Cron", "Cron-Export-DMS", "0", "") == "1")
                                {
                                    // These DMS calls run back to back with no stop check between
                                    // them. Reset_Werbetext additionally needs its own DMS switch.
                                    AFS.Aktualisiere_DMS_Bemerkung(false, "", _shutdownEvent);
                                    AFS.Insert_Missing_Tags_in_Werbetext("", _shutdownEvent);

                                    MyFunctions.Write_Missing_INI("DMS", "Reset_Werbetext", "0", "");
                                    if (MyFunctions.Get_InI("DMS", "Reset_Werbetext", "0", "") == "1")
                                    {
                                        AFS.Reset_Werbetext("", _shutdownEvent);
                                    }

                                    AFS.Update_DMS("", _shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("Extra", "Upload_Picture", "0", "");
                                if (MyFunctions.Get_InI("Extra", "Upload_Picture", "0", "") == "1")
                                {
                                    AFS.Upload_LocalPictureFolder_to_Internet(_shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("Extra", "Export_SerienNummern", "0", "");
                                if (MyFunctions.Get_InI("Extra", "Export_SerienNummern", "0", "") == "1")
                                {
                                    AFS.Export_SerienNummern_to_Internet(_shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("AFS", "Bereinige_AFS_Adressen", "0", "");
                                if (MyFunctions.Get_InI("AFS", "Bereinige_AFS_Adressen", "0", "") == "1")
                                {
                                    AFS.Bereinige_AFS_Adressen(_shutdownEvent);

                                    // Execute_SQL_Strings follows the address cleanup under the
                                    // same switch.
                                    AFS.Execute_SQL_Strings(_shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("AFS", "Bereinige_AFS_Artikel", "0", "");
                                if (MyFunctions.Get_InI("AFS", "Bereinige_AFS_Artikel", "0", "") == "1")
                                {
                                    AFS.Bereinige_AFS_Artikel(_shutdownEvent);
                                }
                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("AFS", "Update_Werbetexte", "0", "");
                                if (MyFunctions.Get_InI("AFS", "Update_Werbetexte", "0", "") == "1")
                                {
                                    AFS.Create_Classes_for_AFS_Artikel_Werbetext(_shutdownEvent);
                                }

                                if (_shutdownEvent.WaitOne(0)) return;

                                MyFunctions.Write_Missing_INI("Cron", "Cron-UseAPI", "0", "");
                                if (MyFunctions.Get_InI("Cron", "Cron-UseAPI", "0", "") == "1")
                                {
                                }

                                if (_shutdownEvent.WaitOne(0)) return;
                                // Every early return after true was raised comes from the stop
                                // signal. DoWork then breaks and raises false on all five events,
                                // so the indicator does not stay on.
                                OnServer5InfoChanged?.Invoke(false);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Price-tier step, called by DoWork when StaffelInterval reaches StaffelDelay. It runs
        /// only with both Feature6 and IVGMode on. OnServer5InfoChanged reports true and false
        /// around the switch test even when the switch is off. With the switch at "1",
        /// Execute_Update_Zusatzfelder runs first, then Execute_Update_AFS_Preisstaffel.
        /// </summary>
        public static void ProcessCronStaffelPreise(ManualResetEvent _shutdownEvent)
        {
            if (_shutdownEvent.WaitOne(0)) return;

            if (MyFunctions.Feature6)
            {
                if (MyFunctions.IVGMode)
                {
                    OnServer5InfoChanged?.Invoke(true);

                    // Wenn intervall > maxInterall dann wird die Schnittstelle des Staffelpreisabgleichs benachrichtigt
                    MyFunctions.Write_Missing_INI("Cron", "Cron-Preisstaffel-Abgleich", "0", "");
                    if (MyFunctions.Get_InI("Cron", "Cron-Preisstaffel-Abgleich", "0", "") == "1")
                    {
                        MyFunctions.AddPurMessage("Starte Anpassung der Staffelpreise");
                        AFS.Execute_Update_Zusatzfelder("", _shutdownEvent);
                        AFS.Execute_Update_AFS_Preisstaffel("", _shutdownEvent);
                    }
                    // A stop returns before false is raised here; DoWork's exit then reports false
                    // on every event.
                    if (_shutdownEvent.WaitOne(0)) return;
                    OnServer5InfoChanged?.Invoke(false);
                }
            }
        }
        /// <summary>
        /// Runs the local file job when Feature1 is on and the counter is due, with
        /// OnServer3InfoChanged marking start and end.
        /// </summary>
        public static void ProcessLocalFiles(int interval, int maxInterval, ManualResetEvent _shutdownEvent)
        {
            if (MyFunctions.Feature1)
            {
                if (interval >= maxInterval)
                {
                    OnServer3InfoChanged?.Invoke(true);
                    Verarbeitung.Execute_LocalFiles(_shutdownEvent);
                    OnServer3InfoChanged?.Invoke(false);
                }
            }
        }
        /// <summary>
        /// SharePoint counterpart of the local file job, gated by Feature2 and marked with
        /// OnServer2InfoChanged; DoWork checks Feature2 before calling it as well.
        /// </summary>
        public static void ProcessSharePoint(int interval, int maxInterval, ManualResetEvent _shutdownEvent)
        {
            if (MyFunctions.Feature2)
            {
                if (interval >= maxInterval)
                {
                    OnServer2InfoChanged?.Invoke(true);
                    Verarbeitung.Execute_SharePoint(_shutdownEvent);
                    OnServer2InfoChanged?.Invoke(false);
                }
            }
        }

        /// <summary>
        /// The signal is cleared first so that a loop started after StopAsync does not leave at its
        /// first check. A new thread running DoWork is then created and stored in _thread.
        /// </summary>
        public static void Start()
        {
            _shutdownEvent.Reset(); // Reset stop signal
            MyFunctions.AddPurMessage("Thread startet");
            _thread = new Thread(DoWork);
            _thread.Start();
        }

        /// <summary>
        /// Sets the shared signal and waits for DoWork to leave its loop. Join runs on a
        /// thread-pool thread so the awaiting caller's thread is not blocked. The wait lasts until
        /// the step in progress returns, because steps see the signal only at their own checks.
        /// </summary>
        public static async Task StopAsync()
        {
            _shutdownEvent.Set(); // Signal to stop
            MyFunctions.AddPurMessage("Thread stopping...");
            await Task.Run(() => _thread.Join()); // Wait for the thread to stop
            MyFunctions.AddPurMessage("Thread stopped");
        }
    }
}
