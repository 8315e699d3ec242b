/*
 * Drives the analysis window. Each text box edit restarts one shared 800 ms DispatcherTimer; when
 * it fires, ProcessTextInput checks that box against the chosen MDB files or folder, copies the
 * accepted value into the shared Scenario and colours the box green or red. The run buttons hand
 * work to Scenario on a background task held in popTask, and all tasks share the token source ts.
 * Only one task is tracked, so every start first calls CancelTask, which waits for the old task
 * and swaps in a fresh ts. The 9.7B runs first refresh the scenario through StartPopulateTask,
 * which blocks while still pumping the UI.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Win32;

namespace EPFD_Static
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window
  {
    /// <summary>
    /// One timer serves every text box; timerSender names the box whose edit is still waiting to be
    /// processed, or is null when nothing is pending.
    /// </summary>
    private DispatcherTimer _typingTimer;
    private string timerSender;
    private readonly Scenario scenario;
    private readonly MainWindowsViewModel mwvm;
    /// <summary>
    /// Shared by every background task; after a cancellation it is disposed and replaced, and the
    /// task lambdas read this field when they run, so a new task gets the fresh source.
    /// </summary>
    private CancellationTokenSource ts;
    /// <summary>
    /// The only background task tracked; a newer start overwrites it, which is why CancelTask runs
    /// before each start.
    /// </summary>
    private Task popTask;

    public MainWindow()
    {
      this.InitializeComponent();
      scenario = new Scenario(this);
      // The view model is told whether this directory exists on the current machine.
      mwvm = new MainWindowsViewModel(Directory.Exists(@"M:\ZENVINO\"));
      DataContext = mwvm;
      ts = new CancellationTokenSource();
      popTask = null;
    }

    /// <summary>
    /// Fires once the typing pause has passed; the timer is stopped first so it does not tick again
    /// for the same edit, then the box named in timerSender is processed.
    /// </summary>
    private void HandleTypingTimerTimeout(object sender, EventArgs e)
    {
      var timer = sender as DispatcherTimer;
      if (timer == null) return;
      timer.Stop();
      ProcessTextInput(timerSender);
    }

    private void BtOpenMask_Click(object sender, RoutedEventArgs e)
    {
      var dlg = new OpenFileDialog
      {
        DefaultExt = ".mdb",
        Filter = "NGSO Mask MDB file|*.mdb",
        FileName = @"*.mdb",
        Title = @"Choose nonGSO Mask MDB file"
      };
      if (dlg.ShowDialog() == true)
      {
        tbMask.Text = dlg.FileName;
      }

    }

    private void BtOpenSRS_Click(object sender, RoutedEventArgs e)
    {
      var dlg = new OpenFileDialog
      {
        DefaultExt = ".mdb",
        Filter = "NGSO Mask MDB file|*.mdb",
        FileName = @"*.mdb",
        Title = @"Choose nonGSO SRS file"
      };
      if (dlg.ShowDialog() == true)
        tbSRS.Text = dlg.FileName;
    }

    private void BrRun22_Click(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// The two flags select the variant: (isRun97A, is941) is (false, true) here, (false, false)
    /// for 9.7B and (true, false) for 9.7A with masks.
    /// </summary>
    private void btRun941_Click(object sender, RoutedEventArgs e)
    {
      Start97BAnalysis(false, true);
    }

    private void BtRun97B_Click(object sender, RoutedEventArgs e)
    {
      Start97BAnalysis(false, false);
    }

    private void BtRun97AWithMasks_Click(object sender, RoutedEventArgs e)
    {
      Start97BAnalysis(true, false);
    }

    private void BtRun97AWithMasksHelp_Click(object sender, RoutedEventArgs e)
    {
      MessageBox.Show(
        @"""Run 9.7A using the masks"" performs the same analysis as 9.7B, but for the given non-GSO system it is checked against all LES whose date of receipt is the same as or later than that of this non-GSO system.",
        @"Run 9.7A using the masks", MessageBoxButton.OK, MessageBoxImage.Information);
    }

    private void BtRun97A_Click(object sender, RoutedEventArgs e)
    {
      Start97AAnalysis(false);
    }

    /// <summary>
    /// Text that is not an integer returns without a message; an ID below 100000000 is stored but
    /// then rejected, e.g. 99999999 shows the error and no task starts.
    /// </summary>
    private void Start97AAnalysis(bool is941)
    {
      int id;
      if (!int.TryParse(tbNoticeIDInSRSFor97A.Text, out id)) return;
      scenario.NoticeIdInSrs = id;
      if (scenario.NoticeIdInSrs < 100000000)
      {
        MessageBox.Show(@"No valid notice ID is given for VLES. Cannot start 9.7A analysis.", @"Problem",
          MessageBoxButton.OK, MessageBoxImage.Error);
        return;
      }

      CancelTask();
      popTask = Task.Factory.StartNew(() => scenario.Start97A(ts.Token, mwvm));
    }

    /// <summary>
    /// Populate runs to completion first, so IsReady reflects the current inputs; if the output box
    /// does not name an existing folder, the folder of the SRS exam file is used instead, e.g.
    /// C:\data\srs.mdb gives C:\data\.
    /// </summary>
    private void Start97BAnalysis(bool isRun97A, bool is941)
    {
      StartPopulateTask();
      if (!scenario.IsReady)
      {
        MessageBox.Show(
          @"No valid input data given. Cannot start 9.7B analysis. Please check status window for more details.",
          @"Problem", MessageBoxButton.OK, MessageBoxImage.Error);
        return;
      }

      if (!Directory.Exists(tbOutput.Text))
      {
        tbOutput.Text = Path.GetDirectoryName(scenario.ExamFileSrs) + @"\";
        scenario.UserOutputFolder = tbOutput.Text;
      }


      CancelTask();
      popTask = Task.Factory.StartNew(() => scenario.Start97B(ts.Token, is941, isRun97A, mwvm));
    }

    /// <summary>
    /// The timer is created on the first edit; if another box still has a pending edit, that edit
    /// is processed at once so that overwriting timerSender below does not drop it.
    /// </summary>
    private void TbTextChanged(object sender, TextChangedEventArgs e)
    {
      if (_typingTimer == null)
      {
        _typingTimer = new DispatcherTimer {Interval = TimeSpan.FromMilliseconds(800)};
        _typingTimer.Tick += HandleTypingTimerTimeout;
      }
      else if (!string.IsNullOrEmpty(timerSender) &&
               !(sender as TextBox).Name.Equals(timerSender))
      {
        ProcessTextInput(timerSender);
      }


      timerSender = (sender as TextBox).Name;
      _typingTimer.Stop();
      // Tag keeps the text, but ProcessTextInput reads each box directly.
      _typingTimer.Tag = (sender as TextBox).Text;
      _typingTimer.Start();
    }

    /// <summary>
    /// The parameter shadows the field and names the box to process. Each branch checks its input,
    /// sets the box green or red and updates Scenario; on failure the scenario value is reset to
    /// null, -1 or empty, and any running task is cancelled.
    /// </summary>
    private void ProcessTextInput(string timerSender)
    {
      if (string.IsNullOrEmpty(timerSender)) return;
      if (timerSender.Equals("tbMask"))
      {
        try
        {
          // The query result is discarded: it only shows that the query runs on that file, and any
          // exception marks the box red.
          DB.QueryFile_IENumerable(DB.GetAllMasks, tbMask.Text);
          // db exam file set

          scenario.ExamFileMask = tbMask.Text;
          tbMask.Foreground = Brushes.DarkGreen;
        }
        catch
        {
          tbMask.Foreground = Brushes.Red;
          scenario.ExamFileMask = null;
          CancelTask();
        }
      }

      if (timerSender.Equals("tbSRS"))
      {
        try
        {
          var results = DB.QueryFile_IENumerable(DB.GetNonGEO, tbSRS.Text);

          // check version
          var version = DB.QueryFile_IENumerable(DB.GetVersion, tbSRS.Text).FirstOrDefault();
          // A wrong version only warns, and the file is still accepted; when there is no version
          // row, the check is skipped.
          if (version != null)
            if (!version.Field<short>("version_no").Equals((short) 9))
            {
              MessageBox.Show(
                @"Database not in SNS format version 9. The version of the database may not be supported.",
                "Warning");
            }

          // only auto fill notice ID if there is only one record in the db (Which is the case is this function
          // is executed the first time the db is loaded

          if (results.Count() == 1)
          {
            // A single record fills in the notice ID and resets the output folder and the in-SRS
            // notice ID to empty and -1.
            scenario.NoticeId = results.First().Field<int>("ntc_id");
            tbNoticeID.Text = results.First().Field<int>("ntc_id") + "";
            tbOutput.Text = string.Empty;
            scenario.UserOutputFolder = string.Empty;
            tbNoticeIDInSRS.Text = string.Empty;
            scenario.NoticeIdInSrs = -1;
          }

          // db exam file set
          scenario.ExamFileSrs = tbSRS.Text;
          tbSRS.Foreground = Brushes.DarkGreen;
        }
        catch (Exception)
        {
          tbSRS.Foreground = Brushes.Red;
          scenario.ExamFileSrs = null;
          CancelTask();
        }
      }

      if (timerSender.Equals("tbNoticeID"))
      {
        try
        {
          // Valid only when the ID exists in the SRS exam file; an empty result or any exception,
          // including non-numeric text reaching Convert.ToInt32, resets NoticeId to -1.
          var results = DB.QueryFile_IENumerable(DB.GetNoticeFromNonGeo, scenario.ExamFileSrs, tbNoticeID.Text);
          if (!results.Any())
          {
            tbNoticeID.Foreground = Brushes.Red;
            scenario.NoticeId = -1;
            CancelTask();
          }
          else
          {
            tbNoticeID.Foreground = Brushes.DarkGreen;
            scenario.NoticeId = Convert.ToInt32(tbNoticeID.Text);
            mwvm.ControlsEnabled = true;
          }
        }
        catch (Exception)
        {
          tbNoticeID.Foreground = Brushes.Red;
          scenario.NoticeId = -1;
          CancelTask();
        }
      }

      if (timerSender.Equals("tbNoticeIDInSRS"))
      {
        try
        {
          // CheckSrs runs first because the lookup below queries scenario.SrsDb rather than the
          // exam file.
          scenario.CheckSrs();

          var results = DB.QueryFile_IENumerable(DB.GetNoticeFromNonGeo, scenario.SrsDb, tbNoticeIDInSRS.Text);
          if (!results.Any())
          {
            tbNoticeIDInSRS.Foreground = Brushes.Red;
            scenario.NoticeIdInSrs = -1;
            CancelTask();
          }
          else
          {
            tbNoticeIDInSRS.Foreground = Brushes.DarkGreen;
            scenario.NoticeIdInSrs = Convert.ToInt32(tbNoticeIDInSRS.Text);
            mwvm.ControlsEnabled = true;
          }
        }
        catch (Exception)
        {
          tbNoticeIDInSRS.Foreground = Brushes.Red;
          scenario.NoticeIdInSrs = -1;
          CancelTask();
        }
      }

      // Only an existing folder is kept; anything else, or an exception from the check, leaves
      // UserOutputFolder empty.
      if (timerSender.Equals("tbOutput"))
      {
        try
        {
          if (Directory.Exists(tbOutput.Text))
          {
            tbOutput.Foreground = Brushes.DarkGreen;
            scenario.UserOutputFolder = tbOutput.Text;
          }
          else
          {
            tbOutput.Foreground = Brushes.Red;
            scenario.UserOutputFolder = string.Empty;
          }
        }
        catch (Exception)
        {
          tbOutput.Foreground = Brushes.Red;
          scenario.UserOutputFolder = string.Empty;
        }
      }

      if (timerSender.Equals("tbTag"))
      {
        // The tag is taken as typed, with no check.
        scenario.Tag = tbTag.Text;
      }
    
    // Clearing the pending name means a later timer tick finds nothing to do, since
    // ProcessTextInput returns at once on null.
    this.timerSender = null;
    }

    /// <summary>
    /// Starts a task of scenario.populate.
    /// Every time there is a new task of
    /// scenario.populate, previous one is
    /// cancelled (if any).
    /// </summary>
    private void StartPopulateTask()
    {
      CancelTask();
      mwvm.Update("Updating...");
      // Only the input pending at the start is cleared; one typed while Populate runs stays.
      var pending = timerSender;
      popTask = Task.Factory.StartNew(() =>
      {
        scenario.Populate(ts.Token, mwvm);

        Interlocked.CompareExchange(ref timerSender, null, pending);
      });
      // Blocks the caller until Populate ends, while the empty Background-priority invokes let
      // queued UI work such as typing run; Start97BAnalysis relies on this to read IsReady
      // afterwards.
      while (!popTask.IsCompleted)
        Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
    }

    /// <summary>
    /// Acts only on a task that has not completed. The UI thread then waits in 800 ms steps until
    /// the task completes; the source is then disposed and replaced because a cancelled
    /// CancellationTokenSource stays cancelled, and any pending text input is dropped.
    /// </summary>
    private void CancelTask()
    {
      if (popTask != null)
      {
        if (!popTask.IsCompleted || popTask.Status == TaskStatus.Running || popTask.Status == TaskStatus.WaitingToRun ||
            popTask.Status == TaskStatus.WaitingForActivation)
        {
          mwvm.Update("Cancelling...");
          ts.Cancel();
          while (!popTask.IsCompleted || popTask.Status == TaskStatus.Running ||
                 popTask.Status == TaskStatus.WaitingToRun ||
                 popTask.Status == TaskStatus.WaitingForActivation) Task.Delay(800).Wait();

          ts.Dispose();
          ts = new CancellationTokenSource();

          timerSender = null;
          mwvm.Update(@"Ready.");
        }
      }
    }

    /// <summary>
    /// Keeps the newest log line in view whenever the log text changes.
    /// </summary>
    private void TbLog_TextChanged(object sender, TextChangedEventArgs e)
    {
      tbLog.ScrollToEnd();
    }

    private void BtSelectOutputFolder_Click(object sender, RoutedEventArgs e)
    {
      var folderDialog = new System.Windows.Forms.FolderBrowserDialog
      {
        Description = @"Select folder to save results"
      };
      if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) tbOutput.Text = folderDialog.SelectedPath;
    }

    /// <summary>
    /// Runs once the content is shown, and only for the internal build: it offers an installer
    /// update when CheckUpdate finds one, then shows the what's-new dialog unless CheckVersion
    /// reports it was already displayed.
    /// </summary>
    private async void Window_ContentRendered(object sender, EventArgs e)
    {
      // check for updates in Internal build
      if (!mwvm.IsInternal)
        return;
      var update = new CheckUpdate(@"m:\ZENVINO\CSS\Software\EPFDStaticSetup.exe", "EPFD Static.exe", true);
      if (update.IsUpdateAvailable)
      {
        var x = MessageBox.Show(
          "New version is available. New assembly version is: " + update.AvailableVersion +
          ". \r\n\nDo you want to update?", "Input required", MessageBoxButton.YesNo, MessageBoxImage.Question);
        if (x == MessageBoxResult.Yes) update.ExecuteUpdate();
      }

      CheckVersion.Check("EPFD Static");
      if (!CheckVersion.Displayed)
      {
        var window = new WhatsNewAnnonce(new WhatsNewAnnounceViewModel());
        window.ShowDialog();
      }
    }

    private void btSelectSrsDb_Click(object sender, RoutedEventArgs e)
    {
      var dlg = new OpenFileDialog
      {
        DefaultExt = ".mdb",
        Filter = @"BR IFIC SRS MDB file|*.mdb",
        FileName = @"*.mdb",
        Title = @"Choose BR IFIC SRS_ALL database file"
      };
      if (dlg.ShowDialog() == true)
      {
        // The chosen file is kept only on Scenario; no text box shows it.
        scenario.CustomBrIficSrsDb = dlg.FileName;
      }
    }

    /// <summary>
    /// Merges using the SRS database from CheckSrs unless DoNotUseSrs is set; if none is set, the
    /// SRS exam file is used instead.
    /// </summary>
    private void BtMergeOutput_OnClick(object sender, RoutedEventArgs e)
    {
      if (!mwvm.DoNotUseSrs)
      {
        scenario.CheckSrs();
      }

      if (string.IsNullOrEmpty(scenario.SrsDb))
      {
        scenario.SrsDb = scenario.ExamFileSrs;
      }

      var mergeWindow = new MergeOutput(scenario.SrsDb);
      mergeWindow.ShowDialog();
    }
  }
}
