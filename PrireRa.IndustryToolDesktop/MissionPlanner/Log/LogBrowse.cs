using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MissionPlanner.Log
{
    /// <summary>
    /// 飞行日志查看窗口: 逐行列出日志文件的记录(文本日志按行; 二进制内容按16字节一行的十六进制)
    /// </summary>
    public class LogBrowse : Form
    {
        private readonly ListBox _lines = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, Font = new Font(FontFamily.GenericMonospace, 9f) };

        public string LogFilename { get; set; }

        public Color BGColor { get; set; } = SystemColors.Window;

        public Color TextColor { get; set; } = SystemColors.WindowText;

        public Color ControlBGColor { get; set; } = SystemColors.Control;

        public LogBrowse()
        {
            Width = 800;
            Height = 600;
            Controls.Add(_lines);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = Path.GetFileName(LogFilename);
            BackColor = ControlBGColor;
            _lines.BackColor = BGColor;
            _lines.ForeColor = TextColor;
            _lines.Items.AddRange(ReadLines(LogFilename));
        }

        /// <summary>
        /// 日志记录行
        /// </summary>
        private static string[] ReadLines(string filename)
        {
            var data = File.ReadAllBytes(filename);
            if (Array.TrueForAll(data, b => b >= 0x20 || b == '\n' || b == '\r' || b == '\t'))
            {
                return File.ReadAllLines(filename);
            }
            var lines = new string[(data.Length + 15) / 16];
            for (int i = 0; i < lines.Length; i++)
            {
                int n = Math.Min(16, data.Length - i * 16);
                lines[i] = $"{i * 16:X8}  {BitConverter.ToString(data, i * 16, n).Replace('-', ' ')}";
            }
            return lines;
        }
    }
}
