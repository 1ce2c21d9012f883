/*
 * Registers or removes a named Visual Studio toolbox tab through the DTE automation object, trying
 * the 2008 ProgID and then the 2005 one. Main registers Program as the thread's COM message filter
 * before any automation call and revokes it at the end, so busy rejections from Visual Studio are
 * retried during the run. Install starts a DTE instance, opens a throwaway Windows Application
 * project in the temp folder, finds or adds the tab, adds the component, then closes the solution
 * without saving. Uninstall looks up the tab and deletes it.
 */
using System;
using System.Runtime.InteropServices;
using EnvDTE80;
using System.IO;

namespace InstallToolbox
{
    /// <summary>
    /// Program is both the console entry point and the COM message filter that Register installs
    /// for the main thread.
    /// </summary>
    class Program : IOleMessageFilter
    {

        //create an instance of IOleMessageFilter inerface to handle Busy Exception
        private static string VSVersion2008 = "VisualStudio.DTE.9.0";
        private static string VSVersion2005 = "VisualStudio.DTE.8.0";
        string TabName = "GTP.NET";
        /// <summary>
        /// CoRegisterMessageFilter swaps in the thread's message filter and hands back the previous
        /// one through oldFilter.
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);

        /// <summary>
        /// A single-threaded apartment is needed for COM to consult the message filter on this
        /// thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Program pg = new Program();
            pg.Register();
            // With no arguments or "/?" only usage is printed; an unrecognised first argument
            // prints nothing and goes straight to cleanup.
            if (args.Length == 0 || args[0].Equals("/?", StringComparison.CurrentCultureIgnoreCase))
            {
                Console.WriteLine("This tool uses DTE to register toolbox tab and components");
                Console.WriteLine(" -Install TabName dllPath");
                Console.WriteLine(" -UnInstall TabName");

            }
            else if (args[0].Equals("-Install", StringComparison.CurrentCultureIgnoreCase))
            {
                // Both versions share one try, so an exception during the 2008 install skips the
                // 2005 attempt; a missing argument also throws here and is printed as an install
                // problem.
                try
                {
                    //install tab and controls
                    pg.InstallControl(args[1], args[2], VSVersion2008);
                    pg.InstallControl(args[1], args[2], VSVersion2005);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("install problem: " + ex.Message);
                }

            }
            else if (args[0].Equals("-UnInstall", StringComparison.CurrentCultureIgnoreCase))
            {
                try
                {
                    //uninstall tab and controls
                    pg.UninstallControl(args[1], VSVersion2008);
                    pg.UninstallControl(args[1], VSVersion2005);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("un-install problem: " + ex.Message);
                }

            }
            // The collection after Revoke lets runtime wrappers for COM objects be finalized
            // before the process exits.
            try
            {
                pg.Revoke();
                GC.Collect();
                GC.WaitForPendingFinalizers();

            }
            catch (Exception ex)
            {
                Console.WriteLine("cleanup problem: " + ex.Message);
            }
        }

        /// <summary>
        /// version is the text appended to TabName, e.g. "Controls" yields the tab "GTP.NET
        /// Controls".
        /// </summary>
        void InstallControl(string version, string ctrlPath, string VSVersion)
        {
            Console.WriteLine("InstallControl " + version + " " + VSVersion);

            Type type = Type.GetTypeFromProgID(VSVersion);
            // An unregistered ProgID only prints a message, so Main can still try the other
            // version.
            if (type == null) { Console.WriteLine(VSVersion + " not found"); return; }
            EnvDTE.DTE dte = (EnvDTE.DTE)Activator.CreateInstance(type, true);

            //create new project in temp folder
            string tempFileName = Path.GetFileNameWithoutExtension(Path.GetTempFileName());
            // GetTempFileName creates a file such as "tmp1A2.tmp"; its name without extension
            // gives the directory "tmp1A2" under the temp path for the dummy project.
            string projectDirectory = string.Format("{0}{1}", Path.GetTempPath(), tempFileName);
            Solution2 s2;
            s2 = dte.Solution as Solution2;
            string winAppTemplate = s2.GetProjectTemplate("WindowsApplication.zip", "CSharp");
            s2.AddFromTemplate(winAppTemplate, projectDirectory, "dummyproj", false);

            //locate toolbox
            EnvDTE.Window wnd = dte.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox);
            EnvDTE.ToolBox toolBox = (EnvDTE.ToolBox)wnd.Object;

            //add tab and controls
            EnvDTE.ToolBoxTab tab;
            // Item throws rather than returning null when no tab has that name, so the catch turns
            // a missing tab into a signal to add it, while an existing tab is reused.
            try
            {
                tab = toolBox.ToolBoxTabs.Item(TabName + " " + version);
            }
            catch
            {
                tab = null;
            }

            if (tab == null) tab = toolBox.ToolBoxTabs.Add(TabName + " " + version);
            tab.Activate();

            tab.ToolBoxItems.Add("melriLia", ctrlPath, EnvDTE.vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);

            //close project / solution
            dte.Solution.Close(false);

            Marshal.ReleaseComObject(dte);

            Console.WriteLine("Control Installed!!!");
        }

        void UninstallControl(string version, string VSVersion)
        {
            Console.WriteLine("UninstallControl " + version + " " + VSVersion);
            Type type = Type.GetTypeFromProgID(VSVersion);
            if (type == null) { Console.WriteLine(VSVersion + " not found"); return; }
            EnvDTE.DTE dte = (EnvDTE.DTE)Activator.CreateInstance(type, true);

            //locate toolbox
            EnvDTE.Window wnd = dte.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox);
            EnvDTE.ToolBox toolBox = (EnvDTE.ToolBox)wnd.Object;

            //delete tab
            EnvDTE.ToolBoxTab tab = toolBox.ToolBoxTabs.Item(TabName + " " + version);
            // Unlike install, the lookup is not guarded, so a missing tab throws and Main reports
            // it as an un-install problem.
            tab.Activate();
            tab.Delete();

            Marshal.ReleaseComObject(dte);

            Console.WriteLine("Control Uninstalled!!!");
        }

        void Register()
        {
            IOleMessageFilter filter;
            // The previous filter is not kept, so Revoke installs no filter rather than restoring
            // it.
            CoRegisterMessageFilter(this, out filter);
        }

        void Revoke()
        {
            IOleMessageFilter filter;
            CoRegisterMessageFilter(null, out filter);
        }

        #region IOleMessageFilter Members

        /// <summary>
        /// Returning 0 accepts every incoming call.
        /// </summary>
        public int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            return 0;
        }

        public int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            // Returning 200 asks COM to retry the rejected call after 200 milliseconds.
            if (dwRejectType == 2)
                // flag = SERVERCALL_RETRYLATER.
                return 200;
            return -1; // Too busy; cancel call.
        }

        public int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            // The same value is returned for every pending message, whatever its type.
            return 2;
        }

        #endregion
    }

    /// <summary>
    /// The GUID is the interface ID of the standard OLE message filter; PreserveSig keeps the int
    /// returns as raw values instead of turning them into exceptions.
    /// </summary>
    [ComImport, Guid("00000016-0000-0000-C000-000000000046"),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IOleMessageFilter
    {
        [PreserveSig]
        int HandleInComingCall(
                       int dwCallType,
                       IntPtr hTaskCaller,
                       int dwTickCount,
                       IntPtr lpInterfaceInfo);

        [PreserveSig]
        int RetryRejectedCall(
                       IntPtr hTaskCallee,
                       int dwTickCount,
                       int dwRejectType);

        [PreserveSig]
        int MessagePending(
                       IntPtr hTaskCallee,
                       int dwTickCount,
                       int dwPendingType);
    }
}
