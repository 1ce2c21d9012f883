#region

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web.UI;

#endregion

namespace MelriLia.GTP.WEB
{
    /// <summary>
    ///     Die Klasse stellt ein zwischengespeichertes Bild dar.
    /// </summary>
    public class GTPImg : Page
    {
        private void Page_Load(object sender, EventArgs e)
        {
            string s = Request.QueryString.Get("filename");
            var _ms = s == null ? null : (MemoryStream) Page.Cache.Get(s);

            if (_ms != null)
            {
                Response.ContentType = "image/png";
                _ms.WriteTo(Response.OutputStream);
            }
            else
            {
                Image _img = null;

                // Only the temporary images inside GetImage's image folder are served (and deleted).
                if (File.Exists(s) && GetImage.IsInsideImagePath(s))
                {
                    _img = Image.FromFile(s);
                    try
                    {
                        Response.ContentType = "image/png";
                        var _newms = new MemoryStream();
                        _img.Save(_newms, ImageFormat.Png);
                        _newms.WriteTo(Response.OutputStream);
                        _img.Dispose();
                        File.Delete(s);
                    }
                    catch (Exception)
                    {
                        Response.ClearContent();
                        Response.StatusCode = 500;
                    }
                    finally
                    {
                        _img.Dispose();
                    }
                }
            }
        }

        #region Vom Web Form-Designer generierter Code

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Dieser Aufruf ist für den ASP.NET Web Form-Designer erforderlich.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///     Erforderliche Methode für die Designerunterstützung.
        ///     Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            Load += Page_Load;
        }

        #endregion
    }
}
