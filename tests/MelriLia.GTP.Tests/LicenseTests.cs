/*
 * Checks the Gantt license at run time and at design time. A run-time Gantt gets a license and no
 * evaluation mode. A first design-time check creates the registry cookie and shows EvalDialog. A
 * cookie that fails its checksum, a lost cookie, and a clock set back are all refused. The
 * provider's private members are reached by reflection. The tests write to and delete two keys
 * under HKEY_CURRENT_USER themselves, so they depend on the registry state they set up.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using MelriLia.GTP;
using Microsoft.Win32;
using Xunit;

namespace MelriLia.GTP.Tests
{
    public class LicenseTests
    {
        const string CookieKey = @"Software\melriLia\{A802FF82-60DF-4E2B-80CF-53E2B4DBCFE2}";
        const string FailSafeKey = @"Software\Microsoft\{622E3DDA-635E-427D-8371-9FAC17EA40D2}";
        static readonly Type Provider = typeof(Gantt).Assembly.GetType("MelriLia.GTP.LicenseProvider");

        /// <summary>
        /// Reports design-time use, so LicenseManager takes the provider's design-time path.
        /// </summary>
        class DesignTimeContext : LicenseContext
        {
            public override LicenseUsageMode UsageMode { get { return LicenseUsageMode.Designtime; } }
        }

        static T AtDesignTime<T>(Func<T> check)
        {
            // The old context is restored in finally, so a failing check leaves no later test in
            // design-time mode.
            LicenseContext saved = LicenseManager.CurrentContext;
            LicenseManager.CurrentContext = new DesignTimeContext();
            try { return check(); }
            finally { LicenseManager.CurrentContext = saved; }
        }

        static object Static(string name)
        {
            return Provider.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        [Fact]
        public void RunTimeGanttIsLicensedAndNotInEvaluation()
        {
            Gantt gantt = new Gantt();
            License license;
            Assert.True(LicenseManager.IsValid(typeof(Gantt), gantt, out license));
            Assert.NotNull(license);
            // Eval is a non-public property on the time item area, read by reflection, and is
            // false for a licensed run-time Gantt.
            object eval = typeof(OffscreenDraw).GetProperty("Eval", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gantt.TimeItemArea);
            Assert.Equal(false, eval);
        }

        [Fact]
        public void FirstDesignTimeCheckMakesTheCookieAndShowsTheDialogWhereAWrongKeyLeavesItUnregistered()
        {
            // Deleting both keys, without failing if they are absent, makes this the first
            // design-time check.
            Registry.CurrentUser.DeleteSubKeyTree(CookieKey, false);
            Registry.CurrentUser.DeleteSubKeyTree(FailSafeKey, false);
            string shown = null;
            // The dialog is modal inside IsValid, so a Windows Forms timer on this thread polls
            // the open forms every 200 ms. It records the state label, types a serial and key, and
            // closes the dialog. OpenForms is copied first because closing a form changes the
            // collection.
            Timer answer = new Timer { Interval = 200 };
            answer.Tick += (s, e) =>
            {
                foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
                    if (form is EvalDialog)
                    {
                        answer.Stop();
                        shown = form.Controls.Find("StateLabel", true)[0].Text;
                        form.Controls.Find("SerialNoText", true)[0].Text = "12345";
                        form.Controls.Find("KeyText", true)[0].Text = "0123456789abcdef";
                        form.Close();
                    }
            };
            answer.Start();
            bool valid = AtDesignTime(() => LicenseManager.IsValid(typeof(Gantt)));
            answer.Dispose();

            // The typed serial and key leave registered false. The cookie records today, in yyMMdd
            // form, as its install date.
            Assert.False(valid);
            Assert.Equal("Evaluation, days left 30", shown);
            Assert.False((bool)Static("registered"));
            string cookie = Registry.CurrentUser.OpenSubKey(CookieKey).GetValue("regcookie").ToString();
            Assert.Contains("installdate=\"" + DateTime.Today.ToString("yyMMdd") + "\"", cookie);
        }

        static string Refusal()
        {
            MethodInfo start = Provider.GetMethod("StartLicProcess", BindingFlags.NonPublic | BindingFlags.Static);
            // The refusal comes out of the reflected call wrapped in a TargetInvocationException,
            // and its inner message names the reason. The evaluation flag must end up false.
            var refused = Assert.Throws<TargetInvocationException>(() => AtDesignTime(() => start.Invoke(null, null)));
            Assert.False((bool)Static("evaluation"));
            return refused.InnerException.Message;
        }

        [Fact]
        public void CookieThatDoesNotMatchItsChecksumIsRefused()
        {
            string today = DateTime.Today.ToString("yyMMdd");
            // A cookie is written whose checksum attribute does not match its contents, and the
            // refusal names the checksum.
            Registry.CurrentUser.CreateSubKey(CookieKey).SetValue("regcookie",
                "<plex installdate=\"" + today + "\" lastseendate=\"" + today + "\" serial=\"\" key=\"\" cs=\"00000000000000000000000000000000\" />");
            Assert.Contains("checksum", Refusal());
        }

        [Fact]
        public void LostCookieAndClockSetBackEndTheEvaluation()
        {
            // The second key existing while the cookie is gone counts as a lost cookie. No new
            // cookie is created.
            Registry.CurrentUser.CreateSubKey(FailSafeKey);
            Registry.CurrentUser.DeleteSubKeyTree(CookieKey, false);
            Assert.Contains("lost", Refusal());
            Assert.Null(Registry.CurrentUser.OpenSubKey(CookieKey));

            string today = DateTime.Today.ToString("yyMMdd"), tomorrow = DateTime.Today.AddDays(1).ToString("yyMMdd");
            MethodInfo create = Provider.GetMethod("CreateRegCookie", BindingFlags.NonPublic | BindingFlags.Static);
            // A cookie built by the provider's own CreateRegCookie, with tomorrow as its second
            // date, is refused as a clock set back.
            Registry.CurrentUser.CreateSubKey(CookieKey).SetValue("regcookie", create.Invoke(null, new object[] { today, tomorrow, "", "" }));
            Assert.Contains("clock", Refusal());
        }
    }
}
