using System;
using System.Globalization;
using System.Xml;
using Microsoft.Win32;

namespace MelriLia.GTP
{
	/// <summary>
	/// The licence check itself: the fail-safe test, the registry cookie, the stored serial and key,
	/// and the evaluation days left.
	/// </summary>
	internal partial class LicenseProvider
	{
		/// <summary>
		/// The length of the evaluation. The files do not state it; 30 days is assumed.
		/// </summary>
		const int EvaluationDays = 30;

		/// <summary>
		/// Sets registered, evaluation, evaluationdaysleft and errorstate from the registry cookie
		/// under HKCU\Software\regkey, which the first run makes with today as the install date. A
		/// lost cookie, a cookie whose checksum does not match its fields, and a today before its
		/// last-seen date are refused. At run time nothing is thrown:
		/// an exception would reach a message box, and a licence is granted at run time anyway.
		/// </summary>
		static void StartLicProcess()
		{
			try
			{
				errorstate = 1;
				RegistryKey rk2 = GetRegCookieRegKey();
				if (rk2 == null)
				{
					// A cookie is made only once: the failsafe key, written with it, tells a lost cookie.
					CheckFailSafe();
					errorstate = 2;
					string today = DateTime.Today.ToString("yyMMdd");
					Registry.CurrentUser.CreateSubKey("Software").CreateSubKey(regkey).SetValue("regcookie", CreateRegCookie(today, today, "", ""));
					Registry.CurrentUser.CreateSubKey("Software").CreateSubKey(failsafekey);
					rk2 = GetRegCookieRegKey();
				}
				errorstate = 3;
				XmlDocument xdoc = new XmlDocument();
				xdoc.LoadXml(rk2.GetValue("regcookie").ToString());
				XmlElement e = xdoc.DocumentElement;
				string sinstalldate = e.GetAttribute("installdate"), slastseendate = e.GetAttribute("lastseendate");
				string sserial = e.GetAttribute("serial"), skey = e.GetAttribute("key");
				if (CreateRegCookie(sinstalldate, slastseendate, sserial, skey) != e.OuterXml)
					throw new Exception("reg cookie does not match its checksum, eval forfeit.");
				if (DateTime.Today < DateTime.ParseExact(slastseendate, "yyMMdd", CultureInfo.InvariantCulture))
					throw new Exception("clock was set back, eval forfeit.");
				errorstate = 4;
				registered = sserial != "" && Valid(KeyMaker.KeymakerLogic.PreRedundant + sserial + KeyMaker.KeymakerLogic.PostRedundant, skey);
				DateTime installed = DateTime.ParseExact(sinstalldate, "yyMMdd", CultureInfo.InvariantCulture);
				evaluationdaysleft = installed.AddDays(EvaluationDays) - DateTime.Today;
				evaluation = !registered && evaluationdaysleft > TimeSpan.Zero;
				UpdateRegCookie(rk2);
				errorstate = 0;
			}
			catch
			{
				registered = false;
				evaluation = false;
				if (System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Runtime)
					throw;
			}
		}

		/// <summary>
		/// The design-time nag (NaggerLogic): the check runs, and an unregistered product shows the
		/// evaluation dialog.
		/// </summary>
		internal static void ShowNag()
		{
			try
			{
				StartLicProcess();
			}
			catch (Exception kex)
			{
				System.Windows.Forms.MessageBox.Show(kex.Message + errorstate);
			}
			if (!registered)
				Nag();
		}
	}
}
