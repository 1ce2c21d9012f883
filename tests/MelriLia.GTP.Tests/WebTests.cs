/*
 * These tests run the sample site through a bash script, one instance per test class on its own
 * ports, and drive it over HTTP. The page tests read the row images, image-map areas and hidden
 * fields out of the returned HTML with regular expressions. They then post those fields back with
 * a chosen event argument, as a client-side click would, and check how the next page changes. The
 * image tests read the two image handlers directly and check which files on disk they will serve
 * and delete.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace MelriLia.GTP.Tests
{
    /// <summary>The sample site served as the README says (Sample2/host/site.sh), on its own ports.</summary>
    public class Site : IDisposable
    {
        /// <summary>
        /// Shared by every Site instance, so each fixture gets its own index: the second one gets
        /// HTTP port 18081 and run folder suffix 1.
        /// </summary>
        static int next = 0;
        readonly string script, runDir;
        readonly int httpPort;
        public readonly string Url;

        public Site()
        {
            int n = next++;
            httpPort = 18080 + n;
            // Climbs five folders above the test binaries to reach the folder that holds Sample2.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", ".."));
            script = Path.Combine(root, "Sample2", "host", "site.sh");
            runDir = Path.Combine(Path.GetTempPath(), "MelriLia.GTP.Tests.site" + n);
            Url = "http://127.0.0.1:" + httpPort + "/";
            // Starting the site is part of construction, so a failed start fails the fixture
            // before any test runs.
            Assert.Equal(0, Run("start"));
        }

        int Run(string verb)
        {
            // The script path is quoted so a checkout path with spaces stays one argument.
            var info = new ProcessStartInfo("bash", "\"" + script + "\" " + verb) { UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["HTTP_PORT"] = httpPort.ToString();
            info.EnvironmentVariables["FCGI_PORT"] = (httpPort + 1000).ToString();
            // Derived from the last digit of the HTTP port, so port 18081 gives 91.
            info.EnvironmentVariables["DISPLAY_NUMBER"] = (90 + httpPort % 10).ToString();
            info.EnvironmentVariables["RUN_DIR"] = runDir;
            using (Process p = Process.Start(info))
            {
                // Output is read to the end before waiting, so the script cannot block on a full
                // output pipe.
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        /// <summary>
        /// Passes the same ports and run folder as start, so the script stops this instance and no
        /// other.
        /// </summary>
        public void Dispose() { Run("stop"); }

        public string Get(string path) { using (var web = new WebClient()) return web.DownloadString(Url + path); }

        public byte[] GetBytes(string path) { using (var web = new WebClient()) return web.DownloadData(Url + path); }

        /// <summary>Posts the page back as its form does when an area calls __doPostBack.</summary>
        public string PostBack(string html, string argument)
        {
            var fields = new NameValueCollection();
            // Only hidden inputs written with type, name, id and value in that order are copied,
            // and their values are HTML-decoded before they are sent back.
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                fields[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            // All postbacks go to the chart control, whatever area the argument names.
            fields["__EVENTTARGET"] = "Gantt_ASP1";
            fields["__EVENTARGUMENT"] = argument;
            using (var web = new WebClient())
                return Encoding.UTF8.GetString(web.UploadValues(Url + "WebForm1.aspx", fields));
        }
    }

    public class WebTests : IClassFixture<Site>
    {
        readonly Site site;
        public WebTests(Site site) { this.site = site; }

        internal static MatchCollection RowImages(string html)
        {
            // Group 1 is the image URL, still HTML-encoded. Group 2 is the row's map suffix.
            return Regex.Matches(html, "<img src=\"(MelriLia/GTP/WEB/GTPImg.aspx\\?filename=[^\"]+)\" usemap=\"#Gantt_ASP1_([0-9_]+)\"");
        }

        static TimeSpan ShownSpan(string html)
        {
            // The scale image's title holds the shown start and stop, and their difference is the
            // shown time span.
            Match m = Regex.Match(html, "usemap=\"#Gantt_ASP1_scale\"[^>]* title=\"([^\"]+) - ([^\"]+)\"");
            return DateTime.Parse(m.Groups[2].Value) - DateTime.Parse(m.Groups[1].Value);
        }

        [Fact]
        public void PageShowsOneRowImageForEachShownRowWithItsItemsDrawn()
        {
            string html = site.Get("WebForm1.aspx");
            MatchCollection rows = RowImages(html);
            Assert.Equal(31, rows.Count);
            Assert.Equal("0", rows[0].Groups[2].Value);
            using (Bitmap image = new Bitmap(new MemoryStream(site.GetBytes(WebUtility.HtmlDecode(rows[0].Groups[1].Value)))))
            {
                // Finds the first map area whose link names TimeItem 0, the item drawn in row 0.
                Match area = Regex.Match(html, "<area shape=\"rect\" coords=\"(\\d+),(\\d+),(\\d+),(\\d+)\"[^>]*TimeItem\\|0\\|");
                // Samples the centre of the area: coords 100,4,140,14 give the point (120, 9).
                int x = (int.Parse(area.Groups[1].Value) + int.Parse(area.Groups[3].Value)) / 2;
                int y = (int.Parse(area.Groups[2].Value) + int.Parse(area.Groups[4].Value)) / 2;
                Color c = image.GetPixel(x, y);
                Assert.True(c.G > 200 && c.B > 200 && c.R < 230, c.ToString());
                // A pixel 10 to the right of the area must differ, which shows the colour belongs
                // to the item and not the background.
                Color outside = image.GetPixel(int.Parse(area.Groups[3].Value) + 10, y);
                Assert.NotEqual(c, outside);
            }
        }

        [Fact]
        public void ScaleAreasZoomInAndOutAndAnItemsClickPointIsOnItsShownPart()
        {
            string html = site.Get("WebForm1.aspx");
            string zoomedIn = site.PostBack(html, "ScaleInc|");
            Assert.True(ShownSpan(zoomedIn) < ShownSpan(html));
            Match item = Regex.Match(zoomedIn, "coords=\"(\\d+),\\d+,(\\d+),\\d+\"[^>]*TimeItem\\|0\\|(-?\\d+)\\|");
            // The third field of the item's argument must equal the horizontal middle of its area
            // after zooming, for example coords 100 and 140 give 120.
            Assert.Equal((int.Parse(item.Groups[1].Value) + int.Parse(item.Groups[2].Value)) / 2, int.Parse(item.Groups[3].Value));
            string zoomedOut = site.PostBack(zoomedIn, "ScaleDec|");
            Assert.True(ShownSpan(zoomedOut) > ShownSpan(zoomedIn));
        }

        [Fact]
        public void NodeButtonCollapsesX1AndItsFiveChildrenLeave()
        {
            string html = site.Get("WebForm1.aspx");
            string collapsed = site.PostBack(html, "GridNodeButton|0");
            // Collapsing row 0 removes exactly five row images. Children x11 to x15 go away and
            // the next top row x2 stays.
            Assert.Equal(RowImages(html).Count - 5, RowImages(collapsed).Count);
            Assert.Contains(">x11<", html);
            Assert.DoesNotContain(">x11<", collapsed);
            Assert.DoesNotContain(">x15<", collapsed);
            Assert.Contains(">x2<", collapsed);
        }

        [Fact]
        public void CollapseAfterASortSurvivesAPostBack()
        {
            // Sort|1 is posted twice, each time on the page returned by the previous post.
            string descending = site.PostBack(site.PostBack(site.Get("WebForm1.aspx"), "Sort|1"), "Sort|1");
            string collapsed = site.PostBack(descending, "GridNodeButton|25");
            Assert.Equal(26, RowImages(collapsed).Count);
            // A later zoom must keep the 26 rows, so the collapsed state has to survive a postback
            // after the sort.
            Assert.Equal(26, RowImages(site.PostBack(collapsed, "ScaleInc|")).Count);
        }

        [Fact]
        public void ClientMoveAndResizeAsTheScriptPostsThemChangeTheItemsDates()
        {
            string html = site.Get("WebForm1.aspx");
            Assert.Contains("<script src=\"/WebResource.axd?", html);
            // The fields are split on '|'. Fields 3 and 4 are the start and stop of item 0,0,0 in
            // ticks.
            string[] d = Regex.Match(html, "data-item=\"(0\\|0\\|0\\|[^\"]+)\"").Groups[1].Value.Split('|');
            DateTime start = new DateTime(long.Parse(d[3])), stop = new DateTime(long.Parse(d[4]));
            string moved = site.PostBack(html, "TimeItemClientMove|0|0|0|" + start.AddDays(2).Ticks);
            // Both dates are shifted by two days. The expected title is formatted with this
            // process's current culture.
            Assert.Contains(string.Format("title=\"{0:g} - {1:g}\" href=\"javascript:__doPostBack('Gantt_ASP1','TimeItem|0|", start.AddDays(2), stop.AddDays(2)), moved);
            // Posts from the original page, not the moved one, so only the stop moves by three
            // days.
            string resized = site.PostBack(html, "TimeItemClientResize|0|0|0|" + start.Ticks + "|" + stop.AddDays(3).Ticks);
            Assert.Contains(string.Format("title=\"{0:g} - {1:g}\" href=\"javascript:__doPostBack('Gantt_ASP1','TimeItem|0|", start, stop.AddDays(3)), resized);
        }
    }

    public class GetImageTests : IClassFixture<Site>
    {
        readonly Site site;
        public GetImageTests(Site site) { this.site = site; }

        [Fact]
        public void GetImageAnswersAMissWithItsOwnImageAndServesACachedOne()
        {
            // A file name that is not cached still gets an image back, 300 by 50 pixels.
            using (Bitmap miss = new Bitmap(new MemoryStream(site.GetBytes("GetImage.axd?filename=nothing.png"))))
                Assert.Equal(new Size(300, 50), miss.Size);
            string html = site.Get("WebForm1.aspx");
            string name = Regex.Match(html, "GTPImg.aspx\\?filename=([^\"]+)\" usemap=\"#Gantt_ASP1_0\"").Groups[1].Value;
            byte[] cached = site.GetBytes("GetImage.axd?filename=" + name);
            // The two handlers must return the same bytes for the same cached name.
            Assert.Equal(site.GetBytes("MelriLia/GTP/WEB/GTPImg.aspx?filename=" + name), cached);
            using (Bitmap row = new Bitmap(new MemoryStream(cached)))
                Assert.Equal(19, row.Height);

            // A file on disk is served once, and deleted, only from the temporary folder the images are written to.
            string inTemp = Path.Combine(Path.GetTempPath(), "gtp-test.png"), outside = "/var/tmp/gtp-test.png";
            foreach (string file in new[] { inTemp, outside })
                using (Bitmap image = new Bitmap(10, 10)) image.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            Assert.NotEmpty(site.GetBytes("MelriLia/GTP/WEB/GTPImg.aspx?filename=" + Uri.EscapeDataString(inTemp)));
            Assert.Empty(site.GetBytes("MelriLia/GTP/WEB/GTPImg.aspx?filename=" + Uri.EscapeDataString(outside)));
            Assert.False(File.Exists(inTemp));
            Assert.True(File.Exists(outside));
            // Removes the file kept outside the temporary folder.
            File.Delete(outside);
        }
    }
}
