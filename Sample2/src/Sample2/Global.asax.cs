/*
 * Application class for the web application. Its constructor only builds the designer's component
 * container, and every application, session and request event handler is empty, so it adds no
 * behaviour to startup, requests, authentication, errors or shutdown.
 */
#region

using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;

#endregion

namespace Sample2
{
    /// <summary>
    ///     Zusammenfassung für Global.
    /// </summary>
    public class Global : HttpApplication
    {
        /// <summary>
        ///     Erforderliche Designervariable.
        /// </summary>
        private IContainer components = null;

        public Global()
        {
            // ASP.NET may create several HttpApplication instances, so this runs once per
            // instance, not once per application; per-application setup belongs in
            // Application_Start instead.
            InitializeComponent();
        }

        protected void Application_Start(Object sender, EventArgs e)
        {
        }

        protected void Session_Start(Object sender, EventArgs e)
        {
        }

        protected void Application_BeginRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_EndRequest(Object sender, EventArgs e)
        {
        }

        protected void Application_AuthenticateRequest(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Unhandled request exceptions reach this handler, and since it is empty they fall through
        /// to ASP.NET's default error handling.
        /// </summary>
        protected void Application_Error(Object sender, EventArgs e)
        {
        }

        protected void Session_End(Object sender, EventArgs e)
        {
        }

        protected void Application_End(Object sender, EventArgs e)
        {
        }

        #region Vom Web Form-Designer generierter Code

        /// <summary>
        ///     Erforderliche Methode für die Designerunterstützung.
        ///     Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }

        #endregion
    }
}
