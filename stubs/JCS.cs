// Stand-in for the JCS.Common and JCS.Components component library, which no package registry
// serves: only the members that BlogBot calls, written from their callers.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace JCS.Common
{
    public static class FormatHelper
    {
        public static string FormatDate(DateTime? date)
        {
            return FormatDate(date, true);
        }

        /// <summary>
        /// The date in the current culture's short form, with the time when withTime is true; "" for no date.
        /// </summary>
        public static string FormatDate(DateTime? date, bool withTime)
        {
            if (!date.HasValue) return "";
            return withTime ? date.Value.ToString("g") : date.Value.ToShortDateString();
        }
    }

    public static class FileIOHelper
    {
        /// <summary>
        /// True when the drive that holds the path is formatted FAT32.
        /// </summary>
        public static bool DriveIsFat32(string driveName)
        {
            try
            {
                return string.Equals(new DriveInfo(driveName).DriveFormat, "FAT32", StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

namespace JCS.Components
{
    /// <summary>
    /// A horizontal separator line across the control's width.
    /// </summary>
    public class Line : Control
    {
        public Line()
        {
            SetStyle(ControlStyles.Selectable, false);
            Height = 2;
        }

        public bool Is3D { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, Width, 0);
            if (Is3D) e.Graphics.DrawLine(SystemPens.ControlLightLight, 0, 1, Width, 1);
        }
    }

    /// <summary>
    /// A container drawn with a one-pixel border.
    /// </summary>
    public class Box : Panel
    {
        public Box()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public bool Is3D { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            if (Is3D) ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
            else e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds);
        }
    }
}
