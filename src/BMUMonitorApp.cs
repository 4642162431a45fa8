/*
 * Starts the monitor UI as a single running instance. Main installs two last-chance exception
 * handlers, then either runs DoMain or passes control to the process already running. DoMain sets
 * the UI culture, loads the blacklist, builds the shell from the command line, configures it by
 * build type, may raise an update alert, and runs a message loop with no main form until exit.
 * Both handlers share the static shell field. For exceptions they do not filter out, they gather
 * instance files, processing rules and copies of two current logs into an error report dialog that
 * the user may submit.
 */
namespace Galvilix.BMU.Tools
{
  using System;
  using System.IO;
  using System.Collections.Specialized;
  using System.Configuration;
  using System.Data;
  using System.Security;
  using System.Globalization;
  using System.Resources;
  using System.Threading;
  using System.Windows.Forms;
  using Interop.System;
  using Galvilix.Controls;
  using Galvilix.DataClad;
  using Galvilix.DataClad.DataAccess;
  using Galvilix.DataClad.Utility;
  using Galvilix.Utility;

  /// <summary>
  /// Holds the entry point and the two exception handlers; the static shell field is the only state
  /// they share.
  /// </summary>
  public sealed class BMUMonitorApp
  {
    /// <summary>
    /// Set once in DoMain and read by both handlers. It stays null if anything throws before or
    /// inside the shell constructor, which is why the finally block and the domain handler test it.
    /// </summary>
    private static BMUMonitorShell	mBMUMonitorShell;

    /// <summary>
    /// Windows Forms and its modal dialogs need a single-threaded apartment on the UI thread.
    /// </summary>
    [STAThread]
        private static void Main(string[] args)
    {
      // The listener file name is the same UI log that the handlers later copy into error reports,
      // so it is registered before anything else can fail.
      DBG.AddListener("GalleVia.exe.log");
      // ThreadException covers exceptions raised inside the Windows Forms message loop;
      // UnhandledException receives the rest, including any thrown in Main before the loop starts.
      AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
      Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

      // A thread name can be assigned only once, so it is set only when still unset.
      if (Thread.CurrentThread.Name == null) Thread.CurrentThread.Name = "Main";

      // The using block disposes the instance object only after DoMain returns, so it is held for
      // the whole life of the message loop.
      using (SingleInstance instance = new SingleInstance("Galvilix.BMU.Tools.Backup"))
      {
        if (instance.IsSingleInstance)
        {
          DoMain(args);
        }
        else
        {
          // A second launch starts no UI. It signals the running process and then exits.
          instance.RaiseOtherProcess();
        }
      }
    }

    private static void DoMain(string[] args)
    {
      // If the setting is absent, null reaches the CultureInfo constructor, which throws here
      // outside the try below, so the exception goes to the domain handler while the shell is
      // still null.
      Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
      // Created before the try so the catch blocks can read the message box texts from it.
      ResourceManager FormStrings = new System.Resources.ResourceManager("Galvilix.BMU.Tools.FormStrings", System.Reflection.Assembly.GetExecutingAssembly());
      // Visual styles are enabled only on Windows NT with version 5.1 or later.
      if ((Environment.OSVersion.Platform == PlatformID.Win32NT) && (Environment.OSVersion.Version >= new Version(5, 1)))
        Application.EnableVisualStyles();
      Application.DoEvents();

      try
      {
        foreach (string arg in args)
          DBG.INFO("args = " + arg);

        // The dictionary goes to the shell and is checked for "silent". The parser object is
        // indexed by name for configureDrive, Update, Desc, Url and Ver.
        HybridDictionary arguments = ArgumentsParser.Parse(args);
        ArgumentsParser parser = new ArgumentsParser(args);

        // Need to initialize Blacklist before creating BMUMonitorShell
        string[] items = Blacklist.LoadFromFile(ConfigManager.Instance.PathToConfig(@"config\blacklist.txt"));
        Blacklist.Instance.Set(items);
        mBMUMonitorShell = new BMUMonitorShell(arguments);

        // Showing and then hiding leaves the shell invisible. In Windows Forms, showing a form
        // creates its window handle.
        mBMUMonitorShell.Show();
        mBMUMonitorShell.Hide();

        // The build type string decides whether a drive named on the command line is configured or
        // the shell runs its own configuration check.
        if (VersionInfo.GetBuildType() == "dalvetia")
        {
          string driveLetter = parser["configureDrive"];
          // All four conditions must hold. For example, configureDrive "e:" with a status above
          // UNCONFIGURED and no message sink controllers leads to ConfigDrive('E'); only the first
          // character is used.
          if (driveLetter != null
          && driveLetter.Length > 0
          && mBMUMonitorShell.Status > ReturnCodes.UNCONFIGURED
          && mBMUMonitorShell.EngineController.EnumMessageSinkControllers().GetLength(0) == 0)
          {
            mBMUMonitorShell.ConfigDrive(driveLetter.ToUpper()[0]);
          }
        }
        else
        {
          mBMUMonitorShell.ConfigureIfNecessary();
        }

        // Only "True" (in any case) shows the update; a missing or other "Update" value does not.
        if (String.Compare(parser["Update"], Boolean.TrueString, true) == 0)
        {
          mBMUMonitorShell.ShowUpdateAlert(parser["Desc"], parser["Url"], parser["Ver"]);
          mBMUMonitorShell.UpdateVersionItem.URL = parser["Url"];
          mBMUMonitorShell.UpdateAvailable = true;
          DBG.INFO("Update is available: " + parser["Url"]);
        }

        if (!mBMUMonitorShell.IsRegistered())
        {
        }

        // Without "silent", one page opens: the welcome page for one build type, the backup
        // monitor otherwise. With "silent", only the hidden shell exists.
        if (!arguments.Contains("silent"))
        {
          if (VersionInfo.GetBuildType() == "ixtanix")
            mBMUMonitorShell.ShowBMUWelcomePage();
          else
            mBMUMonitorShell.ShowBackupMonitor();
        }
        mBMUMonitorShell.RegisterQuitMessage();

        // With no form passed, Run returns only when Application.Exit is called, as the thread
        // exception handler does.
        Application.Run();
      }
      catch (TypeInitializationException e)
      {
        // This catch and the InstallationException catch show the same missing-component box,
        // after which DoMain falls through to the finally block and the process ends.
        DBG.ERROR(e.ToString());

        MessageBox.Show(null,
        FormStrings.GetString("MessageBoxMissingComponent.Text"),
        FormStrings.GetString("MessageBoxMissingComponentCaption.Text"),
        MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      catch (InstallationException e)
      {
        DBG.ERROR(e.ToString());

        MessageBox.Show(null,
        FormStrings.GetString("MessageBoxMissingComponent.Text"),
        FormStrings.GetString("MessageBoxMissingComponentCaption.Text"),
        MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      catch (ObjectDisposedException e)
      {
        DBG.ERROR(e.ToString());
        // And then continue as usual.
      }
      finally
      {
        // Null here when the shell constructor or an earlier step threw.
        if (mBMUMonitorShell != null)
          mBMUMonitorShell.Dispose();

        DBG.INFO("BMUMonitorShell: Exiting...");
      }
    }

    private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
    {
      DBG.ERROR("BMUMonitorShell::Application_ThreadException:" + e.Exception.ToString());

      // ExternalException and ArithmeticException are only recorded. Application.Exit is not
      // called for them, so the app keeps running.
      if (e.Exception is System.Runtime.InteropServices.ExternalException)
      {
        DBG.INFO("Ignoring System.Runtime.InteropServices.ExternalException");
      }
      else if (e.Exception is ArithmeticException)
      {
        DBG.INFO("Arithmetic exception: spyware installed?");
      }
      else
      {
        // Show a UI to ask the user if they want to send an error report
        ErrorReportForm form = new ErrorReportForm(e.Exception);
        // Paired with ResetOpenModalForm after the dialog closes.
        mBMUMonitorShell.SetOpenModalForm(form, string.Empty);
        // Any failure while showing the dialog or submitting is reduced to one log line. The
        // handler then still resets the shell and exits.
        try
        {
          // Each of the three collection steps has its own try, so a missing folder or file only
          // drops its own section from the report.
          try
          {
            DBG.INFO("Looking for instances in '" + ConfigManager.Instance.PathToConfig("instances") + "'");
            // Each *.xml file becomes one section named after the file; "backup1.xml" becomes
            // "Instance backup1".
            foreach (String instanceFileName in Directory.GetFiles(ConfigManager.Instance.PathToConfig("instances"), "*.xml"))
            {
              using (StreamReader reader = new StreamReader(instanceFileName))
              {
                form.AddInfo("Instance " + Path.GetFileNameWithoutExtension(instanceFileName), reader.ReadToEnd());
              }
            }
          }
          catch (Exception ex)
          {
            DBG.ERROR(ex.ToString());
          }


          try
          {
            using (StreamReader reader = new StreamReader(ProcessingRulesManager.PathToRules))
            {
              form.AddInfo("Processing Rules", reader.ReadToEnd());
            }
          }
          catch (Exception ex)
          {
            DBG.ERROR(ex.ToString());
          }

          try
          {
            string FileName;

            // GetTempFileName creates an empty file, so the copy must be allowed to overwrite it.
            FileName = Path.GetTempFileName();
            File.Copy(RollingTextWriterTraceListener.CurrentLogFileName("GalleVia.exe.log", DateTime.Now), FileName, true);
            using (StreamReader reader = new StreamReader(FileName))
            {
              form.AddInfo("UI Log", reader.ReadToEnd());
            }
            // The UI log and service log steps share one try, so a failure in the first skips the
            // second as well.
            File.Delete(FileName);

            FileName = Path.GetTempFileName();
            File.Copy(RollingTextWriterTraceListener.CurrentLogFileName("GartelixService.exe.log", DateTime.Now), FileName, true);
            using (StreamReader reader = new StreamReader(FileName))
            {
              form.AddInfo("Service Log", reader.ReadToEnd());
            }
            File.Delete(FileName);
          }
          catch (Exception ex)
          {
            DBG.ERROR(ex.ToString());
          }

          // The dialog has no owner, and only OK submits the report.
          DialogResult r = form.ShowDialog(null);
          if (r == DialogResult.OK)
          {
            // If Submit throws, the cursor reset on the next line is skipped and the outer catch
            // logs the failure.
            Cursor.Current = Cursors.WaitCursor;
            form.Report.Submit();
            Cursor.Current = Cursors.Default;
          }
        }
        catch (Exception)
        {
          DBG.ERROR("Unable to send error report");
        }
        form = null;
        mBMUMonitorShell.ResetOpenModalForm(form);

        // Ends the Run call in DoMain, whose finally block then disposes the shell. Every
        // exception not filtered above closes the app after the dialog.
        Application.Exit();
      }
    }

    /// <summary>
    /// Unlike the thread handler, this one never calls Application.Exit. Thread aborts, arithmetic
    /// errors and IO errors are only recorded, and it tolerates a null shell.
    /// </summary>
    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      DBG.ERROR("BMUMonitorshell::CurrentDomain_UnhandledException:" + e.ExceptionObject.ToString());

      if (e.ExceptionObject is ThreadAbortException)
      {
        DBG.INFO("A thread is aborting: " + e.ExceptionObject.ToString());
      }
      else if (e.ExceptionObject is ArithmeticException)
      {
        DBG.INFO("Arithmetic exception: spyware installed?");
      }
      else if (e.ExceptionObject is IOException)
      {
        DBG.INFO("Unhandled exception: " + e.ExceptionObject.ToString());
      }
      else
      {
        // Show a UI to ask the user if they want to send an error report
        ErrorReportForm form = new ErrorReportForm((Exception)(e.ExceptionObject));
        // The shell is null when the exception came before or inside its constructor.
        if (mBMUMonitorShell != null)
          mBMUMonitorShell.SetOpenModalForm(form, string.Empty);
        try
        {
          try
          {
            DBG.INFO("Looking for instances in '" + ConfigManager.Instance.PathToConfig("instances") + "'");
            foreach (String instanceFileName in Directory.GetFiles(ConfigManager.Instance.PathToConfig("instances"), "*.xml"))
            {
              using (StreamReader reader = new StreamReader(instanceFileName))
              {
                form.AddInfo("Instance " + Path.GetFileNameWithoutExtension(instanceFileName), reader.ReadToEnd());
              }
            }
          }
          catch (Exception ex)
          {
            // A failure to read instance files is recorded as a warning here but as an error in
            // the thread handler.
            DBG.WARNING(ex.ToString());
          }

          try
          {
            using (StreamReader reader = new StreamReader(ProcessingRulesManager.PathToRules))
            {
              form.AddInfo("Processing Rules", reader.ReadToEnd());
            }
          }
          catch (Exception ex)
          {
            DBG.ERROR(ex.ToString());
          }

          try
          {
            string FileName;

            FileName = Path.GetTempFileName();
            File.Copy(RollingTextWriterTraceListener.CurrentLogFileName("GalleVia.exe.log", DateTime.Now), FileName, true);
            using (StreamReader reader = new StreamReader(FileName))
            {
              form.AddInfo("UI Log", reader.ReadToEnd());
            }
            File.Delete(FileName);

            FileName = Path.GetTempFileName();
            File.Copy(RollingTextWriterTraceListener.CurrentLogFileName("GartelixService.exe.log", DateTime.Now), FileName, true);
            using (StreamReader reader = new StreamReader(FileName))
            {
              form.AddInfo("Service Log", reader.ReadToEnd());
            }
            File.Delete(FileName);
          }
          catch (Exception ex)
          {
            DBG.ERROR(ex.ToString());
          }

          DialogResult r = form.ShowDialog(null);
          if (r == DialogResult.OK)
          {
            Cursor.Current = Cursors.WaitCursor;
            form.Report.Submit();
            Cursor.Current = Cursors.Default;
          }
        }
        catch (Exception)
        {
          DBG.ERROR("Unable to send error report");
        }
        form = null;
        // Same null guard as when the form was registered.
        if (mBMUMonitorShell != null)
          mBMUMonitorShell.ResetOpenModalForm(form);
      }
    }
  }
}
