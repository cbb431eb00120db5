using System;
using System.Windows.Forms;
using MainWindow = OneButtonCommissioning.InverterEdge;

namespace InverterSelections
{
    /// <summary>
    /// The picture button's window: picking a series starts the same run as that series'
    /// 一键调试 menu entry on the owning main window.
    /// </summary>
    public class InverterSelection : Form
    {
        public InverterSelection()
        {
            Text = "选择变频器系列";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(220, 200);
            AddButton("G120", MainWindow.InverterSeries.G120, 0);
            AddButton("G120X/G120XA", MainWindow.InverterSeries.G120XA, 1);
            AddButton("V20", MainWindow.InverterSeries.V20, 2);
            AddButton("S120", MainWindow.InverterSeries.S120, 3);
            AddButton("S210", MainWindow.InverterSeries.S210, 4);
        }

        private void AddButton(string text, MainWindow.InverterSeries series, int row)
        {
            var button = new Button { Text = text, Name = "button" + series, Left = 20, Top = 12 + row * 37, Width = 180, Height = 30 };
            button.Click += (sender, e) => Pick(series);
            Controls.Add(button);
        }

        /// <summary>The serial series need a port first, as their menu entries do.</summary>
        public void Pick(MainWindow.InverterSeries series)
        {
            var main = (MainWindow)Owner;
            main.SeriesSelection = series;
            if ((series == MainWindow.InverterSeries.G120XA || series == MainWindow.InverterSeries.V20) && main.comPort == "0")
                MessageBox.Show("请先选择连接变频器使用的串口号！");
            else
                main.OBTStart();
            Close();
        }
    }
}
