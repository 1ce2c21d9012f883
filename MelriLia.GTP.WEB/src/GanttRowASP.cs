/*
 * Internal per-row record holding a rectangle, a file name and three string builders that each
 * instance creates for itself.
 */
using System.Drawing;
using System.Text;

namespace MelriLia.GTP.WEB {
    internal class GanttRowASP {
        public Rectangle Rect;
        public StringBuilder PreStr = new StringBuilder();
        public StringBuilder PreStr2 = new StringBuilder();
        public StringBuilder PostStr = new StringBuilder();
        public string Filename;

    }
}
