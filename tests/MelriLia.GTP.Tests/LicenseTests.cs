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
        static readonly Type Provider = typeof(Gantt).Assembly.GetType("MelriLia.GTP.LicenseProvider");

        class DesignTimeContext : LicenseContext
        {
            public override LicenseUsageMode UsageMode { get { return LicenseUsageMode.Designtime; } }
        }

        static T AtDesignTime<T>(Func<T> check)
        {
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
            object eval = typeof(OffscreenDraw).GetProperty("Eval", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gantt.TimeItemArea);
            Assert.Equal(false, eval);
        }

        [Fact]
        public void FirstDesignTimeCheckMakesTheCookieAndShowsTheDialogWhereAWrongKeyLeavesItUnregistered()
        {
            Registry.CurrentUser.DeleteSubKeyTree(CookieKey, false);
            string shown = null;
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

            Assert.False(valid);
            Assert.Equal("Evaluation, days left 30", shown);
            Assert.False((bool)Static("registered"));
            string cookie = Registry.CurrentUser.OpenSubKey(CookieKey).GetValue("regcookie").ToString();
            Assert.Contains("installdate=\"" + DateTime.Today.ToString("yyMMdd") + "\"", cookie);
        }

        [Fact]
        public void CookieThatDoesNotMatchItsChecksumIsRefused()
        {
            string today = DateTime.Today.ToString("yyMMdd");
            Registry.CurrentUser.CreateSubKey(CookieKey).SetValue("regcookie",
                "<plex installdate=\"" + today + "\" lastseendate=\"" + today + "\" serial=\"\" key=\"\" cs=\"00000000000000000000000000000000\" />");
            MethodInfo start = Provider.GetMethod("StartLicProcess", BindingFlags.NonPublic | BindingFlags.Static);
            var refused = Assert.Throws<TargetInvocationException>(() => AtDesignTime(() => start.Invoke(null, null)));
            Assert.Contains("checksum", refused.InnerException.Message);
            Assert.False((bool)Static("evaluation"));
        }
    }
}
