using System;
using System.IO.Ports;
using System.Windows.Forms;
using MainWindow = OneButtonCommissioning.InverterEdge;

namespace SPSelect
{
    /// <summary>
    /// 串口设置: lists the machine's serial ports; the one picked becomes the owning main
    /// window's comPort.
    /// </summary>
    public class SPortSelection : Form
    {
        private readonly ComboBox ports = new ComboBox { Name = "comboBoxPorts", Left = 20, Top = 20, Width = 180, DropDownStyle = ComboBoxStyle.DropDownList };

        public SPortSelection()
        {
            Text = "串口设置";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(220, 100);
            ports.Items.AddRange(SerialPort.GetPortNames());
            if (ports.Items.Count > 0)
                ports.SelectedIndex = 0;
            var ok = new Button { Name = "buttonOK", Text = "确定", Left = 20, Top = 55, Width = 180, Height = 30 };
            ok.Click += (sender, e) => Pick(ports.SelectedItem as string);
            Controls.Add(ports);
            Controls.Add(ok);
        }

        public void Pick(string port)
        {
            if (port == null)
            {
                MessageBox.Show("没有找到可用的串口！");
                return;
            }
            ((MainWindow)Owner).comPort = port;
            Close();
        }
    }
}
