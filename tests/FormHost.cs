using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using SnapEDASearch;

namespace Tests
{
  /// <summary>
  /// Runs a SnapEDASearchForm as the program does, beside the stand-in server, on a thread of its
  /// own whose message loop the test pumps.
  /// </summary>
  internal static class FormHost
  {
    /// <summary>
    /// Under Mono, the first thread that runs a form keeps the message loop that async methods
    /// resume on, so every form runs on this one thread.
    /// </summary>
    private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

    static FormHost()
    {
      // Under Mono, System.Web's first use (the form's HttpUtility calls) points ConfigurationManager
      // at the process's own config file, which in the test host is not the program's: keep this one.
      FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
      object programConfig = configSystem.GetValue(null);
      System.Web.HttpUtility.UrlEncode(" ");
      configSystem.SetValue(null, programConfig);

      new SnapEDAServer.Server(ConfigurationManager.AppSettings["SnapEDABaseUri"], AppDomain.CurrentDomain.BaseDirectory).Start();

      var thread = new Thread(() =>
      {
        foreach (Action action in work.GetConsumingEnumerable())
        {
          action();
        }
      }) { IsBackground = true };
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
    }

    public static string SavedSignIn => Path.Combine(Path.GetTempPath(), SnapEDASearch.Properties.Resources.UserInformationSerializationFileName);

    public static void Run(Action<SnapEDASearchForm> test, Func<SnapEDASearchForm> create = null)
    {
      Exception failure = null;
      using (var done = new ManualResetEventSlim())
      {
        work.Add(() =>
        {
          try
          {
            using (SnapEDASearchForm form = create?.Invoke() ?? new SnapEDASearchForm())
            {
              form.Show();
              Application.DoEvents();
              test(form);
            }
          }
          catch (Exception exception)
          {
            failure = exception;
          }
          done.Set();
        });
        done.Wait();
      }
      File.Delete(SavedSignIn);
      if (failure != null)
      {
        ExceptionDispatchInfo.Capture(failure).Throw();
      }
    }

    /// <summary>
    /// Pumps the message loop until the condition holds.
    /// </summary>
    public static void Until(Func<bool> condition)
    {
      DateTime deadline = DateTime.Now.AddSeconds(20);
      while (!condition())
      {
        if (DateTime.Now > deadline)
        {
          throw new TimeoutException();
        }
        Application.DoEvents();
        Thread.Sleep(10);
      }
    }

    /// <summary>
    /// Answers each modal dialog while it is open, on the dialog's own message loop.
    /// </summary>
    public static System.Windows.Forms.Timer OnDialog(Action<Form> answer)
    {
      var timer = new System.Windows.Forms.Timer { Interval = 50 };
      timer.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(open => open.Modal).ToList().ForEach(answer);
      timer.Start();
      return timer;
    }

    /// <summary>
    /// The text of a message box, which the dialog answers with the given result.
    /// </summary>
    public static string MessageBoxText(Form dialog, DialogResult result)
    {
      dialog.DialogResult = result;
      return (string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
    }

    public static T Field<T>(object owner, string name)
    {
      return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    public static string ControlText(Form form, string name)
    {
      return form.Controls.Find(name, true).Single().Text;
    }
  }
}
