/*
 * Hosts the main application window: it shows persisted job, order, label and export ID lists, a
 * dashboard of user messages, the configuration inputs and a tray icon. The constructor subscribes
 * the window as an observer of the automation controller and starts two WinForms timers. The
 * 3-second timer rebuilds the polling and log lists from Settings collections. The 1-second timer
 * advances the progress bar until the automation tick event resets it. Observer notifications flow
 * through AddUserMessageToListBox, which validates each message and marshals it onto the UI thread
 * into an ObservableCollection that the delete, clear and open-file commands later search and
 * edit.
 */
using calsaRa.Controller;
using calsaRa.Model.alneTro.Api.Fileimport;
using calsaRa.Model.SettingMapping;
using calsaRa.Properties;
using calsaRa.ViewModel;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Application = System.Windows.Application;
using Timer = System.Windows.Forms.Timer;
using ListBoxItemData = calsaRa.ViewModel.ListBoxItemData;

namespace calsaRa.View
{
    /// <summary>
    ///     Interaction logic for StartWindow.xaml
    /// </summary>
    public partial class StartWindow : Window, IObserver<ObserverableData>
    {
        /// <summary>
        /// Shared singleton controller that every settings, tab, file and automation call in this
        /// window goes through.
        /// </summary>
        private MainWindowController _mainWindowController;
        /// <summary>
        /// Fires every 3000 ms on the UI message loop and runs RefreshTick to rebuild the list
        /// boxes from Settings.
        /// </summary>
        private Timer _Timer_ListBoxes;
        /// <summary>
        /// Fires every 1000 ms and drives the next-file-push progress bar through
        /// DashboardRefreshTick.
        /// </summary>
        private Timer _Timer_Dashboard;

        /// <summary>
        /// Set by AutomatationTick when the automation controller raises its elapsed event, and
        /// cleared by the next DashboardRefreshTick, which restarts the progress bar.
        /// </summary>
        private bool _AutomatationTickElapsed;
        /// <summary>
        /// Becomes true after the first logo attempt, whether or not the download succeeded, so the
        /// logo is requested at most once per window.
        /// </summary>
        private bool _logo_loaded;
        /// <summary>
        /// Prebuilt menu icons that AutomatationStartStop swaps onto the start/stop menu item, so
        /// no new controls are created on each toggle.
        /// </summary>
        private UserControl _UserControl_Play;
        private UserControl _UserControl_Stop;

        private List<ListBoxItemData.UserMessage> _List_UserMessages;

        /// <summary>
        /// Passes the automation duration straight through from the controller.
        /// </summary>
        public int AutomatationDuration => _mainWindowController.AutomatationDuration;

        /// <summary>
        /// When false, every dashboard tick forces the progress bar back to zero.
        /// </summary>
        public bool DoProgressBarTick { get; private set; }

        /// <summary>
        /// Kept hidden until the window is minimised, then used to restore it.
        /// </summary>
        private System.Windows.Forms.NotifyIcon _TrayIcon;

        public StartWindow()
        {
            // Set before any Properties.Resources strings are read, so the resource lookups
            // resolve against the de-DE culture.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("de-DE");

            _mainWindowController = MainWindowController.instance;
            // The handler only raises a flag; the progress bar reacts to it on the next dashboard
            // tick.
            AutomatationController.instance.AutomatationTickElapsed += AutomatationTick;

            string _currentVersion =
                FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            LogController.Log("Current Software Version: " + _currentVersion);

            // Makes connections that go through the .NET Framework web stack in this process
            // negotiate TLS 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            _List_UserMessages = new List<ListBoxItemData.UserMessage>();

            // From here on, OnNext receives status results and user messages from the automation
            // controller.
            AutomatationController.instance.Subscribe(this);
            _mainWindowController.SetListBoxNeedsRefresh(ListBox_JobId);
            _mainWindowController.SetListBoxNeedsRefresh(ListBox_OrderId);
            _mainWindowController.SetListBoxNeedsRefresh(ListBox_LabelUrls);
            _mainWindowController.SetListBoxNeedsRefresh(ListBox_LogEntries);

            InitializeComponent();

            // Fills the lists at once, so the user does not wait for the first 3-second tick; the
            // list boxes exist only after InitializeComponent.
            RefreshTick(null, null);

            // Both icon controls must exist before AutomatationStartStop below assigns one of them
            // to the menu item.
            _UserControl_Play = new UserControl();
            _UserControl_Play.SetValue(ContentProperty, FindResource("Path_Menu_Play"));
            _UserControl_Play.SetValue(MarginProperty, FindResource("Margins-MenuItem-Image"));
            
            _UserControl_Stop = new UserControl();
            _UserControl_Stop.SetValue(ContentProperty, FindResource("Path_Menu_Stop"));
            _UserControl_Stop.SetValue(MarginProperty, FindResource("Margins-MenuItem-Image"));

            
            // Starts invisible; Window_MinimizeToTray shows it and its click handler restores the
            // window.
            _TrayIcon = new System.Windows.Forms.NotifyIcon
            {
                Icon = Properties.Resources.alneTro_Ball,
                Text = @"alneTro PrintSoftware",
                Visible = false
            };
            _TrayIcon.Click += Window_OpenFromTray;

            // Outside debug mode, automation is toggled on at launch and the progress bar is set
            // to tick. In debug mode automation stays off and the bar stays at zero.
            if (!_mainWindowController.IsDebugEnabled)
            {
                AutomatationStartStop(null, null);
                DoProgressBarTick = true;
            }
            else
            {
                DoProgressBarTick = false;
            }

            // A System.Windows.Forms.Timer raises Tick on the creating thread's message loop, so
            // the refresh handlers can touch WPF controls directly.
            _Timer_ListBoxes = new Timer();
            _Timer_ListBoxes.Interval = 3000;
            _Timer_ListBoxes.Tick += RefreshTick;
            _Timer_ListBoxes.Start();

            _Timer_Dashboard = new Timer();
            _Timer_Dashboard.Interval = 1000;
            _Timer_Dashboard.Tick += DashboardRefreshTick;
            _Timer_Dashboard.Start();

            // Hands five theme colours from the window resources to the automation controller, in
            // the order blue, grey, green, orange, red.
            AutomatationController.instance.MiddlewareColors(
                (Color) FindResource("Gartenia-Blue-01"),
                (Color) FindResource("Gartenia-Grey-03"),
                (Color) FindResource("Gartenia-Green-01"),
                (Color) FindResource("Gartenia-Orange-01"),
                (Color) FindResource("Gartenia-Red-01"));

            //
            // check if settings requires Update
            //
            Settings.Default.Upgrade();
        }

        /// <summary>
        /// Runs on whatever thread the automation controller raises the event from; it only sets a
        /// flag, which the UI-thread dashboard tick reads.
        /// </summary>
        private void AutomatationTick(object sender, ElapsedEventArgs e)
        {
            _AutomatationTickElapsed = true;
        }

        /// <summary>
        /// Rebuilds all polling lists and the log list; each refresh skips itself while automation
        /// is in progress.
        /// </summary>
        private void RefreshTick(object sender, EventArgs e)
        {
            RefreshJobIdListBox();
            RefreshOrderIdListBox();
            RefreshLabelUrlListBox();
            RefreshLogsListBox();
            RefreshOrderExportOrderIdListBox();
        }

        /// <summary>
        /// Progress is counted in timer milliseconds. With a 1000 ms interval the bar reads 1000,
        /// 2000, 3000 on successive ticks. After an automation tick it drops back to 1000 instead
        /// of adding another interval.
        /// </summary>
        private void DashboardRefreshTick(object sender, EventArgs e)
        {
            if (DoProgressBarTick)
            {
                // Only a Timer sender advances the bar, because its Interval is the step size; any
                // other sender leaves the bar unchanged.
                var timer = sender as Timer;
                if (timer != null)
                {
                    if (_AutomatationTickElapsed)
                    {
                        ProgressBar_Automatation_NextFilePush.Value = timer.Interval;
                        _AutomatationTickElapsed = false;
                    }
                    else
                    {
                        ProgressBar_Automatation_NextFilePush.Value += timer.Interval;
                    }
                }
            }
            else
            {
                ProgressBar_Automatation_NextFilePush.Value = 0;
            }
        }

        /// <summary>
        /// The list box is null before InitializeComponent has run, which is the case during the
        /// constructor's SetListBoxNeedsRefresh calls. The list is also left alone while automation
        /// is running.
        /// </summary>
        public void RefreshJobIdListBox()
        {
            var items = new List<ListBoxItemData.JobId>();

            if (ListBox_JobId == null) return;
            if (_mainWindowController.IsAutomatationInProgress()) return;

            // A plain List<T> raises no change notifications, so ItemsSource is cleared and then
            // reassigned to force the ListBox to rebind to the new list.
            ListBox_JobId.ItemsSource = null;
            // A missing collection is replaced in Settings.Default by an empty one, so the loop
            // and later readers never see null; nothing is saved here.
            if (Settings.Default.Data_Job_Ids_Processing == null)
                Settings.Default.Data_Job_Ids_Processing = new System.Collections.Specialized.StringCollection();

            foreach (var job_id in Settings.Default.Data_Job_Ids_Processing)
            {
                items.Add(new ListBoxItemData.JobId {Title = "Job ID:", Value = job_id, IsShowDeleteIcon = true});
            }

            ListBox_JobId.ItemsSource = items;
        }

        /// <summary>
        /// Same pattern as RefreshJobIdListBox, reading the processing order IDs.
        /// </summary>
        public void RefreshOrderIdListBox()
        {
            if (ListBox_OrderId == null) return;
            if (_mainWindowController.IsAutomatationInProgress()) return;

            var items = new List<ListBoxItemData.OrderId>();

            ListBox_OrderId.ItemsSource = null;
            if (Settings.Default.Data_Order_Ids_Processing == null)
                Settings.Default.Data_Order_Ids_Processing = new System.Collections.Specialized.StringCollection();

            foreach (var order_id in Settings.Default.Data_Order_Ids_Processing)
            {
                items.Add(new ListBoxItemData.OrderId {Title = "Order ID:", Value = order_id, IsShowDeleteIcon = true});
            }

            ListBox_OrderId.ItemsSource = items;
        }

        /// <summary>
        /// Same pattern, listing open label URLs from Data_Label_Url_Open.
        /// </summary>
        public void RefreshLabelUrlListBox()
        {
            if (ListBox_LabelUrls == null) return;
            if (_mainWindowController.IsAutomatationInProgress()) return;

            var items = new List<ListBoxItemData.Label>();

            ListBox_LabelUrls.ItemsSource = null;
            if (Settings.Default.Data_Label_Url_Open == null)
                Settings.Default.Data_Label_Url_Open = new System.Collections.Specialized.StringCollection();

            foreach (var url in Settings.Default.Data_Label_Url_Open)
            {
                items.Add(new ListBoxItemData.Label {Title = "Label:", Value = url, IsShowDeleteIcon = true});
            }

            ListBox_LabelUrls.ItemsSource = items;
        }

        /// <summary>
        /// Same pattern for the order IDs awaiting shipment data. It reuses the OrderId item type,
        /// so the delete command distinguishes this list by its source ListBox.
        /// </summary>
        public void RefreshOrderExportOrderIdListBox()
        {
            if (ListBox_OrderExportOrderIds == null) return;
            if (_mainWindowController.IsAutomatationInProgress()) return;

            var items = new List<ListBoxItemData.OrderId>();

            ListBox_OrderExportOrderIds.ItemsSource = null;
            if (Settings.Default.Data_Order_Ids_ShipmentData == null)
                Settings.Default.Data_Order_Ids_ShipmentData = new System.Collections.Specialized.StringCollection();

            foreach (var order_id in Settings.Default.Data_Order_Ids_ShipmentData)
            {
                items.Add(new ListBoxItemData.OrderId {Title = "Order ID:", Value = order_id, IsShowDeleteIcon = true});
            }

            ListBox_OrderExportOrderIds.ItemsSource = items;
        }

        [Obsolete("This method is marked as deprecated/obsolete, because we dont need to refresh the lsitbox itself anymore. Please Have a look at the implementation aroudn add/delete usermessages to its listbox.",
                    error: true)]
        public void RefreshUserMessagesListBox()
        {
            if (ListBox_UserMessages == null) return;
            if (_List_UserMessages == null) return;
            if (_mainWindowController.IsAutomatationInProgress()) return;
        }

        /// <summary>
        /// Fills Items directly rather than ItemsSource and prefixes each entry with "&gt; ".
        /// </summary>
        public void RefreshLogsListBox()
        {
            if (ListBox_LogEntries == null) return;
            if (_mainWindowController.IsAutomatationInProgress()) return;

            ListBox_LogEntries.Items.Clear();
            if (Settings.Default.Log_AllEntries == null)
                Settings.Default.Log_AllEntries = new System.Collections.Specialized.StringCollection();

            // The entries are copied to an array and reversed so the newest (last stored) entry is
            // on top: stored [a, b, c] shows "> c", "> b", "> a".
            var entries = new string[Settings.Default.Log_AllEntries.Count];
            Settings.Default.Log_AllEntries.CopyTo(entries, 0);

            foreach (var entry in entries.Reverse())
            {
                ListBox_LogEntries.Items.Add("> " + entry);
            }
        }

        /// <summary>
        /// Unlocks the Polling and Dashboard tabs only when the controller reports a complete
        /// configuration. Otherwise it locks them and selects the Configuration tab. SaveSettings
        /// calls it after every change, so the tabs follow the inputs live.
        /// </summary>
        private void CheckConfiguration(object sender, EventArgs e)
        {
            if (_mainWindowController.IsConfigurationCompleted)
            {
                _mainWindowController.EnableTab(PollingTab);
                _mainWindowController.EnableTab(DashboardTab);

                if (!_logo_loaded)
                {
                    var baseUrl = Settings.Default.API_URL.Replace("/index.php/", "/");
                    var logo = _mainWindowController.getCompanyLogo($"{baseUrl}/logo/logo.jpg");

                    // A null logo from the controller means the download gave no image, so the
                    // bundled icon is shown instead.
                    if (logo == null)
                    {
                        CompanyLogo_Customer.Source = new BitmapImage(new Uri("Assets\\AlneTro.ico", UriKind.Relative));
                    }
                    else
                    {
                        CompanyLogo_Customer.Source = logo;
                    }
                    _logo_loaded = true;
                }
            }
            else
            {
                _mainWindowController.EnableTab(PollingTab, false);
                _mainWindowController.EnableTab(DashboardTab, false);
                ConfigurationTab.IsSelected = true;
            }
        }

        /// <summary>
        /// Runs the configuration check once the tab control has loaded, so a fresh install lands
        /// on the Configuration tab.
        /// </summary>
        private void LoadedTabs(object sender, RoutedEventArgs e)
        {
            CheckConfiguration(sender, e);
        }

        private void InitTabs(object sender, EventArgs e)
        {
            _mainWindowController.EnableTab(ConfigurationTab);
        }

        /// <summary>
        /// The controller reads every setting straight from these controls. This is why folder
        /// picking writes the chosen path into the label first and then calls this method.
        /// </summary>
        private void SaveSettings(object sender, RoutedEventArgs e)
        {
            _mainWindowController.SaveSettings(InputFolderLabel, OutputFolderLabel, SettingsAutoprint,
                PrinterSelection, PageFormat,
                SettingsApiUrl, SettingsApiKey, SettingsApiUsername,
                SettingsApiPassword, ImportProfile, ExportProfile, 
                SettingsIsShowAllUserMessages);
            CheckConfiguration(sender, e);
        }

        /// <summary>
        /// Preselects the stored default printer; if several entries match, the last one stays
        /// selected. The flag is set after the preselection, so PrinterSelection_SelectionChanged
        /// does not save during initialisation.
        /// </summary>
        private void PrinterSelection_Initialized(object sender, EventArgs e)
        {
            // The items are cast to string in the loop, so this combo box must hold printer names
            // as strings.
            var combobox = (ComboBox) sender;
            if (combobox.Items.Count > 0)
            {
                foreach (string printer_name in combobox.Items)
                {
                    if (printer_name == Settings.Default.DefaultPrinter)
                    {
                        combobox.SelectedItem = printer_name;
                    }
                }
            }

            _mainWindowController.IsPrinterSelectionCheckboxInitialized = true;
        }

        /// <summary>
        /// Hooked to a window state change; only the minimised state hides the window and shows the
        /// tray icon.
        /// </summary>
        private void Window_MinimizeToTray(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
            {
                _TrayIcon.Visible = true;
                Hide();
            }
        }

        /// <summary>
        /// Show must come first, because the window was hidden on minimise; the state is then
        /// restored to Normal.
        /// </summary>
        private void Window_OpenFromTray(object sender, EventArgs e)
        {
            Show();
            _TrayIcon.Visible = false;
            WindowState = WindowState.Normal;
        }

        #region MenuButton

        /// <summary>
        /// The controller toggles automation and returns the new state. AUTOMATATION_START means it
        /// is now running, so the menu offers Stop and the progress bar ticks. Any other state
        /// offers Start and stops the bar.
        /// </summary>
        private void AutomatationStartStop(object sender, RoutedEventArgs e)
        {
            switch (_mainWindowController.AutomatationStartStop())
            {
                case AutomatationController.state.AUTOMATATION_START:
                    AutomatationStartStopMenuItem.Icon = _UserControl_Stop;
                    AutomatationStartStopMenuItem.Header = Properties.Resources.Menu_Item_Automatation_Stop;
                    DoProgressBarTick = true;
                    break;

                default:
                    AutomatationStartStopMenuItem.Icon = _UserControl_Play;
                    AutomatationStartStopMenuItem.Header = Properties.Resources.Menu_Item_Automatation_Start;
                    DoProgressBarTick = false;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Same preselection as the printer list, except that the items are ListBoxItems compared
        /// by Content with the stored DefaultPageFormat.
        /// </summary>
        private void PageFormat_Initialized(object sender, EventArgs e)
        {
            var combobox = (ComboBox) sender;
            if (combobox.Items.Count > 0)
            {
                foreach (ListBoxItem page_format in combobox.Items)
                {
                    if (page_format.Content.Equals(Settings.Default.DefaultPageFormat))
                    {
                        combobox.SelectedItem = page_format;
                    }
                }
            }

            _mainWindowController.IsPageFormatSelectionCheckboxInitialized = true;
        }

        /// <summary>
        /// Each key release strips whitespace and saves at once, so settings are persisted while
        /// typing.
        /// </summary>
        private void SettingsInput_ApiUrl_Keyup(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // kill all spaces
            RemoveInvalidSpacesFromTextBox((TextBox) sender);
            SaveSettings(sender, e);
        }

        private void SettingsInput_ApiKey_Keyup(object sender, KeyEventArgs e)
        {
            // kill all spaces
            RemoveInvalidSpacesFromTextBox((TextBox) sender);
            SaveSettings(sender, e);
        }

        private void SettingsInput_ApiUsername_Keyup(object sender, KeyEventArgs e)
        {
            // kill all spaces
            RemoveInvalidSpacesFromTextBox((TextBox) sender);
            SaveSettings(sender, e);
        }

        /// <summary>
        /// The password is saved as typed; unlike the other inputs, its whitespace is kept.
        /// </summary>
        private void SettingsInput_ApiPassword_Keyup(object sender, KeyEventArgs e)
        {
            SaveSettings(sender, e);
        }

        private void SettingsInput_ImportProfile_Keyup(object sender, KeyEventArgs e)
        {
            // kill all spaces
            RemoveInvalidSpacesFromTextBox((TextBox) sender);
            SaveSettings(sender, e);
        }

        private void SettingsInput_ExportProfile_Keyup(object sender, KeyEventArgs e)
        {
            // kill all spaces
            RemoveInvalidSpacesFromTextBox((TextBox) sender);
            SaveSettings(sender, e);
        }

        /// <summary>
        /// Saving is suppressed until PageFormat_Initialized has applied the stored selection, so
        /// initialising the combo box does not write settings back.
        /// </summary>
        private void PageSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_mainWindowController.IsPageFormatSelectionCheckboxInitialized)
            {
                SaveSettings(sender, e);
            }
        }

        private void PrinterSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_mainWindowController.IsPrinterSelectionCheckboxInitialized)
            {
                SaveSettings(sender, e);
            }
        }

        /// <summary>
        /// \s matches spaces, tabs and line breaks, so "abc def\t" becomes "abcdef"; the IgnoreCase
        /// option has no effect on this pattern.
        /// </summary>
        private void RemoveInvalidSpacesFromTextBox(TextBox textbox)
        {
            if (textbox != null)
            {
                var regex = new Regex(@"\s", RegexOptions.IgnoreCase);
                textbox.Text = regex.Replace(textbox.Text, "");
            }
        }

        /// <summary>
        /// One handler serves both folder buttons and tells them apart by comparing
        /// e.OriginalSource with PickInputFolder. The dialog opens at the folder currently stored
        /// for that side.
        /// </summary>
        private void PickFolder(object sender, RoutedEventArgs e)
        {
            var folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (e.OriginalSource == PickInputFolder)
            {
                folderDialog.SelectedPath = Settings.Default.InputFolder;
            }
            else
            {
                folderDialog.SelectedPath = Settings.Default.OutputFolder;
            }

            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Label label;
                string path = folderDialog.SelectedPath;
                if (e.OriginalSource == PickInputFolder)
                {
                    // Choosing the current output folder as input makes the controller create an
                    // "input" subfolder and use that path instead, keeping the two folders apart.
                    // For example, with output C:\Data, picking C:\Data for input yields the path
                    // CreateSubfolder returns for C:\Data and "input".
                    if (Settings.Default.OutputFolder == folderDialog.SelectedPath)
                    {
                        path = _mainWindowController.CreateSubfolder(folderDialog.SelectedPath, "input");
                    }
                    label = InputFolderLabel;
                }
                else
                {
                    // Mirror case: picking the current input folder as output uses an "output"
                    // subfolder of it.
                    if (Settings.Default.InputFolder == folderDialog.SelectedPath)
                    {
                        path = _mainWindowController.CreateSubfolder(folderDialog.SelectedPath, "output");
                    }
                    label = OutputFolderLabel;
                }
                label.Content = path;
                SaveSettings(sender, e);
            }
        }

        private void LogTab_ExportButtonClick(object sender, RoutedEventArgs e)
        {
            _mainWindowController.ExportLogs();
        }

        private void UrlLink_Customer_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var uri = new Uri(Settings.Default.API_URL);
            var url = uri.Scheme + "://" + uri.Host;
            foreach (var segment in uri.Segments)
            {
                if (segment.Contains("index.php"))
                {
                    break;
                }
                url += segment;
            }

            Process.Start(url);
        }

        private void UrlLink_Manufacturer_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(Properties.Resources.UrlLink_Manufacturer);
        }

        private void UrlLink_Product_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(Properties.Resources.UrlLink_Product);
        }
        /// <summary>
        /// Reuses the mouse-up handler, which ignores both of its arguments.
        /// </summary>
        private void UrlLink_Product_Click(object sender, RoutedEventArgs e)
        {
            UrlLink_Product_MouseUp(e,null);
        }
        private void UrlLink_OnlineHelp_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(Properties.Resources.UrlLink_OnlineHelp);
        }

        /// <summary>
        /// Removes messages one by one through DeleteEntryFromUserMessages. Each pass looks up the
        /// UniqueId of item 0, and the first match is item 0 itself, so every pass shrinks the
        /// collection by one and the loop ends.
        /// </summary>
        private void Clear_Dashboard_Click(object sender, RoutedEventArgs e)
        {
            // ItemsSource is either null or the ObservableCollection set by
            // AddEntryToUserMessages, so this cast matches what this window assigns.
            var UserMessages = (System.Collections.ObjectModel.ObservableCollection<ListBoxItemData.UserMessage>)ListBox_UserMessages.ItemsSource;
            if (UserMessages == null) return;

            while (UserMessages.Count > 0)
            {
                DeleteEntryFromUserMessages(UserMessages[0].UniqueId);
            }
        }

        [Obsolete("This method is marked as deprecated/obsolete. We now use a differnet approach to remove entries (see [misused] ApplicationCommands).",
                    error: true)]
        private void ListBox_JobId_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #region ListBox_Dashboard

        /// <summary>
        /// Walks up from the clicked button through Grid and StackPanel to the first child
        /// UserControl of the message template, then reads the message id from its tooltip. An
        /// unparsable tooltip gives 0.
        /// </summary>
        private void ListBox_DataTemplate_UserMessages_MessageDeleteButton_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var usercontrol = (UserControl)(((StackPanel)((Grid)((Button)e.OriginalSource).Parent).Parent).Children[0]);
            int hash;
            Int32.TryParse(usercontrol.ToolTip.ToString(), out hash);
            DeleteUserMessageFromListBox(hash);
        }
        /// <summary>
        /// Walks the same Button, Grid, StackPanel, UserControl chain and checks each type first. A
        /// UserMessage data context is enabled only when its UniqueId is greater than 0. Without
        /// one, the command is enabled only if the tooltip parses as an integer.
        /// </summary>
        private void ListBox_DataTemplate_UserMessages_MessageDeleteButton_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.OriginalSource is Button)
            {
                if (((Button)e.OriginalSource).Parent is Grid)
                {
                    if (((Grid)((Button)e.OriginalSource).Parent).Parent is StackPanel)
                    {
                        var stackpanel = ((StackPanel)((Grid)((Button)e.OriginalSource).Parent).Parent);
                        if (stackpanel.Children[0] is UserControl)
                        {
                            var usercontrol = (UserControl)(stackpanel.Children[0]);
                            if (usercontrol.DataContext is ListBoxItemData.UserMessage)
                            {
                                int val = ((ListBoxItemData.UserMessage)usercontrol.DataContext).UniqueId;
                                e.CanExecute = val > 0;
                            }
                            else
                            {
                                int trash;
                                e.CanExecute = Int32.TryParse(usercontrol.ToolTip.ToString(), out trash);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses Filename as a full path if it exists (FileTypeRequest.NONE). Otherwise it resolves
        /// the name inside the retrieved-files output folder, then opens Explorer with that file
        /// selected.
        /// </summary>
        private void ListBox_DataTemplate_UserMessages_FileOpenButton_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var usercontrol = ((UserControl)((StackPanel)((Grid)((Button)e.OriginalSource).Parent).Parent).Children[0]);
            var filename = ((ListBoxItemData.UserMessage)usercontrol.DataContext).Filename;

            string path = null;
            if (_mainWindowController.FileExists(FileTypeRequest.NONE, ((ListBoxItemData.UserMessage)usercontrol.DataContext).Filename))
            {
                path = filename;
            }
            else
            {
                path = _mainWindowController.GetFullFilename(FileTypeRequest.OUTPUT_RETRIEVED_FILES, ((ListBoxItemData.UserMessage)usercontrol.DataContext).Filename);
            }

            //The comma after select is not a typo.
            var argument = "/select, \"" + path + "\"";

            // A failed Explorer launch is only logged, so the dashboard keeps running.
            try
            {
                Process.Start("explorer.exe", argument);
            }
            catch (Exception exception)
            {
                LogController.Log("Failed to open File: " + exception.Message +
                                        " Trace:" + exception.StackTrace);
            }
        }
        /// <summary>
        /// Enables the open button only if the file exists as given or in the retrieved-files
        /// output folder; in every other case CanExecute stays at its default false.
        /// </summary>
        private void ListBox_DataTemplate_UserMessages_FileOpenButton_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.OriginalSource is Button)
            {
                if (((Button)e.OriginalSource).Parent is Grid)
                {
                    if (((Grid)((Button)e.OriginalSource).Parent).Parent is StackPanel)
                    {
                        var stackpanel = ((StackPanel)((Grid)((Button)e.OriginalSource).Parent).Parent);
                        if (stackpanel.Children[0] is UserControl)
                        {
                            var usercontrol = (UserControl)(stackpanel.Children[0]);
                            if (usercontrol.DataContext is ListBoxItemData.UserMessage)
                            {
                                if (_mainWindowController.FileExists(FileTypeRequest.NONE, ((ListBoxItemData.UserMessage)usercontrol.DataContext).Filename))
                                {
                                    e.CanExecute = true;
                                }
                                else if (_mainWindowController.FileExists(FileTypeRequest.OUTPUT_RETRIEVED_FILES, ((ListBoxItemData.UserMessage)usercontrol.DataContext).Filename))
                                {
                                    e.CanExecute = true;
                                }

                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The source ListBox and the data-context item type together choose which collection the
        /// value is removed from. OrderId items appear in two lists, so the source decides between
        /// RemoveOrderId and RemoveOrderIdForShipmentData. The visible list is not rebuilt here but
        /// by the next RefreshTick.
        /// </summary>
        private void ListBox_DataTemplate_Polling_ListElement_DeleteButton_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var DataContextData = ((Button)e.OriginalSource).DataContext;
            if (e.Source.Equals(ListBox_JobId) && DataContextData is ListBoxItemData.JobId)
            {
                DataController.instance.RemoveJobId(((ListBoxItemData.Default)DataContextData).Value);
            }
            else if (e.Source.Equals(ListBox_OrderId) && DataContextData is ListBoxItemData.OrderId)
            {
                DataController.instance.RemoveOrderId(((ListBoxItemData.Default)DataContextData).Value);
            }
            else if (e.Source.Equals(ListBox_LabelUrls) && DataContextData is ListBoxItemData.Label)
            {
                DataController.instance.RemoveLabelUrl(((ListBoxItemData.Default)DataContextData).Value);
            }
            else if (e.Source.Equals(ListBox_OrderExportOrderIds) && DataContextData is ListBoxItemData.OrderId)
            {
                DataController.instance.RemoveOrderIdForShipmentData(((ListBoxItemData.Default)DataContextData).Value);
            }
        }
        /// <summary>
        /// Enabled only for a button inside a ListBox that has a data context; otherwise CanExecute
        /// stays false.
        /// </summary>
        private void ListBox_DataTemplate_Polling_ListElement_DeleteButton_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Source is ListBox)
                if (e.OriginalSource is Button)
                    if(((Button)e.OriginalSource).DataContext != null)
                        e.CanExecute = true;
            
        }
        #region ListBox_Dashboard-IObserver

        /// <summary>
        /// One notification may carry both parts; the status result is handled before the plain
        /// message.
        /// </summary>
        public void OnNext(ObserverableData data)
        {
            if (data.StatusResult != null)
            {
                OnNext_StatusResult(data.StatusResult);
            }
            if(data.MessageData != null)
            {
                OnNext_UserMessage(data.MessageData);
            }
        }
        /// <summary>
        /// Messages pushed as MessageData always get a delete icon and carry their filename for the
        /// open-file command.
        /// </summary>
        public void OnNext_UserMessage(UserMessageData result)
        {
            AddUserMessageToListBox(result.Color, result.Type, result.Message, result.Title, true,result.Filename);
        }
        /// <summary>
        /// A message is listed when its visible flag is set and is true, or the show-all setting is
        /// on, its type maps to a "#"-prefixed hex colour, and its text is non-empty. A shown
        /// message that fails the colour or text check logs "will not be displayed". A hidden
        /// message, or one with a null flag, logs "could not be displayed". Every non-null message
        /// is logged afterwards.
        /// </summary>
        public void OnNext_StatusResult(StatusResponse result)
        {
            if (result == null) return;
            if (result.result != null)
            {
                var _DefaultResponseResult = result.result;
                if (_DefaultResponseResult.messages != null)
                {
                    foreach (var msg in _DefaultResponseResult.messages)
                    {
                        if (msg == null)
                        {
                            LogController.Log("Order Status UserMessage was empty!");
                            continue;
                        }
                        // check color hex code + message not null + message length != 0
                        if (msg.visible != null && ((bool)msg.visible || Settings.Default.IsShowAllUserMessages)
                            && IsHexString(GetResourceColor(msg.type_enum).ToString()) && msg.text != null && msg.text.Length > 0)
                        {
                            AddUserMessageToListBox(GetResourceColor(msg.type_enum), msg.type_enum, msg.text, msg.title);
                        }
                        else if (msg.visible != null && ((bool)msg.visible || Settings.Default.IsShowAllUserMessages))
                        {
                            LogController.Log("UserMessage will not be displayed.");
                        }
                        else
                        {
                            LogController.Log("UserMessage could not be displayed.");
                        }

                        LogController.Log("Order Status UserMessage was: " + msg.ToString());
                    }
                }
                // A result file becomes a dashboard entry only when the controller reports it was
                // stored, so the open-file command can find it.
                if (_DefaultResponseResult.resultfile != null)
                {
                    var resultfile = _DefaultResponseResult.resultfile;
                    if (_mainWindowController.StoreRetrievedFile(resultfile) == true)
                    {
                        AddUserMessageToListBox(GetResourceColor(resultfile.type_enum), resultfile.type_enum,
                            resultfile.text, resultfile.title,
                            true , resultfile.filename);
                    }
                }
            }
        }
        /// <summary>
        /// A missing or empty title becomes the first 30 characters of the text plus "...". A
        /// 45-character text yields 30 characters and "...", while a 10-character text yields the
        /// whole text and "...". The colour is stored as its string form, such as "#FF0080FF".
        /// </summary>
        public void AddUserMessageToListBox(Color color, DefaultResponseResultMessageType type, string text,
                                            string title = null, bool show_delete_icon = false, string filename = null)
        {
            if (title == null || title.Length == 0)
            {
                // Set Title to the first 30 sign of the message
                title = text.Substring(0, Math.Min(text.Length, 30)) + "...";
            }

            AddUserMessageToListBox(new ListBoxItemData.UserMessage {Color = color.ToString(), Type = type, Title = title, Value = text, IsShowDeleteIcon = show_delete_icon, Filename = filename});
        }
        /// <summary>
        /// Rejects null messages, colours not written as "#" plus hex digits, and empty text or
        /// title, logging the message instead. Accepted messages are added through
        /// Dispatcher.Invoke, which runs AddEntryToUserMessages on the list box's UI thread and
        /// blocks the caller until it is done.
        /// </summary>
        private void AddUserMessageToListBox(ListBoxItemData.UserMessage message)
        {
            if (message != null && IsHexString(message.Color) && message.Value != null &&
                message.Value.Length > 0 && message.Title != null && message.Title.Length > 0)
            {
                ListBox_UserMessages.Dispatcher.Invoke(new AddToUserMessagesListBox(AddEntryToUserMessages), message);
            }
            else
            {
                var message_string = "";
                if(message !=null)
                    message_string = message.ToString();
                LogController.Log("Could not add a UserMessage! " + message_string);
            }
        }
        /// <summary>
        /// Typed delegates so Dispatcher.Invoke can pass the message or id as its single argument.
        /// </summary>
        public delegate void AddToUserMessagesListBox(ListBoxItemData.UserMessage um);

        /// <summary>
        /// Marshals the removal onto the UI thread, so it can be called from the command handler or
        /// any other thread.
        /// </summary>
        public void DeleteUserMessageFromListBox(int hash)
        {
            ListBox_UserMessages.Dispatcher.Invoke(new RemoveFromUserMessagesListBox(DeleteEntryFromUserMessages), hash);
        }
        public delegate void RemoveFromUserMessagesListBox(int hash);

        /// <summary>
        /// Removes only the first message whose UniqueId equals hash; an unknown id or a missing
        /// collection leaves the list unchanged.
        /// </summary>
        private void DeleteEntryFromUserMessages(int hash)
        {
            ListBoxItemData.UserMessage selectedUserMessage = null;
            var UserMessages = (System.Collections.ObjectModel.ObservableCollection<ListBoxItemData.UserMessage>)ListBox_UserMessages.ItemsSource;
            if (UserMessages == null) return;
            foreach (ListBoxItemData.UserMessage um in UserMessages)
            {
                if (um.UniqueId == hash)
                {
                    selectedUserMessage = um;
                    break;
                }
            }
            if (selectedUserMessage != null)
            {
                UserMessages.Remove(selectedUserMessage);
            }
            
        }
        /// <summary>
        /// The collection is created lazily on the first message, and new messages are inserted at
        /// index 0, so the newest message is shown first.
        /// </summary>
        private void AddEntryToUserMessages(ListBoxItemData.UserMessage userMessage)
        {
            var UserMessages = (System.Collections.ObjectModel.ObservableCollection<ListBoxItemData.UserMessage>)ListBox_UserMessages.ItemsSource;
            
            if(UserMessages == null)
                UserMessages = new System.Collections.ObjectModel.ObservableCollection<ListBoxItemData.UserMessage>();

            UserMessages.Insert(0,userMessage);
            ListBox_UserMessages.ItemsSource = UserMessages;
        }
        
        /// <summary>
        /// Errors and completion from the automation controller are ignored; the window stays
        /// subscribed until it closes.
        /// </summary>
        public void OnError(Exception error)
        {
        }

        public void OnCompleted()
        {
        }
        #endregion

        #region Helper Fuctions

        private Color GetResourceColor(DefaultResponseResultMessageType type)
        {
            return AutomatationController.instance.GetResourceColor(type);
        }

        /// <summary>
        /// With the default leading_hashtag, "#FF00A0FF" matches but "FF00A0FF" does not; with
        /// false, the reverse holds. Any non-empty run of hex digits passes, whatever its length.
        /// </summary>
        private bool IsHexString(string hexadecimal, bool leading_hashtag = true)
        {
            if (leading_hashtag == true)
                return Regex.IsMatch(hexadecimal, @"^\#[0-9a-fA-F]+$");
            return Regex.IsMatch(hexadecimal, @"^[0-9a-fA-F]+$");
        }

        #endregion

        /// <summary>
        /// Closing asks for confirmation only if an ERROR, TRANSITIONAL or NONE message is still
        /// listed. Any answer other than Yes cancels the close; other message types never block it.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (ListBox_UserMessages.Items != null && ListBox_UserMessages.Items.Count > 0)
            {
                bool error_messages_exists = false;
                foreach (var item in ListBox_UserMessages.Items)
                {
                    if (item is ListBoxItemData.UserMessage)
                    {
                        var usmg = (ListBoxItemData.UserMessage)item;
                        if (usmg.Type == DefaultResponseResultMessageType.ERROR ||
                            usmg.Type == DefaultResponseResultMessageType.TRANSITIONAL ||
                            usmg.Type == DefaultResponseResultMessageType.NONE)
                        {
                            error_messages_exists = true;
                            break;
                        }
                    }
                }
                if (error_messages_exists == true)
                {
                    var result = System.Windows.MessageBox.Show(Properties.Resources.MessageBox_Closing_Text, Properties.Resources.MessageBox_Closing_Title, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                    if (result != MessageBoxResult.Yes)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Three overloads with different argument types let the same select-all behaviour be wired
        /// to events with these handler signatures.
        /// </summary>
        private void SettingsInput_ApiPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectTextInsideBox(sender);
        }

        private void SettingsInput_ApiPassword_GotFocus(object sender, MouseEventArgs e)
        {
            SelectTextInsideBox(sender);
        }

        private void SettingsInput_ApiPassword_GotFocus(object sender, DependencyPropertyChangedEventArgs e)
        {
            SelectTextInsideBox(sender);
        }

        /// <summary>
        /// Selects all text for a TextBox or PasswordBox; any other sender is ignored.
        /// </summary>
        private void SelectTextInsideBox(object sender)
        {
            if (sender is TextBox)
            {
                ((TextBox)sender).SelectAll();
            }
            if (sender is PasswordBox)
            {
                ((PasswordBox)sender).SelectAll();
            }
        }
    }
}
