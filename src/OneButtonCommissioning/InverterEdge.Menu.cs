/*
 * Menu and worker wiring for the main window. Each commissioning menu item stores a series in
 * SeriesSelection and calls OBTStart, which starts backgroundWorker_Openness; DoWork picks the
 * routine for that series, and the completion handler reports any error and resets the status
 * text. The two online parameter windows are built at load and kept in static fields. They are
 * rebuilt only after they have been disposed, and ShowForm shows one of them at a time. A comPort
 * of "0" means no serial port has been chosen, and the handlers that need a port refuse to run
 * then.
 */
using System;
using System.Windows.Forms;
using SPSelect;

namespace OneButtonCommissioning
{
    public partial class InverterEdge : Form
    {
        /// <summary>
        /// checkforFile copies any missing template workbook from the parent of the working
        /// directory into rootPath before any run reads them. The parameter windows are then built
        /// with the comPort value at load, which is "0" until a port is chosen;
        /// CommSeleToolStripMenuItem_Click disposes them so that later opens rebuild them.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            System.IO.DirectoryInfo dirInfo = System.IO.Directory.GetParent(Environment.CurrentDirectory);
            checkforFile(rootPath, dirInfo.FullName);

            // Online G120x inverter parameter panel
            Form_WriteOnlineG120XA = new parameter_modify.G120XA_para_modify(comPort);

            // Online V20 inverter parameter panel
            Form_WriteOnlineV20 = new parameter_modify.V20_para_modify(comPort);
        }

        private void g120ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This handler, like the S120 and S210 handlers, passes no port, so it starts without
            // the comPort check.
            this.SeriesSelection = InverterSeries.G120;
            OBTStart();
        }

        private void g120XAToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SeriesSelection = InverterSeries.G120XA;
            // SeriesSelection is already set even when the run is refused, because the assignment
            // comes before the port check.
            if (comPort == "0")
            {
                MessageBox.Show("请先选择连接变频器使用的串口号！");
            }
            else
                OBTStart();
            
        }

        public void OpenSPSelection()
        {
            SPSelect.SPortSelection spSelection = new SPSelect.SPortSelection();
            spSelection.Owner = this;
            spSelection.Show();
        }

        /// <summary>
        /// A click while a run is busy does nothing here, even though the handler has already
        /// overwritten SeriesSelection. The running DoWork read that field once at its start and is
        /// not affected.
        /// </summary>
        public void OBTStart()
        {
            if (!this.backgroundWorker_Openness.IsBusy)
                this.backgroundWorker_Openness.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread, so the commissioning methods show dialogs with
        /// DefaultDesktopOnly or through Invoke, and the status goes through Invoke too.
        /// </summary>
        private void backgroundWorker_Openness_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Each case sets the status text through Invoke before the long call. Any exception
            // thrown by the chosen routine ends DoWork and reaches RunWorkerCompleted in e.Error.
            switch (this.SeriesSelection)
            {
                case InverterSeries.G120:
                    this.Invoke(new MethodInvoker(delegate { this.toolStripStatusLabel1.Text = "当前状态：G120变频器一键调试正在进行"; }));
                    G120_OntButtonCommissioning();
                    break;
                case InverterSeries.G120XA:
                    this.Invoke(new MethodInvoker(delegate { this.toolStripStatusLabel1.Text = "当前状态：G120XA变频器一键调试正在进行"; }));
                    G120XA_Onebuttontuning.Onebuttontuing g120xa_onebuttontuning = new G120XA_Onebuttontuning.Onebuttontuing();
                    g120xa_onebuttontuning.OneButtonTuning(comPort);
                    break;
                case InverterSeries.V20:
                    this.Invoke(new MethodInvoker(delegate { this.toolStripStatusLabel1.Text = "当前状态：V20变频器一键调试正在进行"; }));
                    V20_Commission.V20_Onebuttontuning V20OBT = new V20_Commission.V20_Onebuttontuning();
                    V20OBT.Onebuttontuning(comPort);
                    break;
                case InverterSeries.S120:
                    this.Invoke(new MethodInvoker(delegate { this.toolStripStatusLabel1.Text = "当前状态：S120变频器一键调试正在进行"; }));
                    S120_OnButtonCommissioning();
                    break;
                case InverterSeries.S210:
                    this.Invoke(new MethodInvoker(delegate { this.toolStripStatusLabel1.Text = "当前状态：S210变频器一键调试正在进行"; }));
                    S210_OnButtonCommissioning();
                    break;
            }
        }

        private void backgroundWorker_Openness_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // This handler runs back on the UI thread, so the label is set directly. The status
            // returns to idle whether the run ended normally, returned early or threw.
            if (e.Error != null)
                MessageBox.Show("一键调试因错误结束：" + e.Error.Message, "提示");
            this.toolStripStatusLabel1.Text = "当前状态：空闲";
        }

        private void v20ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SeriesSelection = InverterSeries.V20;
            if (comPort == "0")
            {
                MessageBox.Show("请先选择连接变频器使用的串口号！");
            }
            else
            OBTStart();

        }

        private void g120XG120XAToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Online G120x inverter parameter panel
            if (comPort == "0")
            {
                MessageBox.Show("请先选择连接变频器使用的串口号！");
            }

            else
            {
                // The cached window is rebuilt only after it has been disposed, which happens when
                // it is closed or when a serial port change disposes it. The new instance takes
                // the current comPort.
                if (Form_WriteOnlineG120XA.IsDisposed)
                {
                    Form_WriteOnlineG120XA = new parameter_modify.G120XA_para_modify(comPort);
                    Form_WriteOnlineG120XA.StartPosition = FormStartPosition.CenterScreen;
                    Form_WriteOnlineG120XA.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                    }
                    ShowForm(Form_WriteOnlineG120XA);
            }
        }

        private void v20ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (comPort == "0")
            {
                MessageBox.Show("请先选择连接变频器使用的串口号！");
            }

            else
            {
                if (Form_WriteOnlineV20.IsDisposed)
                {
                    Form_WriteOnlineV20 = new parameter_modify.V20_para_modify(comPort);
                Form_WriteOnlineV20.StartPosition = FormStartPosition.CenterScreen;
                Form_WriteOnlineV20.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                }
                ShowForm(Form_WriteOnlineV20);

            }
        }

        /// <summary>
        /// This field is static, so it is shared by every InverterEdge instance and records the
        /// window that ShowForm made visible last.
        /// </summary>
        public static Form currentForm;

        #region ShowForm
        /// <summary>
        /// Showing the current window again returns at once. Otherwise the previous window is
        /// hidden, not closed, so it keeps its state and IsDisposed stays false. Any exception is
        /// shown in a message box and not rethrown.
        /// </summary>
        public void ShowForm(Form frm)
        {
            lock (this)
            {
                try
                {
                    if (currentForm != null)
                    {
                        if (currentForm == frm)
                        {
                            return;
                        }
                        else
                        {
                            currentForm.Hide();
                        }
                    }
                    currentForm = frm;//Set the form showing currently
                    frm.TopLevel = true;
                    frm.Owner = this;
                    frm.Show();
                    this.Refresh();
                    // Only the first child control gets focus, because the loop breaks after one
                    // pass.
                    foreach (Control childcontrol in frm.Controls)
                    {
                        childcontrol.Focus();
                        break;
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }
        #endregion

        /// <summary>
        /// Disposing both cached parameter windows after the port dialog opens makes the next open
        /// rebuild them, so they pick up whatever comPort holds then.
        /// </summary>
        private void CommSeleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenSPSelection();
            if(!Form_WriteOnlineV20.IsDisposed)
                Form_WriteOnlineV20.Dispose();
            if (!Form_WriteOnlineG120XA.IsDisposed)
                Form_WriteOnlineG120XA.Dispose();
        }

        #region Declarations
        public static parameter_modify.G120XA_para_modify Form_WriteOnlineG120XA;
        public static parameter_modify.V20_para_modify Form_WriteOnlineV20;
        #endregion

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            
        }

        private void s120ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SeriesSelection = InverterSeries.S120;
            OBTStart();
        }

        private void s210ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SeriesSelection = InverterSeries.S210;
            OBTStart();
        }
    }


}
