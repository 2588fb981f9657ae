using System;
using System.Windows.Forms;

namespace LETSApp.Tests
{
    /// <summary>
    /// Runs LETS-App's resident form in a process of its own (the self-update ends its process), with the
    /// 2-hour clock moved back and its pop-ups answered OK; started by SelfUpdate through a launcher.
    /// </summary>
    public static class UpdateHarness
    {
        public static void Run()
        {
            HideForm form = TestSupport.NewHideForm();
            TestSupport.Set(form, "_curTimerCheckDate1", DateTime.Now.AddHours(-3));
            new Dialogs();
            TestSupport.Call(form, "MyClock", null, EventArgs.Empty);
            Application.Run();
        }
    }
}
