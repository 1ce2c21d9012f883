/*
 * An HTTP handler that answers every request with a PNG chosen by the "filename" query value. It
 * first looks for a MemoryStream stored in the ASP.NET cache under that name. If there is none and
 * the cache marks run time with StoreTemporaryImagesOnDisk false, it draws a "Cannot load" image.
 * Otherwise it serves the file from disk if it exists inside LimitAccessToOnlyThisImagePath,
 * re-encodes it as PNG and deletes it; if not, it draws a "Cache miss" image. The allowed folder
 * is static, so it is shared by all handler instances.
 */
using System;
using System.Linq;
using System.Web;

using System.Drawing;

namespace MelriLia.GTP.WEB
{
    public class GetImage : IHttpHandler
    {
        private static string _ImagePath = System.IO.Path.GetTempPath(); // images can be get in this folder and in the sub-folders, too.

        public bool IsReusable
        {
            get { return true; }
        }
        /// <summary>
        /// Only files inside this folder or its sub-folders are served: by default the temporary folder,
        /// where Gantt_ASP writes its images with StoreTemporaryImagesOnDisk. Empty serves any path.
        /// </summary>
        public static string LimitAccessToOnlyThisImagePath
        {
            get { return _ImagePath; }
            set { _ImagePath = value; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string filename = context.Request.QueryString.Get("filename");

            // Cache.Get rejects a null key, so a missing query value skips the lookup and goes to
            // the fallback paths.
            System.IO.MemoryStream MS = filename == null ? null : (System.IO.MemoryStream)context.Cache.Get(filename);
            if (MS != null)
            {
                context.Response.ContentType = "image/png";
                // WriteTo copies the stream's whole buffer whatever its Position.
                MS.WriteTo(context.Response.OutputStream);
            }
            else
            {
                // A missing "isRuntime" entry gives null, which counts as not run time and leads
                // to the disk path.
                bool? IsRuntime = (bool?)context.Cache.Get("isRuntime");
                Image imgTmp = null;
                if (IsRuntime != null && IsRuntime == true)
                {
                    bool StoreTemporaryImagesOnDisk = (bool)context.Cache.Get("StoreTemporaryImagesOnDisk");
                    if (StoreTemporaryImagesOnDisk == false)
                    {
                        imgTmp = new Bitmap(300, 50);
                        using (Graphics g = Graphics.FromImage(imgTmp))
                        using (Font font = new Font("Arial", 8))
                        using (SolidBrush brush = new SolidBrush(Color.Black))
                        g.DrawString("Cannot load that file: " + filename, font, brush,
                        Rectangle.FromLTRB(0, 0, 300, 50), new StringFormat());

                        context.Response.ContentType = "image/png";
                        MS = new System.IO.MemoryStream();
                        imgTmp.Save(MS, System.Drawing.Imaging.ImageFormat.Png);
                        MS.WriteTo(context.Response.OutputStream);
                        imgTmp.Dispose();
                        MS.Close();
                        return;
                    }
                }
                // File.Exists returns false for null, so a missing filename ends in the cache-miss
                // image.
                if (System.IO.File.Exists(filename) && IsInsideImagePath(filename))
                {
                    // FromFile keeps the file open until the image is disposed, which is why it is
                    // disposed before the Delete below.
                    imgTmp = System.Drawing.Image.FromFile(filename);
                    try
                    {
                        context.Response.ContentType = "image/png";
                        MS = new System.IO.MemoryStream();
                        imgTmp.Save(MS, System.Drawing.Imaging.ImageFormat.Png);
                        MS.WriteTo(context.Response.OutputStream);
                        imgTmp.Dispose();
                        // The file is removed after one serving, so a second request for the same
                        // name gets the cache-miss image.
                        System.IO.File.Delete(filename);
                    }
                    catch (Exception)
                    {
                        // Drops any partly written PNG so the client gets only the 500 status.
                        context.Response.ClearContent();
                        context.Response.StatusCode = 500;
                    }
                    finally
                    {
                        imgTmp.Dispose();
                    }
                }
                else
                {
                    // The message is drawn inside 300 by 50 pixels; a long filename wraps and may
                    // be cut off at the bottom.
                    imgTmp = new Bitmap(300, 50);
                    using (Graphics g = Graphics.FromImage(imgTmp))
                    using (Font font = new Font("Arial", 8))
                    using (SolidBrush brush = new SolidBrush(Color.Black))
                    g.DrawString("Cache miss: " + filename, font, brush,
                    Rectangle.FromLTRB(0, 0, 300, 50), new StringFormat());

                    context.Response.ContentType = "image/png";
                    MS = new System.IO.MemoryStream();
                    imgTmp.Save(MS, System.Drawing.Imaging.ImageFormat.Png);
                    MS.WriteTo(context.Response.OutputStream);
                    imgTmp.Dispose();
                    MS.Close();
                }
            }
        }

        /// <summary>
        /// Whether the file lies inside LimitAccessToOnlyThisImagePath (always, while it is empty).
        /// </summary>
        public static bool IsInsideImagePath(string filename)
        {
            if (string.IsNullOrEmpty(LimitAccessToOnlyThisImagePath))
                return true;
            try
            {
                string basePath = System.IO.Path.GetFullPath(LimitAccessToOnlyThisImagePath);
                // The trailing separator stops a sibling folder with the same prefix from
                // matching: base "C:\Temp" becomes "C:\Temp\", so "C:\TempOther\a.png" fails.
                if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()))
                    basePath += System.IO.Path.DirectorySeparatorChar;
                // GetFullPath resolves ".." segments, so "C:\Temp\..\a.png" becomes "C:\a.png" and
                // lies outside the base.
                string fullPath = System.IO.Path.GetFullPath(filename);
                // The comparison ignores case, so "c:\temp\x.png" matches base "C:\Temp\".
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Paths that GetFullPath cannot resolve count as outside.
                return false;
            }
        }
    }
}
