/*
 * Registration state is held in static fields and shared by every use of the grid in the process.
 * GetLicense runs StartLicProcess and shows any exception it throws. It then returns a license
 * when the product is registered or running outside the designer. Otherwise it nags once and
 * returns null on every later call. The registration cookie is an XML element stored as a value
 * under a per-user Software subkey. Nag reads a serial and key from a dialog, validates them and
 * rewrites the cookie.
 */
using System;

using System.ComponentModel;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Data;
using System.Xml;

namespace MelriLia.GTP
{
	/// <summary>License Provider for the gridControl.
	/// </summary>
	internal partial class LicenseProvider : System.ComponentModel.LicFileLicenseProvider
	{
		#region Private variables
		static string regkey = "melriLia\\{A802FF82-60DF-4E2B-80CF-53E2B4DBCFE2}";
		static string failsafekey = @"Microsoft\{622E3DDA-635E-427D-8371-9FAC17EA40D2}";
		static bool registered = false;
		static bool evaluation = false;
		static int errorstate = 0;
		static TimeSpan evaluationdaysleft;
		static bool beenHere;
		static Timer timer;
		static bool currentlyNagging;
		#endregion
		#region De's n C'tors

		#endregion
		/// The GetLicense method of LicFileLicenseProvider also uses this
		protected override bool IsKeyValid(string key, Type type) { 
			return true; 
		}
		#region Static Functions - those that actually do the keychecking
		static bool Valid(string data, string md5str) 
		{ 
			// A match means CryptString of data equals the given string exactly; any other result
			// is invalid.
			if (KeyMaker.KeymakerLogic.CryptString(data) == md5str ) 
				return true; 
			else 
				return false;
		}
		static void CheckFailSafe()
		{
			Microsoft.Win32.RegistryKey rk1 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software");
			// The subkey is opened read-only because only its presence matters.
			Microsoft.Win32.RegistryKey rk2 = rk1.OpenSubKey(failsafekey);
			if (rk2 != null) 
				throw new Exception("reg cookie was lost eval forfit.");
		}
		static string CreateRegCookie(string sid, string sld, string sse, string ske) 
		{
			// " X ": Installed 10.feb.2003|Last Seen 1.may.2003|Serial 47565746|Key 3464536"
			string cs = KeyMaker.KeymakerLogic.CryptString("baggage0" +sid +sld +sse +ske +"baggage1");
			return String.Format(@"<plex installdate=""{0}"" lastseendate=""{1}"" serial=""{2}"" key=""{3}"" cs=""{4}"" />",
				sid, sld, sse, ske, cs);
		}
		static void UpdateRegCookie(Microsoft.Win32.RegistryKey rk2) 
		{ 
			UpdateRegCookie(rk2, "", "");
		}

		static void UpdateRegCookie(Microsoft.Win32.RegistryKey rk2, string serial, string key) 
		{ 
			// The regcookie value must already exist under the key.
			string reccy= rk2.GetValue("regcookie").ToString();
			XmlDocument xdoc = new XmlDocument();
			xdoc.LoadXml(reccy);
			string sinstalldate = xdoc.DocumentElement.GetAttribute("installdate"); 
			// Today's date as yyMMdd goes into lastseendate; installdate is carried over from the
			// stored cookie.
			string semail = System.DateTime.Today.ToString("yyMMdd");
			string sserial = xdoc.DocumentElement.GetAttribute("serial"); 
			string skey = xdoc.DocumentElement.GetAttribute("key");

			// Serial and key are replaced only when both are non-empty, so the one-argument
			// overload keeps the stored ones and only refreshes lastseendate.
			if ((serial != "") && (key != ""))
			{
				sserial = serial;
				skey = key;
			}

			reccy = CreateRegCookie( sinstalldate , semail ,sserial, skey);
			rk2.SetValue("regcookie", reccy);
		}

		static void CheckIfReg(string aSerial, string aKey)
		{
			// The serial is wrapped in PreRedundant and PostRedundant before it is compared with
			// the key.
			if (Valid(KeyMaker.KeymakerLogic.PreRedundant + aSerial + KeyMaker.KeymakerLogic.PostRedundant, aKey))
			{
				registered = true;
				UpdateRegCookie(GetRegCookieRegKey(), aSerial, aKey);
				MessageBox.Show("Thank you for registering!");
			}
		}

		static Microsoft.Win32.RegistryKey GetRegCookieRegKey()
		{
			Microsoft.Win32.RegistryKey rk1 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software");
			// Opened writable so UpdateRegCookie can call SetValue; it returns null when the
			// subkey does not exist.
			Microsoft.Win32.RegistryKey rk2 = rk1.OpenSubKey(regkey, true);
			return rk2;
		}
		static void Nag()
		{
			string newmsg = "Please un-install or aquire license A.S.A.P";
			if (evaluation)
				newmsg = "Evaluation, days left " + evaluationdaysleft.Days;
			// NagTick checks this flag and skips its tick while a nag is in progress.
			currentlyNagging = true;
			EvalDialog.ShowIt(newmsg);
			CheckIfReg(EvalDialog.Serial, EvalDialog.Key);
			if (!registered && !evaluation)
			{
				if (timer == null)
				{
					timer = new Timer();
					timer.Tick += new EventHandler(NagTick);
				}
				// 200000 ms is 3 minutes 20 seconds between repeat nags, and the timer is a
				// Windows Forms timer.
				timer.Interval = 200000;
				timer.Enabled = true;
			}
			else
			{
				// Once the product is registered or in evaluation, the repeat timer is stopped and
				// released.
				if (timer != null)
				{
					timer.Enabled = false;
					timer = null;
				}
			}
            currentlyNagging = false;
		}
		static void NagTick(object sender, EventArgs ea)
		{
			if (!currentlyNagging) Nag();
		}
		#endregion

		#region Major Function GetLicense
		/// <summary>Called in init() by the .Net environment.
		/// </summary>
		/// <returns></returns>
		public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			try
			{
				StartLicProcess();
			}
			catch (Exception kex)
			{
				// The error text has errorstate appended, and licensing goes on with whatever
				// flags are set.
				MessageBox.Show(kex.Message +errorstate);
			}
			
			// At runtime a license is always returned, so only unregistered design-time use
			// reaches the nag.
			if (registered || System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime)
			{

				// return normal licence
				phLic l = new phLic("Whatever");
				return l;
			}
			else if (beenHere) 
				return null; 
			else
			{
				Nag();
				// we don't wan't to pop up again each time its used.
				beenHere = true;
				return null;
			}
		}
		#endregion
		
		#region Implementation of the License class.  phLic
		/// <summary>
		/// Wraps a fixed key string, and Dispose has nothing to release.
		/// </summary>
		private class phLic : System.ComponentModel.License
		{
			string lic;
			public override string LicenseKey
			{
				get {return lic;}
			}
			internal phLic(string aLic) 
			{
				lic = aLic;
			}
			public override void Dispose() 
			{
			
			}
		}
		#endregion
	}
}
