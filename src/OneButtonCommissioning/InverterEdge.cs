/*
 * Builds, downloads and commissions SINAMICS G120 drives through TIA Portal Openness from an Excel
 * configuration sheet, and passes S120 and S210 runs to their own classes.
 * G120_OntButtonCommissioning drives the whole sequence: it starts TIA Portal, creates or opens a
 * project into the shared project field, and reads the sheet into a SINAMICS_G120 holder. It then
 * configures the device offline, downloads it, writes some values over S7, runs identification,
 * copies the device for further drives, and exports and saves. CreateTiaPortalProject must run
 * before a project is opened or created, and every device helper needs project set. Most helpers
 * report failures in message boxes and return null, false or nothing instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Engineering;
using Siemens.Engineering.MC;
using Siemens.Engineering.HW;
using InverterSelections;
using System.IO;
using Siemens.Engineering.MC.Drives;
using Siemens.Engineering.Download;
using Siemens.Engineering.Download.Configurations;
using Siemens.Engineering.Library.MasterCopies;
using Siemens.Engineering.HW.Features;
using System.Data;
using System.Data.OleDb;
using Siemens.Engineering.MC.Drives.DFI;
using Siemens.Engineering.MC.Drives.Enums;
using Siemens.Engineering.Connection;
using Siemens.Engineering.Upload;
using Siemens.Engineering.Upload.Configurations;
using Siemens.Engineering.Online;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using Siemens.Engineering.Cax;
using Sharp7;
using parameter_modify;
using System.Linq;
using System.Threading;

namespace OneButtonCommissioning
{
    public partial class InverterEdge : Form
    {
        /// <summary>
        /// Holds the path of the project file picked in OpenMyProject. It is empty when that dialog
        /// was cancelled, and it keeps the chosen file even if opening then fails.
        /// </summary>
        private string projectPath;

        /// <summary>
        /// This is the project that every device, network, export and save helper works on.
        /// MyNewProject or OpenMyProject sets it, and it stays null until one of them succeeds.
        /// </summary>
        private Project project = null;
        /// <summary>
        /// Holds the project collection of the TIA Portal instance started by
        /// CreateTiaPortalProject. MyNewProject and OpenMyProject both need it to be set first.
        /// </summary>
        private ProjectComposition projects = null;
        /// <summary>
        /// Holds the copied drives taken from project.Devices[1] onward while copying. The copy
        /// loop fills indices 1 to deviceNumber - 1 and leaves index 0 unset, because the first
        /// drive lives in g120.deviceDrive.
        /// </summary>
        private Device[] deviceDrive = new Device[500];
        /// <summary>
        /// Holds the subnet created for the first drive, or the one read back from an opened
        /// project. The copied drives are connected to this same object.
        /// </summary>
        private Subnet subnet;
        /// <summary>
        /// Holds one address per drive, built by CreateIPAddressArray. Index 0 is the first drive's
        /// address, and index i is the address for project.Devices[i].
        /// </summary>
        private string[] strIPAddress = new String[200];

        private string[] strDeviceName = new String[200];


        /// 测面辨识记录会用到的变量和东西
        private string pathParameterValueRecording = "C:\\Siemens Drive\\Template.xlsx";

        /// 记录g120文件及辨识会用到的变量和东西
        private string rootPath = "C:\\Siemens Drive";
        /// <summary>
        /// Sample buffer for the parameter recording helpers. Row i is one sample; column 0 holds
        /// its timestamp text, and column j holds the value of the j-th parameter name from sheet2.
        /// WritetoExcel writes the buffer back out.
        /// </summary>
        private string[,] strparametervalue = new string[10000, 200];
        /// <summary>
        /// Counts the parameter names found in sheet2 by the last read. It is set only when an
        /// empty name ends the search.
        /// </summary>
        private int intColumnofParameterValue = 0;
        /// <summary>
        /// Sets how many samples each recording call takes, and how many rows WritetoExcel writes.
        /// </summary>
        private int intRowofParameterValue = 50;

        // Comport Number saving variable
        public string comPort = "0";

        // 模块空间的类变量
        private bool newProjectOk = true;

        /// <summary>
        /// DoWork switches on this value, and each menu item sets one member before it starts the
        /// worker.
        /// </summary>
        public enum InverterSeries { G120, G120XA, V20, S120, S210 };

        /// <summary>
        /// The menu handlers write this on the UI thread, and DoWork reads it once on the worker
        /// thread.
        /// </summary>
        public InverterSeries SeriesSelection;

        public InverterEdge()
        {
            InitializeComponent();
        }

        // 按钮单击触发事件，返回逆变器选型界面
        public void button1_Click(object sender, EventArgs e)
        {
            // Opens the selection window as an owned, non-modal window. This form stays usable,
            // and the owned window closes and minimizes with it.
            InverterSelections.InverterSelection inv = new InverterSelections.InverterSelection();
            inv.Owner = this;
            inv.Show();
        }

        /// <summary>
        /// Runs on the worker thread. The new-or-existing choice uses a DefaultDesktopOnly box,
        /// while the file dialog is shown through Invoke, since it needs the UI thread. A cancelled
        /// file dialog passes an empty path on to BeginCreatS210. Only a true result is confirmed
        /// to the user.
        /// </summary>
        public void S210_OnButtonCommissioning()
        {
            var isNewProject = true;
            String S210_ProjectPath = null;

            
            DialogResult dialogResult = MessageBox.Show("如创建一个新项目请点击 确定, 如打开已有的项目请点击 取消 ", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            if (dialogResult == DialogResult.OK)
            {
                isNewProject = true;
            }
            if (dialogResult == DialogResult.Cancel)
            {
                isNewProject = false;
                // S210_ProjectPath is assigned inside the delegate. Invoke blocks until the
                // delegate has run, so the value is set before BeginCreatS210 reads it.
                this.Invoke(new MethodInvoker(delegate { S210_ProjectPath = S210_OpenMyProject_Path(); }));
            }
            Drive_S210.S210DAL s210 = new Drive_S210.S210DAL();
            var n = s210.BeginCreatS210(isNewProject, S210_ProjectPath);

            if (n)
            {
                MessageBox.Show("S210创建完成");
            }
        }

        /// <summary>
        /// Follows the same choice and path handling as the S210 routine, but hands the work to
        /// S120_Commissioning in the InverterEdge namespace and does not check a result.
        /// </summary>
        public void S120_OnButtonCommissioning()
        {
            var isNewProject = true;
            String ProjectPath = null;


            DialogResult dialogResult = MessageBox.Show("如创建一个新项目请点击 确定, 如打开已有的项目请点击 取消 ", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            if (dialogResult == DialogResult.OK)
            {
                isNewProject = true;
            }
            if (dialogResult == DialogResult.Cancel)
            {
                isNewProject = false;
                this.Invoke(new MethodInvoker(delegate { ProjectPath = S120_OpenMyProject_Path(); }));
            }
            

            global::InverterEdge.S120_Commissioning s120 = new global::InverterEdge.S120_Commissioning();

            s120.S120OneButtonTuning(isNewProject, ProjectPath);

        }

        /// <summary>
        /// Main G120 sequence, run on the worker thread. It chooses or opens a project and fills a
        /// SINAMICS_G120 from G120_Device_List.xlsx. A new device is configured offline; then the
        /// device is downloaded, commissioned online, copied to further drives, exported and saved.
        /// Each early return ends the run after a message. Exceptions that the helpers do not catch
        /// end DoWork and appear in RunWorkerCompleted.
        /// </summary>
        public void G120_OntButtonCommissioning()
        {
            DialogResult dialogResult;

            // 选择是否创建新项目
            var isNewProject = true;
            // The length 200 matches the parameter-list loop below and the bound in
            // WriteOfflineDriveObjectParameter, so names and values share indices 0 to 199.
            SINAMICS_G120 g120 = new SINAMICS_G120(200);

            var dirInfo = Directory.GetParent(Environment.CurrentDirectory);
            // Puts back any template that was deleted since the form loaded, before the sheet is
            // read.
            checkforFile(rootPath, dirInfo.FullName);

            dialogResult = MessageBox.Show("如创建一个新项目请点击 确定, 如打开已有的项目请点击 取消 ", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

            if (dialogResult == DialogResult.OK)
            {
                // The folder tested here is the one MyNewProject creates under rootPath. An old
                // project is therefore moved to a timestamped folder first, which frees the fixed
                // project name again.
                if (Directory.Exists("C:/Siemens Drive/01_G120_OneButton_Config_Commissioning"))
                {
                    ProjectBackup();
                }
                // CreateTiaPortalProject must come first, because MyNewProject creates the project
                // through its projects field.
                CreateTiaPortalProject();
                MyNewProject(rootPath);
                isNewProject = true;

            }
            if (dialogResult == DialogResult.Cancel)
            {
                // The portal is started before the file dialog, so a cancelled or failed open
                // still leaves it started before the run ends.
                CreateTiaPortalProject();
                var projectOpened = false;

                // OpenMyProject shows an OpenFileDialog, so it runs on the UI thread. Invoke waits
                // for it, so projectOpened holds the result on the next line.
                this.Invoke(new MethodInvoker(
                            delegate
                            {
                                projectOpened = OpenMyProject();
                            })
                                       );
                if (projectOpened)
                {
                    // Only the first device of the opened project is checked and used. Later, the
                    // copy step expects its copies at Devices[1] onward.
                    if (project.Devices.Count == 0)
                    {
                        MessageBox.Show("该项目中没有任何设备，请重新开始一键调试，并选择新建项目", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }
                    else
                    {
                        // 检查项目中设备类型是否为G120驱动器
                        String[] g120s = { "System:Device.G120S-2",
                                    "System:Device.G120-2","System:Device.G120C-2","System:Device.G120D-2",
                                    "System:Device.G120P-2","System:Device.G110M-2" };
                        // The type identifier must equal one of these six strings exactly; any
                        // other first device ends the run.
                        if (g120s.Contains(project.Devices[0].TypeIdentifier))
                        {
                            // 设备为G120类型，获得设备
                            g120.deviceDrive = project.Devices[0];
                            // 设备已创建，暂不需要写入硬件参数
                            isNewProject = false;
                        }
                        else
                        {
                            MessageBox.Show("暂不支持除了G120系列变频器以外的产品", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            return;
                        }
                    }
                }
                else
                {
                    MessageBox.Show("没有打开任何项目，调试结束。", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }
            }
            


            #region G120一键调试
            // The configuration sheet is read from rootPath. The SIMOGEAR database is read from
            // the parent of the working directory, the same folder checkforFile copies templates
            // from.
            string deviceListFilePath = rootPath + @"\G120_Device_List.xlsx";
            string deviceListFilePath_SIMOGEAR = Directory.GetParent(Environment.CurrentDirectory)?.ToString()+ @"\G120_Device_List_SIMOGEAR_final-20220726-v02.1.xlsx";


            DataTable dt = null;
            DataTable dt_simogear = null;
            DataTable dt_encoder = null;

            // Sheet index 0 is read, with its first row taken as column names, so dt.Rows[k] is
            // sheet row k + 2 in Excel numbering. For example, dt.Rows[0][2] is cell C2 and
            // dt.Rows[2][2] is cell C4. Column index 2 holds the drive values, and column index 5
            // holds the encoder block.
            dt = ReadAnySheetofExcelFile(deviceListFilePath, 0);
     

            // A missing file or an unknown extension gives null, and a sheet that has only its
            // header row gives no rows; either case ends the run.
            if (dt == null || dt.Rows.Count == 0)
            {
                MessageBox.Show("配置表为空，请将软件安装路径下的驱动配置表G120_Device_List.xlsx复制到C:\\Siemens Drive文件夹，按照实际设备填写配置表，并重新开始一键调试。", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
            else if(isNewProject)
            {
                String STemp = null;
                String motorOrderNumber = null;
                String motorVoltageText = null;
                String motorFrequencyText = null;
                String encoderOptionCode = null;

                // 读取表格中的设备名称数据
                g120.deviceName = dt.Rows[0][2].ToString();


                //读取表格中的设备个数
                STemp = dt.Rows[2][2].ToString();
                // Convert.ToInt32 throws on an empty or non-numeric cell. Nothing here catches
                // that, so the run ends with the error shown by RunWorkerCompleted.
                g120.deviceNumber = Convert.ToInt32(STemp);

                //读取表格中的子网路数据
                g120.subNet = dt.Rows[3][2].ToString();

                // 读取表格中的地址数据
                g120.IPAddress = dt.Rows[4][2].ToString();

                // 读取表格中的设备固件版本
                g120.FWVersion = dt.Rows[6][2].ToString();

                // 读取表格中的控制单元CU型号
                g120.CUMLFB = dt.Rows[5][2].ToString();
                // Joins the order number and the firmware with a slash: CU text A and firmware F
                // give A/F. CreateNewDevice then prefixes this with OrderNumber:.
                var modelcu = g120.CUMLFB + "/" + g120.FWVersion;

                // 读取表格中的功率单元PM型号
                g120.PMMLFB = dt.Rows[7][2].ToString() + "/-";

                // 读取报文数据
                STemp = dt.Rows[8][2].ToString();
                g120.standardTelegram = Convert.ToInt32(STemp);
                g120.extendedTelegram = dt.Rows[9][2].ToString();
                // Only the characters at positions 0 and 2 are taken, so the cell needs at least
                // three characters, with digits in those places; 4,3 gives 4 and 3. A shorter text
                // makes Substring throw, and a non-digit makes Convert.ToInt16 throw.
                var Tel0 = g120.extendedTelegram.Substring(0, 1);
                var Tel2 = g120.extendedTelegram.Substring(2, 1);
                int intTel0 = Convert.ToInt16(Tel0);
                int intTel2 = Convert.ToInt16(Tel2);

                // 读取电机类型
                motorOrderNumber = dt.Rows[10][2].ToString();
                // An empty order-number cell means the nameplate values in C13 to C18 are used. A
                // filled cell looks the motor up in the SIMOGEAR database instead.
                if (motorOrderNumber == null || motorOrderNumber.Length == 0)
                {
                    // 读取表格中的电机铭牌参数
                    STemp = dt.Rows[11][2].ToString();
                    // The rows are read out of order: voltage is C13, frequency C14, power C15,
                    // power factor C16, current C17 and speed C18. Convert.ToSingle uses the
                    // current culture, so the decimal separator in the cells must match it.
                    g120.motorVoltage = Convert.ToSingle(STemp);


                    STemp = dt.Rows[15][2].ToString();
                    g120.motorCurrent = Convert.ToSingle(STemp);

                    STemp = dt.Rows[13][2].ToString();
                    g120.motorPower = Convert.ToSingle(STemp);

                    STemp = dt.Rows[14][2].ToString();
                    g120.motorPF = Convert.ToSingle(STemp);

                    STemp = dt.Rows[12][2].ToString();
                    g120.motorFrequency = Convert.ToSingle(STemp);

                    STemp = dt.Rows[16][2].ToString();
                    g120.motorSpeed = Convert.ToSingle(STemp);

                }
                else
                {

                    // Read Motor From SIMOGEAR Database
                    motorVoltageText = dt.Rows[11][2].ToString();
                    motorFrequencyText = dt.Rows[12][2].ToString();
                    
                    // Voltage and frequency go into the filter as bare numbers, so both cells must
                    // be filled before the lookup can run.
                    if (motorVoltageText == null || motorFrequencyText == null || motorVoltageText.Length == 0 || motorFrequencyText.Length == 0)
                    {
                        MessageBox.Show("请在G120配置表格中正确配置SIMOGEAR电机的额定电压和额定频率参数，并重新开始一键调试", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }

                    // Reads sheet 0 of the SIMOGEAR file. The filter names that sheet's header
                    // texts, so those column names must match the workbook's first row exactly.
                    dt_simogear = ReadAnySheetofExcelFile(deviceListFilePath_SIMOGEAR, 0);
                    // Only the order number is quoted in the filter; voltage and frequency are
                    // compared as numbers, and all three must match in the same row.
                    string conditions_OrderNumber = "订货号 = '" + motorOrderNumber + "'" + "and " + "额定频率（Hz）= " + motorFrequencyText + "and " + "额定电压（V）= " + motorVoltageText;
                    DataRow[] foundRows = dt_simogear.Select(conditions_OrderNumber);

                    if (foundRows == null || foundRows.Length == 0)
                    {
                        MessageBox.Show("未查询到SIMOGEAR电机数据，请填写正确的SIMOGEAR电机订货号，然后重新开始一件调试", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }
                    else
                    {
                        // The first matching row is used, and its columns are taken by position: 3
                        // frequency, 4 power, 5 speed, 6 power factor, 7 torque, 8 efficiency, 10
                        // voltage, 11 current, 12 inertia, 13 mass. Column 9 is not read.
                        STemp = foundRows[0][10].ToString();
                        g120.motorVoltage = Convert.ToSingle(STemp);//电机额定电压,V

                        STemp = foundRows[0][11].ToString();
                        g120.motorCurrent = Convert.ToSingle(STemp);//电机额定电流,A

                        STemp = foundRows[0][4].ToString();
                        g120.motorPower = Convert.ToSingle(STemp);//电机额定功率,kW

                        STemp = foundRows[0][6].ToString();
                        g120.motorPF = Convert.ToSingle(STemp);//电机额定功率因数

                        STemp = foundRows[0][3].ToString();
                        g120.motorFrequency = Convert.ToSingle(STemp);//电机额定频率,Hz

                        STemp = foundRows[0][5].ToString();
                        g120.motorSpeed = Convert.ToSingle(STemp);//电机额定转速,RPM

                        STemp = foundRows[0][8].ToString();
                        g120.motorEfficiency = Convert.ToSingle(STemp);//电机效率,%

                        STemp = foundRows[0][7].ToString();
                        g120.motorTorque = Convert.ToSingle(STemp);//电机额定转矩,Nm

                        STemp = foundRows[0][12].ToString();
                        g120.motorInertia = Convert.ToSingle(STemp);//电机转动惯量,kgm^2 

                        STemp = foundRows[0][13].ToString();
                        g120.motorMass = Convert.ToSingle(STemp);//电机质量,kg
                    }
                }


                // Read SIMOGEAR Encoder No from EXcel
                encoderOptionCode = dt.Rows[0][5].ToString();
                // This is the same workbook as the motor lookup; the encoder table is its second
                // sheet, index 1.
                var physicalFilePath_encoder = Directory.GetParent(Environment.CurrentDirectory)?.ToString() + @"\G120_Device_List_SIMOGEAR_final-20220726-v02.1.xlsx";

                if (encoderOptionCode == null || encoderOptionCode.Length == 0)
                {   //读取编码器的内容
                    // The texts are copied as written, and SetDrvieObjectEncoderConfiguration
                    // checks them later. The SSI fields stay null on this path.
                    g120.encoderInterface = dt.Rows[1][5].ToString();
                    g120.encoderType = dt.Rows[2][5].ToString();
                    g120.encoderVoltage = dt.Rows[3][5].ToString();
                    g120.encoderPulses = dt.Rows[4][5].ToString();
                    g120.encoderPolar = dt.Rows[5][5].ToString();
                    g120.encoderZeroMark = dt.Rows[6][5].ToString();
                    g120.encoderFineRes = dt.Rows[7][5].ToString();
                    g120.encoderSpeedInvert = dt.Rows[8][5].ToString();
                }
                else if(encoderOptionCode == "Q79" || encoderOptionCode == "Q82" || encoderOptionCode == "Q83")
                {
                    // HTLe and TTLe Encoder
                    dt_encoder = ReadAnySheetofExcelFile(physicalFilePath_encoder, 1);
                    string findconditions = "选件代码 = '" + encoderOptionCode + "'" ;
                    DataRow[] foundRows_encoder = dt_encoder.Select(findconditions);

                    if (foundRows_encoder == null || foundRows_encoder.Length == 0)
                    {
                        MessageBox.Show("未查询到SIMOGEAR编码器数据，请填写正确的编码器代码，然后重新开始一件调试", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }
                    else
                    {
                        // The type is built from columns 5 and 12; for example, SSI and HTL give
                        // SSI+HTL, one of the exact texts the encoder setup accepts. The interface
                        // is fixed to DriveCliQ, and the zero mark, fine resolution and speed
                        // inversion take set values. The pulses come from column 13 here, not from
                        // column 7 as in the other lookup.
                        g120.encoderType = foundRows_encoder[0][5].ToString() + "+" + foundRows_encoder[0][12].ToString(); //编码器类型
                        g120.encoderVoltage = foundRows_encoder[0][6].ToString();//编码器电压
                        g120.encoderPulses = foundRows_encoder[0][13].ToString();//编码器脉冲数
                        g120.encoderPolar = foundRows_encoder[0][8].ToString();//编码器极性
                        g120.encoderFineRes = "2"; //编码器细分精度, 预设值
                        g120.encoderSpeedInvert = "否"; //编码器速度反馈，预设值
                        g120.encoderZeroMark = "否";
                        g120.encoderInterface = "DriveCliQ"; //编码器接口
                        g120.encoderSsiCodingType = foundRows_encoder[0][7].ToString();//编码器码制
                        g120.encoderSsiSingleResolution = foundRows_encoder[0][9].ToString();//编码器单圈分辨率
                        g120.encoderSsiMultiResolution = foundRows_encoder[0][10].ToString();//编码器多圈分辨率                        
                    }
                }
                else 
                {
                    dt_encoder = ReadAnySheetofExcelFile(physicalFilePath_encoder, 1);
                    string findconditions = "选件代码 = '" + encoderOptionCode + "'";
                    DataRow[] foundRows_encoder = dt_encoder.Select(findconditions);

                    if (foundRows_encoder == null || foundRows_encoder.Length == 0)
                    {
                        MessageBox.Show("未查询到SIMOGEAR编码器数据，请填写正确的编码器代码，然后重新开始一件调试", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }
                    else
                    {
                        // Here the pulses come from column 7 and the zero mark from column 9. The
                        // SSI fields stay null, so only the types HTL and TTL pass the encoder
                        // setup later.
                        g120.encoderType = foundRows_encoder[0][5].ToString(); //编码器类型
                        g120.encoderVoltage = foundRows_encoder[0][6].ToString();//编码器电压
                        g120.encoderPulses = foundRows_encoder[0][7].ToString();//编码器脉冲数
                        g120.encoderPolar = foundRows_encoder[0][8].ToString();//编码器极性
                        g120.encoderZeroMark = foundRows_encoder[0][9].ToString();//编码器零脉冲
                        g120.encoderFineRes = "2"; //编码器细分精度, 预设值
                        g120.encoderSpeedInvert = "否"; //编码器速度反馈，预设值
                        // The interface follows the type: TTL gives DSub, while HTL and every
                        // other text give Terminal.
                        if (g120.encoderType == "HTL")
                        {
                            g120.encoderInterface = "Terminal";
                        }
                        else if (g120.encoderType == "TTL")
                        {
                            g120.encoderInterface = "DSub";
                        }
                        else
                        {
                            g120.encoderInterface = "Terminal";
                        }
                    }
                }
                //读取变频器控制方式
                STemp = dt.Rows[19][2].ToString();
                // C21 holds the control mode, which is written to p1300[0] offline.
                // Convert.ToInt16 throws on an empty or non-numeric cell.
                g120.controlMode = Convert.ToInt16(STemp);

                // 读取表格中的参数和数值数据
                for (int col = 0; col < 200; col++)
                {
                    // Names come from column B and values from column C, starting at row 22. The
                    // first empty name stops the list and stays in its slot as the end marker
                    // WriteOfflineDriveObjectParameter looks for. If all 200 names are filled, the
                    // writer stops at its own bound.
                    g120.parameterName[col] = dt.Rows[20 + col][1].ToString();
                    if (g120.parameterName[col] == "") { break; }
                    var pv = dt.Rows[20 + col][2].ToString();
                    g120.parameterValue[col] = pv;

                }

                // Device 实例化
                g120.deviceDrive = CreateNewDevice(modelcu, g120.PMMLFB, g120.deviceName, g120.CUType);
                if (g120.deviceDrive == null) return;   // 控制单元无法创建，已提示原因

                // 配置设备的IP和子网
                subnet = CreateDriveDeviceNetworkAtrribute(g120.deviceDrive, g120.IPAddress, g120.subNet);

                // 配置设备的标准报文
                CreateMainTelegram(g120.deviceDrive, g120.standardTelegram);
                // This second call runs after the sheet telegram has been set, so the main
                // telegram ends as 999 whenever that change is allowed. The sheet value stays only
                // when 999 is refused.
                CreateMainTelegram(g120.deviceDrive, 999);
                // 写入硬件工艺参数
                WriteOfflineDriveObjectParameter(g120.deviceDrive, g120.parameterName, g120.parameterValue, g120.controlMode);
                // 配置电机参数
                var configured = SetDrvieObjectMotorConfiguration(g120);
                if (configured == false)
                {
                    MessageBox.Show("电机配置错误，请修改配置参数并重新开始一键调试。", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }


                // 配置编码器参数
                if ((g120.encoderInterface.Length != 0) || (encoderOptionCode.Length != 0))
                {
                    configured = SetDrvieObjectEncoderConfiguration(g120);
                  
                    if (configured == false)
                    {
                        MessageBox.Show("编码器配置错误，请修改配置参数并重新开始一键调试。", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }
                }
            }
            else
            {
                string STemp = null;
                // 读取表格中的设备个数
                STemp = dt.Rows[2][2].ToString();
                g120.deviceNumber = Convert.ToInt32(STemp);
                // In an opened project, the address and subnet come from the device itself and the
                // rest of the sheet is ignored. Only the device count is still read, for the copy
                // step.
                g120.IPAddress = GetDriveDeviceIPAddress(g120.deviceDrive);
                // The Subnet object is kept for connecting copies, and its name is kept for the
                // download lookup. Either value is null when its lookup failed.
                subnet = GetDriveDeviceSubnet(g120.deviceDrive);
                g120.subNet = strGetDriveDeviceSubnet(g120.deviceDrive);
            }            

            // Declining skips download, commissioning and identification, but the copy, export and
            // save steps still follow.
            dialogResult = MessageBox.Show("请确认是否下载设备", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            if (dialogResult == DialogResult.OK)
            {
                // The address and the subnet name must appear in the PN/IE connection
                // configuration that TIA Portal offers. Otherwise a message is shown, and false
                // skips every online step.
                var downloaded = DownloadDriveDevice(g120.deviceDrive, g120.IPAddress, g120.subNet);

                if (downloaded)
                {
                    // A failure here is only reported, and the steps below still try the online
                    // drive object.
                    OnlineDriveDevice(g120.deviceDrive);

                    // 清除故障
                    var faultsCleared = CheckFaults(g120.deviceDrive);
                    if (faultsCleared)
                    {
                        //控制方式设置为速度控制
                        WriteInverterParameterInt(g120.IPAddress, 0, "10", 0, 3);

                        //修改转动惯量参数
                        // Only a SIMOGEAR motor gives inertia and mass. By nameplate or from an
                        // existing project they hold 0, and p341 and p344 keep the drive's values.
                        // A failed write only asks for a manual edit, and the run goes on.
                        var inertiaWritten = g120.motorInertia == 0 || WriteInverterParameterFloat(g120.IPAddress, 0, "341", 0, g120.motorInertia);
                        // A true value here means either the value was 0 or the S7 write
                        // succeeded. A failed connection has already shown its own message before
                        // this one.
                        if (inertiaWritten == false)
                        {
                            MessageBox.Show("电机转动惯量参数修改失败，请将参数p341手动修改为" + g120.motorInertia.ToString() + "kgm²", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        }

                        //修改电机质量参数
                        var massWritten = g120.motorMass == 0 || WriteInverterParameterFloat(g120.IPAddress, 0, "344", 0, g120.motorMass);
                        if (massWritten == false)
                        {
                            MessageBox.Show("电机质量参数修改失败，请将参数p344手动修改为" + g120.motorMass.ToString() + "kg", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        }

                        //控制方式设置为速度转矩控制无模式
                        WriteInverterParameterInt(g120.IPAddress, 0, "10", 0, 0);

                        // 询问是否做静态辨识
                        dialogResult = MessageBox.Show("请确认是否需要进行电机静态辨识", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        // Static identification is optional. The rotating step is always called,
                        // but it returns by itself when p1300[0] is below 20 or when the user
                        // declines.
                        if (dialogResult == DialogResult.OK)
                        {
                            StillIdentificationDriveObject(g120.deviceDrive);
                        }

                        // 执行电机转动辨识
                        RotateIdentificationDriveObject(g120.deviceDrive);

                        // 辨识结束后，将驱动器参数写到ROM中
                        OnlineDriveObjectCopyRamToRom(g120.deviceDrive);

                        // The box blocks the worker until the user confirms, which gives time to
                        // upload the project by hand before going offline.
                        MessageBox.Show("G120 的配置和辨识已经基本完成，请上传项目。上传完成后再单击 确定 按钮", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }
                    // Offline is reached whenever the download succeeded, including when
                    // CheckFaults returned false.
                    OfflineDriveDevice(g120.deviceDrive);
                }                
            }

            //设备导入和导出
            dialogResult = MessageBox.Show("请确定是否需要拷贝设备", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            if (dialogResult == DialogResult.OK)
            {
                //根据控制单元个数拷贝设备
                CopyOfDevice(g120.deviceDrive, g120.deviceNumber - 1);

                //根据输入的变频器地址，创建后续变频器的网络地址
                CreateIPAddressArray(g120.deviceNumber, g120.IPAddress);

                //设置新增变频器的网络地址
                for (int i = 1; i < g120.deviceNumber; i++)
                {
                    // The copies are expected at project.Devices[1] onward in creation order, with
                    // the first drive at index 0. This relies on the project holding only the
                    // first drive and its copies.
                    deviceDrive[i] = project.Devices[i];
                    // Each copy keeps the first drive's settings but gets its own address and is
                    // connected to the shared subnet object.
                    SetDriveDeviceNetworkAtrribute(deviceDrive[i], strIPAddress[i], subnet);
                }

                //下载新增变频器
                for (int i = 1; i < g120.deviceNumber; i++)
                {
                    // The name shown is the first item of the first device item, which is the same
                    // item the download uses.
                    string deviceName = deviceDrive[i].Items[0].Items[0].Name;
                    dialogResult = MessageBox.Show("请确认是否要下载设备" + deviceName, "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                    if (dialogResult == DialogResult.OK)
                    {
                        DownloadDriveDevice(deviceDrive[i], strIPAddress[i], g120.subNet);
                    }
                    else
                    {
                        // Cancel stops asking about the remaining drives; those already downloaded
                        // stay downloaded.
                        break;
                    }
                }
            }

            var exportfilepath = new FileInfo(rootPath+"\\"+"DeviceFile_G120.aml");
            var logfilepath = new FileInfo(rootPath+"\\" +"DeviceFile_G120_Log.log");
            // Only the first drive is exported, whatever the download and copy answers were. The
            // AML file and the log go into rootPath.
            ExportDevice(g120.deviceDrive, exportfilepath, logfilepath);

            // Saving happens on every path that gets this far. The early returns above end the run
            // without saving.
            SaveProject(project);
            MessageBox.Show("SINAMICS G120 自动组态与调试结束", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            return;
        }

        #endregion


        #region 打开或创建一个新的项目
        /// <summary>
        /// Each call starts a new TIA Portal instance with its user interface and replaces
        /// projects. Any earlier instance is neither closed nor disposed here.
        /// </summary>
        public void CreateTiaPortalProject()
        {
            // 创建一个TIA Portal对象,即启动TIA Portal
            TiaPortal tiaPortal = new TiaPortal(TiaPortalMode.WithUserInterface);
            projects = tiaPortal.Projects;
        }

        // 打开一个现有的项目
        public bool OpenMyProject()
        {
            OpenFileDialog openfiledialog = new OpenFileDialog();
            openfiledialog.Filter = "所支持的文件(*.ap17; *.ap16; *.ap15_1; *.ap15; *.ap14; *.ap13; *.zap17; *.zap16; *.zap15_1; *.zap15; *.zap14; *.zap13)|*.ap17; *.ap16; *.ap15_1; *.ap15; *.ap14; *.ap13; *.zap17; *.zap16; *.zap15_1; *.zap15; *.zap14; *.zap13|TIA Portal 项目(*.ap17; *.ap16; *.ap15_1; *.ap15; *.ap14; *.ap13)|*.ap17; *.ap16; *.ap15_1; *.ap15; *.ap14; *.ap13|已压缩的项目(*.zap17; *.zap16; *.zap15_1; *.zap15; *.zap14; *.zap13)|*.zap17; *.zap16; *.zap15_1; *.zap15; *.zap14; *.zap13|所有文件(*.*)|*.*";
            openfiledialog.RestoreDirectory = true;
            // The dialog result is ignored. A cancel leaves FileName empty, and the check below
            // turns that into false.
            openfiledialog.ShowDialog();
            this.projectPath = openfiledialog.FileName;

            if (!String.IsNullOrEmpty(projectPath))
            {
                try
                {
                    // Any failure to open becomes false after a message, and project keeps its
                    // previous value.
                    this.project = projects.Open(new System.IO.FileInfo(projectPath));
                    return true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("项目无法打开的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
            }
            else
            {
                return false;
            }

        }

        // 创建一个新的项目
        public void MyNewProject(string dirInfo)
        {
            System.IO.DirectoryInfo newProjectDir = new System.IO.DirectoryInfo(dirInfo);
            try
            {
                // The project name is fixed, so creating the project again in rootPath needs the
                // old folder moved first; G120_OntButtonCommissioning does that with
                // ProjectBackup. A failure leaves project as it was.
                project = projects.Create(newProjectDir, "01_G120_OneButton_Config_Commissioning");
            }
            catch (Exception ex)
            {
                MessageBox.Show("项目无法创建的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Only returns the chosen path, which is empty on cancel, and opens nothing. Callers run
        /// it through Invoke.
        /// </summary>
        public string S120_OpenMyProject_Path()
        {
            OpenFileDialog openfiledialog = new OpenFileDialog();
            openfiledialog.Filter = "所支持的文件(*.ap17; *.ap16; *.ap15_1; *.ap15; *.ap14; *.ap13; *.zap17; *.zap16; *.zap15_1; *.zap15; *.zap14; *.zap13)|*.ap17; *.ap16; *.ap15_1; *.ap15; *.ap14; *.ap13; *.zap17; *.zap16; *.zap15_1; *.zap15; *.zap14; *.zap13|TIA Portal 项目(*.ap17; *.ap16; *.ap15_1; *.ap15; *.ap14; *.ap13)|*.ap17; *.ap16; *.ap15_1; *.ap15; *.ap14; *.ap13|已压缩的项目(*.zap17; *.zap16; *.zap15_1; *.zap15; *.zap14; *.zap13)|*.zap17; *.zap16; *.zap15_1; *.zap15; *.zap14; *.zap13|所有文件(*.*)|*.*";
            openfiledialog.RestoreDirectory = true;
            openfiledialog.ShowDialog();
            return openfiledialog.FileName;
        }

        /// <summary>
        /// Works the same way as S120_OpenMyProject_Path. The S210 routine hands the returned path
        /// to S210DAL.
        /// </summary>
        public string S210_OpenMyProject_Path()
        {
            OpenFileDialog openfiledialog = new OpenFileDialog();
            openfiledialog.Filter = "所支持的文件(*.ap17; *.ap16; *.ap15_1; *.ap15; *.ap14; *.ap13; *.zap17; *.zap16; *.zap15_1; *.zap15; *.zap14; *.zap13)|*.ap17; *.ap16; *.ap15_1; *.ap15; *.ap14; *.ap13; *.zap17; *.zap16; *.zap15_1; *.zap15; *.zap14; *.zap13|TIA Portal 项目(*.ap17; *.ap16; *.ap15_1; *.ap15; *.ap14; *.ap13)|*.ap17; *.ap16; *.ap15_1; *.ap15; *.ap14; *.ap13|已压缩的项目(*.zap17; *.zap16; *.zap15_1; *.zap15; *.zap14; *.zap13)|*.zap17; *.zap16; *.zap15_1; *.zap15; *.zap14; *.zap13|所有文件(*.*)|*.*";
            openfiledialog.RestoreDirectory = true;
            openfiledialog.ShowDialog();
            return openfiledialog.FileName;
        }

        // Examples about how to get device attributes
        public void GetDeviceAttributes(Device device)
        {
            IList<string> attributeNames = new List<string>();

            IList<EngineeringAttributeInfo> attributeInfos = device.GetAttributeInfos();
            foreach (EngineeringAttributeInfo attributeInfo in attributeInfos)
            {
                attributeNames.Add(attributeInfo.Name);
            }

            // Read the attributes' value
            IList<object> deviceattributes = device.GetAttributes(attributeNames);

            for (int i = 0; i < attributeInfos.Count; i++)
            {
                MessageBox.Show(attributeNames[i] + ":" + deviceattributes[i]);
            }
        }
        #endregion

        #region 元件配置类方法集
        // 读取Excel文件中任意工作表的数据
        public static DataTable ReadAnySheetofExcelFile(string filePath, int sheetIndex)
        {

            // The first sheet row supplies the column names and fixes the column count; data rows
            // are read up to that count. Returns null when the file is absent or its extension is
            // neither .xls nor .xlsx. Any exception is swallowed and the table built so far is
            // returned. A sheet row with no cells stays in the table as a row with no values, so
            // the rows after it keep their indices. Header cells are taken as their text, and two
            // equal header texts stop the read while columns are added.
            IWorkbook workbook = null;
            ISheet sheet;
            DataTable dt = null;
            try
            {
                FileInfo fileInfo = new FileInfo(filePath);

                if (fileInfo.Exists)
                {
                    using (FileStream fileStream = fileInfo.OpenRead())
                    {
                        // The extension match is exact and case-sensitive, so a file ending in
                        // .XLSX leaves workbook null and the method returns null.
                        switch (fileInfo.Extension)
                        {
                            case ".xls":
                                //把xls文件读入workbook变量里，之后就可以关闭了
                                workbook = new HSSFWorkbook(fileStream);
                                break;
                            case ".xlsx":
                                //把xlsx文件读入workbook变量里，之后就可以关闭了
                                workbook = new XSSFWorkbook(fileStream);
                                break;
                        }
                        fileStream.Close();
                    }
                }


                if (workbook != null)
                {
                    // GetSheetAt throws for a missing sheet index before dt exists, so the catch
                    // then returns null.
                    sheet = workbook.GetSheetAt(sheetIndex);
                    dt = new DataTable();

                    //第一行作为列名
                    IRow headerRow = sheet.GetRow(0);
                    // LastCellNum is one past the last cell, so it serves directly as the
                    // exclusive loop bound.
                    int cellCount = headerRow.LastCellNum;
                    //填充列名 为DataTable dt类型的变量table赋值列名
                    for (int j = headerRow.FirstCellNum; j < cellCount; j++)
                    {
                        // Columns get the default string type, so every value is stored as text
                        // and callers convert it themselves.
                        DataColumn column = new DataColumn(headerRow.GetCell(j)?.ToString());//列名
                        dt.Columns.Add(column);//添加到dt变量里
                    }

                    //读取后面的数据 为DataTable dt类型的变量table循环赋本文件内容
                    for (int i = (sheet.FirstRowNum + 1); i <= sheet.LastRowNum; i++)
                    {
                        IRow row = sheet.GetRow(i);
                        DataRow dataRow = dt.NewRow();

                        // A row that starts at a later column leaves its earlier fields DBNull.
                        // DBNull's ToString is an empty string, so those fields look to callers
                        // like empty cells.
                        for (int j = (row == null || row.FirstCellNum < 0) ? cellCount : row.FirstCellNum; j < cellCount; j++)
                        {
                            //这里注意cell可能是空值Null
                            ICell cell = row.GetCell(j);
                            if (cell == null)
                            {
                                dataRow[j] = "";
                            }
                            else
                            {
                                dataRow[j] = cell.ToString();
                            }
                        }
                        dt.Rows.Add(dataRow);//添加的dataTable变量里
                    }

                }
                return dt;

            }
            catch (Exception)
            {
                return dt;
            }
            finally
            {
                if (dt != null)
                    dt.Dispose();
                workbook = null;
                sheet = null;
            }

        }


        /// <summary>
        /// Reads the sheet named sheet1 through the ACE OLEDB provider, which must be installed. If
        /// opening or filling fails, null is returned after the message.
        /// </summary>
        public DataTable ReadSheet1ofExcel(string filePath)
        {
            DataSet ds = null;
            try
            {
                string connString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + filePath + ";Extended Properties=Excel 12.0";
                using (OleDbConnection Conn = new OleDbConnection(connString))
                {
                    Conn.Open();
                    string strSql = "select * from [sheet1$]";
                    OleDbDataAdapter da = new OleDbDataAdapter(strSql, Conn);

                    ds = new DataSet();
                    da.Fill(ds, "sheet1");
                    Conn.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("数据绑定 Excel 失败！失败原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            return ds?.Tables["sheet1"];
        }


        /// <summary>
        /// Works like ReadSheet1ofExcel, but for the sheet named sheet2. With no HDR setting, the
        /// ACE provider takes the first sheet row as column names, so Rows[0] in the callers is the
        /// second sheet row.
        /// </summary>
        public DataTable ReadSheet2ofExcel(string filePath)
        {
            DataSet ds = null;
            try
            {
                string connString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + filePath + ";Extended Properties=Excel 12.0";
                using (OleDbConnection Conn = new OleDbConnection(connString))
                {
                    Conn.Open();
                    string strSql = "select * from [sheet2$]";
                    OleDbDataAdapter da = new OleDbDataAdapter(strSql, Conn);

                    ds = new DataSet();
                    da.Fill(ds, "sheet2"); 
                    Conn.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("数据绑定 Excel 失败！失败原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            return ds?.Tables["sheet2"];
        }

        // 创建新设备
        public Device CreateNewDevice(string CUordernumber, string PMordernumber, string deviceName, string cuType)
        {
            Device device = null;

            // 输入设备的订货号创建相应的设备
            try
            {
                device = project.Devices.CreateWithItem("OrderNumber:" + CUordernumber, deviceName, null);
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法创建设备控制单元的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return device;
            }


            // 判断是否为G120C类型的设备，如果是C类型则无需创建功率单元
            String deviecTypeG120C = "System:Device.G120C-2";
            // For a G120C, the power unit order number is ignored.
            if (device.TypeIdentifier == deviecTypeG120C)
            {
                return device;
            }
            // 其它类型设备需创建功率单元
            // 查找设备中插槽的功率单元插槽，并添加设备的功率单元
            DeviceItem powerUnit = null;
            DeviceItemClassifications classification = DeviceItemClassifications.HM;
            DeviceItemComposition deviceItems = device.DeviceItems;
            foreach (DeviceItem di in deviceItems)
            {
                if (di.Classification == classification)
                {
                    try
                    {
                        // The loop does not stop after a successful plug, so every item classified
                        // HM gets an attempt.
                        powerUnit = di.PlugNew("OrderNumber:" + PMordernumber, "", 3);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("无法创建功率单元的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return device;
                    }

                }
            }


            return device;
        }

        //创建离线传动对象
        public DriveObject CreateOfflineDriveObject(Device device)
        {
            DriveObject driveObject = null;
            try
            {
                driveObject = device.Items[0].Items[0].GetService<DriveObjectContainer>().DriveObjects[0];
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法创建离线传动对象的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return driveObject;
            }
            return driveObject;
        }

        /// <summary>
        /// Follows the same path as CreateOfflineDriveObject, through the online drive object
        /// container.
        /// </summary>
        public OnlineDriveObject CreateOnlineDriveObject(Device device)
        {
            OnlineDriveObject driveObject = null;
            try
            {
                driveObject = device.Items[0].Items[0].GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法创建在线传动对象的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return driveObject;
            }
            return driveObject;
        }

        // This is main telegram configuration.
        public void CreateMainTelegram(Device device, int intmaintelegramvalue)
        {
            DriveObject driveObject = CreateOfflineDriveObject(device);

            TelegramComposition telegrams = driveObject.Telegrams;

            // Find main telegram
            Telegram maintelegram = telegrams.Find(TelegramType.MainTelegram);
            if (maintelegram.TelegramNumber == intmaintelegramvalue)
            {
            }
            else if (maintelegram.CanChangeTelegram(intmaintelegramvalue))
            {
                try
                {
                    //change master telegram
                    maintelegram.TelegramNumber = intmaintelegramvalue;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("无法插入主报文的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }
            }
            else
            {
                MessageBox.Show("无法修改报文", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }         
        }

        /// <summary>
        /// Inserts an extra telegram with the given send and receive lengths only when that is
        /// allowed. A refused insert is silent.
        /// </summary>
        public void CreateAdditionalTelegram(Device device, int sendlength, int recievelength)
        {
            DriveObject driveObject = CreateOfflineDriveObject(device);

            TelegramComposition telegrams = driveObject.Telegrams;

            // Find main telegram
            Telegram maintelegram = telegrams.Find(TelegramType.MainTelegram);

            if (driveObject.Telegrams.CanInsertAdditionalTelegram(sendlength, recievelength))
            {
                driveObject.Telegrams.InsertAdditionalTelegram(sendlength, recievelength);
            }

        }

        /// <summary>
        /// Walks the name and value arrays in parallel, up to index 199. An empty name ends the
        /// list, and a name that Find cannot resolve is reported and skipped. Any exception is
        /// reported and stops the remaining entries.
        /// </summary>
        public void WriteOfflineDriveObjectParameter(Device device, string[] strParameterName, string[] strParameterValue,  int intcontrolmodeparametervalue)
        {
            DriveObject driveObject = CreateOfflineDriveObject(device);
            //控制单元参数传输
            //1.更改量纲
            DriveParameter drivepara = driveObject.Parameters.Find("p96");
            // These two writes sit outside the try below, so an error in them reaches the caller
            // without a message.
            drivepara.Value = 0;

            //2.设置控制方式
            drivepara = driveObject.Parameters.Find("p1300[0]");
            drivepara.Value = intcontrolmodeparametervalue;



            // The bound 200 matches the array length that the G120 routine builds SINAMICS_G120
            // with.
            for (int i = 0; i < 200; i++)
            {
                if (strParameterName[i] == "")
                {
                    return;
                }

                try
                {
                    drivepara = driveObject.Parameters.Find(strParameterName[i]);

                    if (drivepara == null)
                    {
                        MessageBox.Show("参数" + strParameterName[i] + "不存在或无法访问！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }

                    if (drivepara != null)
                    {
                        // 数值为参数位时，写入对应参数的位
                        String[] checkformat = strParameterValue[i].Split('.');
                        DriveParameter sourceParameter = driveObject.Parameters.Find(checkformat[0]);
                        if (sourceParameter != null)
                        {
                            short numberofBit = Convert.ToInt16(checkformat[1]);
                            drivepara.Value = sourceParameter.Bits[numberofBit];
                        }
                        else
                        {
                            // Decimals such as 1.5 also split at the dot, and they reach this line
                            // only when Find returns null for the part before it. Zero is written
                            // as the integer 0 and any other value as a float; Convert.ToSingle
                            // uses the current culture.
                            float floatvalue = Convert.ToSingle(strParameterValue[i]);
                            if (floatvalue == 0.0f)
                            {
                                drivepara.Value = (int)floatvalue;
                            }
                            else
                            {
                                drivepara.Value = floatvalue;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show("无法写入参数的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }
            }
        }

        /// <summary>
        /// Downloads the software of the device's first item over PN/IE, using the first PC
        /// interface; the subnet is found by name and the target by address. PreDownload ticks the
        /// start-drive check. Any exception, including one from a failed lookup, gives false after
        /// a message.
        /// </summary>
        public bool DownloadDriveDevice(Device device, string IPAddress, string Subnet)
        {
            try
            {
                DeviceItem deviceItem = device.Items[0].Items[0];
                DownloadProvider downloadProvider = deviceItem.GetService<DownloadProvider>();
                DownloadConfigurationDelegate dcPre = new DownloadConfigurationDelegate(PreDownload);
                DownloadConfigurationDelegate dcPost = new DownloadConfigurationDelegate(PostDownload);

                ConnectionConfiguration connectionConfiguration = downloadProvider.Configuration;
                ConfigurationMode configurationMode = connectionConfiguration.Modes.Find("PN/IE");

                ConfigurationPcInterface configurationPcInterface = configurationMode.PcInterfaces[0];
                ConfigurationSubnet configurationSubnet = configurationPcInterface.Subnets.Find(Subnet);
                IConfiguration targetConfig = configurationSubnet.Addresses.Find(IPAddress);

                downloadProvider.Download(targetConfig, dcPre, dcPost, DownloadOptions.Software);
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法下载传动设备的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }
            return true;
        }

        //在线传动设备
        public void OnlineDriveDevice(Device device)
        {
            // Errors are shown but not returned, so callers go on with the online steps.
            try
            {
                DeviceItem deviceItem = device.Items[0].Items[0];

                OnlineProvider onlineProvider = deviceItem.GetService<OnlineProvider>();

                onlineProvider.GoOnline();
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法在线传动设备的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// This method has no try, so an Openness exception ends the run through
        /// RunWorkerCompleted. The order is: p10 to 1, wait one second, p3900 to 3 and wait until
        /// it reads something else, p10 back to 0 and wait for that, then check r2131.
        /// </summary>
        public bool CheckFaults(Device device)
        {
            DeviceItem deviceItem = device.Items[0].Items[0];

            OnlineDriveObject onlineDrive = deviceItem.GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];

            DriveParameter p10 = onlineDrive.Parameters.Find("p10");
            p10.Value = 1;

            System.Threading.Thread.Sleep(1000);

            DriveParameter p3900 = onlineDrive.Parameters.Find("p3900");
            p3900.Value = 3;
            // Each pass looks the parameter up again and re-reads it. There is no time limit, so
            // the worker waits as long as the value stays 3.
            while (Convert.ToInt16(p3900.Value)== 3)
            {
                p3900 = onlineDrive.Parameters.Find("p3900");
            }

            p10 = onlineDrive.Parameters.Find("p10");
            if (Convert.ToInt16(p10.Value) > 0)
                p10.Value = 0;

            while (Convert.ToInt16(p10.Value) > 0)
            {
                p10 = onlineDrive.Parameters.Find("p10");
            }

            DriveParameter faultRecognition = onlineDrive.Parameters.Find("r2131");
            // A non-zero r2131 triggers one acknowledge attempt on p2104[0]: write 0, write 1
            // after 500 ms, restore the saved value after another second, then check again 3 s
            // later. A value that stays non-zero gives false.
            if (Convert.ToUInt16(faultRecognition.Value) > 0)
            {
                DriveParameter faultAcknowledge = onlineDrive.Parameters.Find("p2104[0]"); //send ack for failture recognition 2
                // The current value is saved so that it can be put back after the 0 then 1 pulse.
                var savedAcknowledge = faultAcknowledge.Value;
                faultAcknowledge.Value = 0;
                System.Threading.Thread.Sleep(500);
                faultAcknowledge.Value = 1;
                System.Threading.Thread.Sleep(1000);
                faultAcknowledge.Value = savedAcknowledge;


                System.Threading.Thread.Sleep(3000);
                faultRecognition = onlineDrive.Parameters.Find("r2131");
                if (Convert.ToUInt16(faultRecognition.Value) > 0)
                {
                    MessageBox.Show("无法复位当前故障！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
                else
                {
                    return true;
                }                        
            }
            else
            {
                return true;
            }
        }

        // 在线写参数
        public void WriteOnlineDriveObjectParameter(Device device, int controlmodeparametervalue)
        {
            DeviceItem deviceItem = device.Items[0].Items[0];

            OnlineDriveObject onlineDrive = deviceItem.GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];

            DriveParameterComposition onlineparamcomp = onlineDrive.Parameters;

            try
            {
                //1.控制单元参数传输
                //1.0 准备在线执行writeonline过程
                DriveParameter drivepara = onlineparamcomp.Find("p10");
                drivepara.Value = 1;


                //参数@ 1.1：更改量纲
                drivepara = onlineparamcomp.Find("p96");
                drivepara.Value = 0;

                //参数@ 1.2：设置控制方式
                drivepara = onlineparamcomp.Find("p1300[0]");
                drivepara.Value = controlmodeparametervalue;

                DriveParameter p10param = onlineparamcomp.Find("p10");
                p10param.Value = 0;

                if (drivepara == null)
                {
                    MessageBox.Show("Can not find the parameter");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法在线写入参数的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        // static辨识
        public void StillIdentificationDriveObject(Device device)
        {
            DeviceItem deviceItem = device.Items[0].Items[0];
            OnlineDriveObject onlineDrive = deviceItem.GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];
            DriveParameterComposition onlineparamcomp = onlineDrive.Parameters;
            try
            {
                // 在线调试参数保存
                DriveParameter drivepara = onlineparamcomp.Find("p840[0]");
                var param_p840 = drivepara.Value;
                drivepara = onlineparamcomp.Find("p844[0]");
                var param_p844 = drivepara.Value;
                drivepara = onlineparamcomp.Find("p848[0]");
                var param_p848 = drivepara.Value;
                drivepara = onlineparamcomp.Find("p849[0]");
                var param_p849 = drivepara.Value;
                drivepara = onlineparamcomp.Find("p852[0]");
                var param_p852 = drivepara.Value;
                drivepara = onlineparamcomp.Find("p854[0]");
                var param_p854 = drivepara.Value;
                DriveParameter r898 = onlineparamcomp.Find("r898");

                // p849[0] is set to 0 before the other changes and back to 1 last, so the other
                // values change while it is 0.
                drivepara = onlineparamcomp.Find("p849[0]");
                drivepara.Value = 0;

                drivepara= onlineparamcomp.Find("p10");
                drivepara.Value = 0;

                drivepara = onlineparamcomp.Find("p1910");
                drivepara.Value = 1;

                drivepara = onlineparamcomp.Find("p840[0]");
                // Without r898, the bit connection and the writes that follow are skipped, but
                // p1910 is already set and the wait below still runs.
                if (r898 == null)
                {
                    MessageBox.Show("Can not find the parameter", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
                if (r898 != null)
                {
                    // Connects bit 2 of r898 rather than writing a number.
                    drivepara.Value = r898.Bits[2];
                    drivepara = onlineparamcomp.Find("p844[0]");
                    drivepara.Value = 1;
                    drivepara = onlineparamcomp.Find("p848[0]");
                    drivepara.Value = 1;
                    drivepara = onlineparamcomp.Find("p852[0]");
                    drivepara.Value = 1;
                    drivepara = onlineparamcomp.Find("p854[0]");
                    drivepara.Value = 1;
                    drivepara = onlineparamcomp.Find("p849[0]");
                    drivepara.Value = 1;
                }

                // 等待静态辨识结束
                drivepara = onlineparamcomp.Find("p1910");
                int p1910Value = System.Convert.ToInt16(drivepara.Value.ToString());
                // This loop re-reads with no pause or limit and ends only when the drive changes
                // p1910.
                while(p1910Value == 1)
                {
                    drivepara = onlineparamcomp.Find("p1910");
                    p1910Value = System.Convert.ToInt16(drivepara.Value.ToString());
                }

                //参数恢复
                ParaRestore(param_p840, param_p844, param_p848, param_p849, param_p852, param_p854, device);
                 
                //结束前要关掉电机使能
                DriveParameter p971 = onlineDrive.Parameters.Find("p971");
                // p971 is written here without waiting, while rotating identification waits until
                // p971 is no longer 1.
                p971.Value = 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法完成静态辨识的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Writes the six saved values back to their index 0 entries in a fixed order, from p840 to
        /// p854. Numbers go back as an int 0 or as a float, the same rule
        /// WriteOfflineDriveObjectParameter uses. Nothing is caught here, so errors go to the
        /// caller.
        /// </summary>
        public void ParaRestore(Object p840, Object p844, Object p848, Object p849 ,Object p852 ,Object p854,Device device)
        {
            int x = 0;
            DeviceItem deviceItem = device.Items[0].Items[0];
            OnlineDriveObject onlineDrive = deviceItem.GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];

            Object savedValue = null;
            DriveParameter target = null;
            for (x = 0; x < 6; x++)
            {
                switch (x)
                {
                    case 0:
                        savedValue = p840;
                        target = onlineDrive.Parameters.Find("p840[0]");
                        break;
                    case 1:
                        savedValue = p844;
                        target = onlineDrive.Parameters.Find("p844[0]");
                        break;
                    case 2:
                        savedValue = p848;
                        target = onlineDrive.Parameters.Find("p848[0]");
                        break;
                    case 3:
                        savedValue = p849;
                        target = onlineDrive.Parameters.Find("p849[0]");
                        break;
                    case 4:
                        savedValue = p852;
                        target = onlineDrive.Parameters.Find("p852[0]");
                        break;
                    case 5:
                        savedValue = p854;
                        target = onlineDrive.Parameters.Find("p854[0]");
                        break;
                }

                // When the saved value is a DriveParameter, its name must hold a dot followed by a
                // bit number, as in p1234.3; otherwise checkformat[1] or the Convert below fails.
                if (savedValue is DriveParameter)
                {
                    DriveParameter savedSource = savedValue as DriveParameter;

                    String[] checkformat = savedSource.Name.Split('.');
                    DriveParameter sourceParameter = onlineDrive.Parameters.Find(checkformat[0]);
                    if (sourceParameter != null)
                    {
                        short numberofBit = Convert.ToInt16(checkformat[1]);
                        target.Value = sourceParameter.Bits[numberofBit];
                    }
                }
                else
                {
                    float floatvalue = Convert.ToSingle(savedValue);
                    if (floatvalue == 0.0f)
                    {
                        target.Value = (int)floatvalue;
                    }
                    else
                    {
                        target.Value = floatvalue;
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when p1300[0] is 20 or more and the user confirms twice. It saves the same six
        /// values as static identification and writes p10 = 0. Modes 20 and 22 set p1960 = 1, and
        /// 21 and 23 set p1960 = 2; then it waits for p1960 to change, restores the values, writes
        /// p971 = 1 and waits while p971 is 1. Other modes of 20 or more stop after p10. Nothing is
        /// caught.
        /// </summary>
        public void RotateIdentificationDriveObject(Device device)
        {
            //当控制单元发现p1300 =20~23时转动辨识
            DeviceItem deviceItem = device.Items[0].Items[0];
            OnlineDriveObject onlineDrive = deviceItem.GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];

            DriveParameter controlModeParameter = onlineDrive.Parameters.Find("p1300[0]");
            int mycontrolmode = Convert.ToInt16(controlModeParameter.Value.ToString());
            // A mode below 20 returns before any prompt, so the caller always calls this method
            // and lets the mode decide.
            if (mycontrolmode < 20)
            {
                return;
            }
            else 
            {
                DialogResult dialogResult;

                dialogResult = MessageBox.Show("请先确认传动设备是否可以正常启动, 并确认是否可以开始旋转测量", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (dialogResult == DialogResult.Cancel)
                {
                    return;
                }

                // Both prompts must be answered OK. A Cancel on either returns with nothing
                // changed on the drive.
                dialogResult = MessageBox.Show("危险！电机即将开始转动，请确认设备和人员安全，否则请单击 取消 按钮", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (dialogResult == DialogResult.Cancel)
                {
                    return;
                }
                
                //第一步：辨识预设置
                DriveParameterComposition onlineparamcomp = onlineDrive.Parameters;
                DriveParameter r898 = onlineparamcomp.Find("r898");


                // 在线调试参数保存
                DriveParameter drivepara = onlineparamcomp.Find("p840[0]");
                var param_p840 = drivepara.Value;
                drivepara = onlineparamcomp.Find("p844[0]");
                var param_p844 = drivepara.Value;
                drivepara = onlineparamcomp.Find("p848[0]");
                var param_p848 = drivepara.Value;
                drivepara = onlineparamcomp.Find("p849[0]");
                var param_p849 = drivepara.Value;
                drivepara = onlineparamcomp.Find("p852[0]");
                var param_p852 = drivepara.Value;
                drivepara = onlineparamcomp.Find("p854[0]");
                var param_p854 = drivepara.Value;


                DriveParameter p1300param = onlineparamcomp.Find("p1300[0]");
                int controlmode = Convert.ToInt16(p1300param.Value.ToString());

                DriveParameter p10param = onlineDrive.Parameters.Find("p10");
                // p10 is written before the mode-specific changes, even for modes that run no
                // measurement.
                p10param.Value = 0;


                switch (controlmode)
                {
                    case 20:
                    case 22:
                        // 在线调试参数修改
                        drivepara = onlineparamcomp.Find("p849[0]");
                        drivepara.Value = 0;

                        drivepara = onlineparamcomp.Find("p840[0]");
                        drivepara.Value = r898.Bits[2];
                        drivepara = onlineparamcomp.Find("p844[0]");
                        drivepara.Value = 1;
                        drivepara = onlineparamcomp.Find("p848[0]");
                        drivepara.Value = 1;
                        drivepara = onlineparamcomp.Find("p852[0]");
                        drivepara.Value = 1;
                        drivepara = onlineparamcomp.Find("p854[0]");
                        drivepara.Value = 1;
                        drivepara = onlineparamcomp.Find("p1960");
                        drivepara.Value = 1;

                        drivepara = onlineparamcomp.Find("p849[0]");
                        drivepara.Value = 1;
                        //第二步：旋转辨识
                        drivepara = onlineparamcomp.Find("p1960");
                        // mycontrolmode is reused here to hold p1960, and later p971, rather than
                        // the control mode.
                        mycontrolmode = Convert.ToInt16(drivepara.Value.ToString());
                        while (mycontrolmode == 1)
                        {
                            drivepara = onlineparamcomp.Find("p1960");
                            mycontrolmode = Convert.ToInt16(drivepara.Value.ToString());
                        }

                        // 在线调试参数恢复
                        ParaRestore(param_p840, param_p844, param_p848, param_p849, param_p852, param_p854, device);

                        //结束前要关掉电机使能
                        p10param = onlineDrive.Parameters.Find("p971");
                        p10param.Value = 1;

                        //过程是否结束
                        p10param = onlineDrive.Parameters.Find("p971");
                        mycontrolmode = Convert.ToInt16(p10param.Value.ToString());
                        // This loop waits, with no pause or limit, until the drive changes p971
                        // from 1.
                        while (mycontrolmode == 1)
                        {
                            p10param = onlineDrive.Parameters.Find("p971");
                            mycontrolmode = Convert.ToInt16(p10param.Value.ToString());
                        }
                        break;

                    case 21:
                    case 23:
                        // 在线调试参数修改
                        drivepara = onlineparamcomp.Find("p849[0]");
                        drivepara.Value = 0;
                        drivepara = onlineparamcomp.Find("p840[0]");
                        drivepara.Value = r898.Bits[2];
                        drivepara = onlineparamcomp.Find("p844[0]");
                        drivepara.Value = 1;
                        drivepara = onlineparamcomp.Find("p848[0]");
                        drivepara.Value = 1;
                        drivepara = onlineparamcomp.Find("p852[0]");
                        drivepara.Value = 1;
                        drivepara = onlineparamcomp.Find("p854[0]");
                        drivepara.Value = 1;
                        drivepara = onlineparamcomp.Find("p1960");
                        drivepara.Value = 2;

                        drivepara = onlineparamcomp.Find("p849[0]");
                        drivepara.Value = 1;


                        //第二步：旋转辨识
                        drivepara = onlineparamcomp.Find("p1960");
                        mycontrolmode = Convert.ToInt16(drivepara.Value.ToString());
                        while (mycontrolmode == 2)
                        {
                            drivepara = onlineparamcomp.Find("p1960");
                            mycontrolmode = Convert.ToInt16(drivepara.Value.ToString());
                        }
                        ParaRestore(param_p840, param_p844, param_p848, param_p849, param_p852, param_p854, device);

                        //执行过程结束前要关掉电机使能
                        p10param = onlineDrive.Parameters.Find("p971");
                        p10param.Value = 1;

                        //过程是否结束
                        p10param = onlineDrive.Parameters.Find("p971");
                        mycontrolmode = Convert.ToInt16(p10param.Value.ToString());
                        while (mycontrolmode == 1)
                        {
                            p10param = onlineDrive.Parameters.Find("p971");
                            mycontrolmode = Convert.ToInt16(p10param.Value.ToString());
                        }
                        break;
                    default:
                        break;
                }
           }
        }

        // 创建网络地址
        public Subnet CreateDriveDeviceNetworkAtrribute(Device device, string IPAddress, string Subnet)
        {
            NetworkInterface networkInterface;
            DeviceItem driveType;

            //需要根据G系列的产品的类型进行判断控制单元插槽的位置
            string deviecTypeG120C = "System:Device.G120C-2";
            if (device.TypeIdentifier == deviecTypeG120C)
            {
                driveType = device.DeviceItems[1].DeviceItems[1];

            }
            else
            {
                driveType = device.DeviceItems[1].DeviceItems[0];
            }

            Siemens.Engineering.HW.Subnet subnet = null;

            //获取传动设备网口
            try
            {
                networkInterface = driveType.GetService<NetworkInterface>();
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法获得网络接口的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return subnet;
            }

            // 配置传动设备IP
            try
            {
                networkInterface.Nodes.First<Node>().SetAttribute("Address", IPAddress);
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法创建 IP 地址的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return subnet;
            }

            // 配置传动设备子网路
            try
            {
                // Creates a new subnet on each call. The copies connect to it through
                // SetDriveDeviceNetworkAtrribute instead of creating their own.
                subnet = networkInterface.Nodes.First<Node>().CreateAndConnectToSubnet(Subnet);
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法创建子网路的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return subnet;
            }

            return subnet;
        }


        //读离线参数
        public void ReadOfflineDriveObjectParameter(Device device, string pathparametervaluerecording)
        {
            DriveObject driveObject = CreateOfflineDriveObject(device);

            DataTable intable = ReadSheet2ofExcel(pathparametervaluerecording);
            if (intable == null) return;

            String[] strParameterName_c = new String[500];



            int intfilled = 0;//判断参数表中已经填写过多少参数

            //先得到参数表中的参数名称，得到填写的参数个数
            for (int i = 0; i < 500; i++)
            {
                // intfilled is set only when an empty name is met; for example, names in columns 1
                // to 3 with column 4 empty give 3.
                strParameterName_c[i] = intable.Rows[0][i + 1].ToString();
                if (strParameterName_c[i] == "")
                {
                    intfilled = i;
                    intColumnofParameterValue = intfilled;
                    break;
                }
            }


            //得到参数值数据
            DriveParameterComposition parameters = driveObject.Parameters;
            DriveParameter parameter = parameters.Find("r899");
            try
            {
                for (int i = 0; i < intRowofParameterValue; i++)
                {
                    DateTime sampleTime = DateTime.Now;
                    // The timestamp text is the local time, followed by a space and the
                    // millisecond count.
                    strparametervalue[i, 0] = sampleTime.ToLocalTime().ToString() + " " + sampleTime.Millisecond.ToString();
                    for (int j = 1; j <= intfilled; j++)
                    {

                        parameter = parameters.Find(strParameterName_c[j - 1]);
                        // A name that Find does not resolve leaves its cell unchanged from any
                        // earlier call.
                        if (parameter != null)
                            strparametervalue[i, j] = parameter.Value.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法读入离线参数的原因：" + ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }


        // 读在线参数
        public void ReadOnlineDriveObjectParameter(Device device, string pathparametervaluerecording)
        {
            OnlineDriveObject driveObject = CreateOnlineDriveObject(device);

            DataTable intable = ReadSheet2ofExcel(pathparametervaluerecording);
            if (intable == null) return;

            String[] strParameterName_c = new String[500];



            int intfilled = 0;//判断参数表中已经填写过多少参数

            //先得到参数表中的参数名称，得到填写的参数个数
            for (int i = 0; i < 500; i++)
            {
                strParameterName_c[i] = intable.Rows[0][i + 1].ToString();
                if (strParameterName_c[i] == "")
                {
                    intfilled = i;
                    intColumnofParameterValue = intfilled;
                    break;
                }
            }

            //得到参数值数据
            DriveParameterComposition parameters = driveObject.Parameters;
            DriveParameter parameter = parameters.Find("r899");
            try
            {
                for (int i = 0; i < intRowofParameterValue; i++)
                {
                    DateTime sampleTime = DateTime.Now;
                    strparametervalue[i, 0] = sampleTime.ToLocalTime().ToString() + " " + sampleTime.Millisecond.ToString();
                    for (int j = 1; j <= intfilled; j++)
                    {

                        parameter = parameters.Find(strParameterName_c[j - 1]);
                        if (parameter != null)
                            strparametervalue[i, j] = parameter.Value.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法在线读入参数的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        //写入数据到Excel里
        public void WritetoExcel(int intcolumnofparametervalue)
        {
            Microsoft.Office.Interop.Excel.Application app = new Microsoft.Office.Interop.Excel.Application();
            app.Visible = false;

            app.UserControl = true;

            Microsoft.Office.Interop.Excel.Workbooks wbks = app.Workbooks;
            Microsoft.Office.Interop.Excel.Workbook wbk = wbks.Add(pathParameterValueRecording);
            Microsoft.Office.Interop.Excel.Sheets sheets = wbk.Sheets;
            Microsoft.Office.Interop.Excel.Worksheet sheet = sheets[2];

            if (sheet == null)
            {
                return;
            }

            for (int i = 0; i < intRowofParameterValue; i++)
            {
                // j runs up to the count inclusive because column 0 is the timestamp, so three
                // parameters fill columns A to D.
                for (int j = 0; j <= intcolumnofparametervalue; j++)
                {
                    sheet.Cells[i + 2, j + 1] = strparametervalue[i, j];
                }
            }

            // The timestamp is appended to the full template path, extension included, and then
            // .xlsx is added again.
            string newFileName = pathParameterValueRecording + (System.DateTime.Now.ToString("yyyy_MM_dd_HHmmss") + ".xlsx");
            wbk.SaveAs(newFileName, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                System.Reflection.Missing.Value, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, System.Reflection.Missing.Value,
                            System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);

            wbk.Close(System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
            app.Quit();
        }


        //离线传动设备
        public void OfflineDriveDevice(Device device)
        {
            // Errors are shown but not returned.
            try
            {
                DeviceItem deviceItem = device.Items[0].Items[0];
                OnlineProvider onlineProvider = deviceItem.GetService<OnlineProvider>();

                onlineProvider.GoOffline();

            }
            catch (Exception ex)
            {
                MessageBox.Show("无法离线传动设备的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        //将设备作为模板拷贝出新的设备
        public void CopyOfDevice(Device device, int intCopyDeviceNo)
        {
            MasterCopy myMasterCopy = null;
            Device[] copiedDevices;
            try
            {
                ///创建一个设备作为模板备用
                myMasterCopy = project.ProjectLibrary.MasterCopyFolder.MasterCopies.Create(device);

                if (myMasterCopy == null)
                {
                    MessageBox.Show("mastercopy 为空", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("创建 mastercopy 无法成功的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                MessageBox.Show("hello" + intCopyDeviceNo.ToString());
                return;
            }

            copiedDevices = new Device[intCopyDeviceNo];
            for (int i = 0; i < intCopyDeviceNo; i++)
            {
                try
                {
                    //拷贝设备
                    copiedDevices[i] = project.Devices.CreateFrom(myMasterCopy);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("拷贝设备无法成功的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    break;
                }
            }
        }

        //修改后续变频器的网络地址,根据输入的变频器地址，创建后续变频器的网络地址
        public void CreateIPAddressArray(int DeviceNo, String IPAddress)
        {
            strIPAddress[0] = IPAddress;
            for (int i = 1; i < DeviceNo; i++)
            {
                int intcout = 0;
                int intlength = strIPAddress[0].Length;
                string Lastnumber = "";
                string leavenumber = "";
                for (int j = 0; j < intlength; j++)
                {
                    if (strIPAddress[0].Substring(j, 1) == ".")
                        intcout += 1;
                    if (intcout == 3)
                    {
                        Lastnumber = strIPAddress[0].Substring(j + 1, intlength - j - 1);
                        // leavenumber keeps the trailing dot, so the new number is appended
                        // without a separator.
                        leavenumber = strIPAddress[0].Substring(0, j + 1);
                        break;
                    }

                }
                // intcout is reused here: first it counted dots, and now it holds the number.
                intcout = Convert.ToInt16(Lastnumber);
                intcout = intcout + i;
                strIPAddress[i] = leavenumber + Convert.ToString(intcout);
            }
        }

        //修改后续设备的网络地址
        public void SetDriveDeviceNetworkAtrribute(Device device, string IPAddress, Subnet Subnet01)
        {
            NetworkInterface networkInterface;
            DeviceItem driveType;
            string deviecTypeG120C = "System:Device.G120C-2";
            if (device.TypeIdentifier == deviecTypeG120C)
            {
                driveType = device.DeviceItems[1].DeviceItems[1];

            }
            else
            {
                driveType = device.DeviceItems[1].DeviceItems[0];
            }

            //获取传动设备网口

            try
            {
                networkInterface = driveType.GetService<NetworkInterface>();
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法获得网络接口的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }


            //设置传动设备的IP
            try
            {
                networkInterface.Nodes.First<Node>().SetAttribute("Address", IPAddress);
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法设置 IP 地址的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            //设置传动设备的子网路
            try
            {
                networkInterface.Nodes.First<Node>().ConnectToSubnet(Subnet01);
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法连接子网路的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
        }

        //获取传动设备的网络地址
        public string GetDriveDeviceIPAddress(Device device)
        {
            NetworkInterface networkInterface;
            DeviceItem driveType;
            string deviecTypeG120C = "System:Device.G120C-2";
            if (device.TypeIdentifier == deviecTypeG120C)
            {
                driveType = device.DeviceItems[1].DeviceItems[1];

            }
            else
            {
                driveType = device.DeviceItems[1].DeviceItems[0];
            }

            //获取传动设备网口

            try
            {
                networkInterface = driveType.GetService<NetworkInterface>();
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法获得网络接口的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }

            //读取传动设备的IP
            string strIPAddress;
            object objIPAddress;
            try
            {
                objIPAddress = networkInterface.Nodes.First<Node>().GetAttribute("Address");
                strIPAddress = objIPAddress.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法设置 IP 地址的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }

            return strIPAddress;


        }

        //获取传动设备的网口
        public Subnet GetDriveDeviceSubnet(Device device)
        {
            NetworkInterface networkInterface;
            DeviceItem driveType;
            string deviecTypeG120C = "System:Device.G120C-2";
            if (device.TypeIdentifier == deviecTypeG120C)
            {
                driveType = device.DeviceItems[1].DeviceItems[1];

            }
            else
            {
                driveType = device.DeviceItems[1].DeviceItems[0];
            }

            //获取传动设备网口

            try
            {
                networkInterface = driveType.GetService<NetworkInterface>();
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法获得网络接口的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }


            //获取传动设备的子网路网口
            string strSubnet_c;
            Subnet Subnet01;
            try
            {
                strSubnet_c = networkInterface.Nodes.First<Node>().ConnectedSubnet.Name;
                Subnet01 = networkInterface.Nodes.First<Node>().ConnectedSubnet;
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法获取网络名称的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }

            return Subnet01;
        }


        //获取传动设备的网口
        public string strGetDriveDeviceSubnet(Device device)
        {
            NetworkInterface networkInterface;
            DeviceItem driveType;
            string deviecTypeG120C = "System:Device.G120C-2";
            if (device.TypeIdentifier == deviecTypeG120C)
            {
                driveType = device.DeviceItems[1].DeviceItems[1];

            }
            else
            {
                driveType = device.DeviceItems[1].DeviceItems[0];
            }

            //获取传动设备网口

            try
            {
                networkInterface = driveType.GetService<NetworkInterface>();
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法获得网络接口的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }


            //获取传动设备的子网路网口
            string strSubnet_c;

            try
            {
                strSubnet_c = networkInterface.Nodes.First<Node>().ConnectedSubnet.Name;
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法获取网络名称的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }

            return strSubnet_c;
        }


        //SINAMICS设备导出到aml文件中
        public void ExportDevice(Device device, FileInfo exportfilepath, FileInfo logfilepath)
        {
            CaxProvider caxProvider = project.GetService<CaxProvider>();
            if (caxProvider == null)
            {
                MessageBox.Show("无法创建导入/导出对象", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
            if (exportfilepath == null)
            {
                MessageBox.Show("无法创建导出文件");
                return;
            }
            if (logfilepath == null)
            {
                MessageBox.Show("无法创建导出文件的 log 文件", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            try
            {
                caxProvider.Export(device, exportfilepath, logfilepath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法导出传动设备的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
        }

        //SINAMICS从aml文件中创建一个新的设备
        public void ImportDevice(FileInfo importfilepath, FileInfo logfilepath)
        {
            CaxProvider caxProvider = project.GetService<CaxProvider>();
            if (caxProvider == null)
            {
                MessageBox.Show("无法创建导入/导出对象", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
            if (importfilepath == null)
            {
                MessageBox.Show("无法创建导入文件", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
            if (logfilepath == null)
            {
                MessageBox.Show("无法创建导入文件的 log 文件", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
            try
            {
                caxProvider.Import(importfilepath, logfilepath, CaxImportOptions.MoveToParkingLot);
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法导入传动设备的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
        }

        //保存项目
        public void SaveProject(Project project)
        {
            try
            {
                project.Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show("项目无法保存的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }


        //关闭项目
        public void CloseMyProject()
        {
            try
            {
                project.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法关闭项目的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        // 判断PROFINET接口名称是否为可用的接口名称
        private static bool JudgeInterface(string ifName)
        {
            bool re = false;
            bool retrue = false;

            List<string> InterfaceIdentified = new List<string>();
            InterfaceIdentified.Add("PROFINET ½Ó¿Ú_1");
            InterfaceIdentified.Add("PROFINET ½Ó¿Ú");
            InterfaceIdentified.Add("PROFINET interface_1");
            InterfaceIdentified.Add("PROFINET interface");
            foreach (String ifNameItem in InterfaceIdentified)
            {
                if (ifName == ifNameItem)
                {
                    re = true;
                }

                retrue |= re;
            }
            return retrue;
        }

        #endregion

        #region 驱动器通讯方法


        //S7通讯方式写参数
        public bool WriteInverterParameterInt(string deviceIpAddress, int driveobjectno,
                          string parameternumber, int paraindex, short parametervalue)
        {
            int result;
            bool blnresult = false;
            Sharp7.S7Client client = new Sharp7.S7Client();
            result = client.ConnectTo(deviceIpAddress, 0, 0);
            if (result != S7Consts.errOK)
            {
                MessageBox.Show("没有连接到设备");
                // A failed connection returns false after its own message, so callers may show a
                // second message.
                return false;
            }

            S7MultiVar writer = new S7MultiVar(client);
            byte[] buffer = new byte[2];
            // SetIntAt stores the value in S7 big-endian byte order in the two-byte buffer.
            S7.SetIntAt(buffer, 0, parametervalue);
            int section = Convert.ToInt32(parameternumber);

            writer.Add(S7Consts.S7AreaDB, 
                                               S7Consts.S7WLByte,
                                               section,                                              
                                              (driveobjectno*1024+paraindex),
                                              2, ref buffer);
            result = writer.Write();
            // The result of the single item decides the return value; the overall Write result is
            // not used, and a disconnect error only adds a message.
            if (writer.Results[0] == S7Consts.errOK)
                blnresult = true;
            else
                blnresult = false;
            result = client.Disconnect();

            if (result != S7Consts.errOK)
            {
                MessageBox.Show("无法断开设备");
            }
            return blnresult;
        }
        /// <summary>
        /// Uses the same mapping as WriteInverterParameterInt, with a four-byte S7 real; p341,
        /// index 0, on drive object 0 is DB 341, bytes 0 to 3.
        /// </summary>
        public bool WriteInverterParameterFloat(string deviceIpAddress, int driveobjectno,
                          string parameternumber, int paraindex, float parametervalue)
        {
            int result;
            bool blnresult = false;
            Sharp7.S7Client client = new Sharp7.S7Client();
            result = client.ConnectTo(deviceIpAddress, 0, 0);
            if (result != S7Consts.errOK)
            {
                MessageBox.Show("没有连接到设备");
                return false;
            }

            S7MultiVar writer = new S7MultiVar(client);
            byte[] buffer = new byte[4];
            S7.SetRealAt(buffer, 0, parametervalue);
            int section = Convert.ToInt32(parameternumber);

            writer.Add(S7Consts.S7AreaDB, 
                                               S7Consts.S7WLByte,
                                               section,
                                               (driveobjectno * 1024 + paraindex),
                                               4, ref buffer);
            result = writer.Write();
            if (writer.Results[0] == S7Consts.errOK)
                blnresult = true;
            else
                blnresult = false;
            result = client.Disconnect();

            if (result != S7Consts.errOK)
            {
                MessageBox.Show("无法断开设备");
            }
            return blnresult;
        }


        /// <summary>
        /// DownloadDriveDevice calls this before downloading. It ticks the start-drive check so the
        /// download can go on, and leaves every other configuration as it is.
        /// </summary>
        public static void PreDownload(Siemens.Engineering.Download.Configurations.DownloadConfiguration configuration)
        {
            Console.WriteLine(configuration.Message);
            StartDriveDownloadCheckConfiguration checkConfig = configuration as StartDriveDownloadCheckConfiguration;
            if (checkConfig != null)
            {
                checkConfig.Checked = true;
            }
        }

        /// <summary>
        /// Only prints the message of each configuration after the download.
        /// </summary>
        public static void PostDownload(Siemens.Engineering.Download.Configurations.DownloadConfiguration configuration)
        {
            Console.WriteLine(configuration.Message);
        }
        #endregion

        #region 电机和编码器参数设置
        /// <summary>
        /// Sets motor 0 to an induction motor and fills the required configuration entries, by
        /// parameter number, from the holder. It sets optional entry 340 to 1, then returns whether
        /// TIA Portal accepts the projected configuration. Entries 306 and 309, and any number not
        /// listed, keep their values; torque, efficiency, inertia and mass are not used here.
        /// </summary>
        public Boolean SetDrvieObjectMotorConfiguration(SINAMICS_G120 g120)
        {
            DriveObject myDriveObject = CreateOfflineDriveObject(g120.deviceDrive);

            HardwareProjection driveConfigService = myDriveObject.GetService<DriveFunctionInterface>().HardwareProjection;

            driveConfigService.SetMotorType(MotorType.InductionMotor, 0);

            MotorConfiguration motorConfiguration = driveConfigService.GetCurrentMotorConfiguration(0);

            // Required entries are matched by Number. Values come from the holder's floats, and
            // entry 335 is forced to 0.
            motorConfiguration.RequiredConfigurationEntries.ToList().ForEach((ConfigurationEntry ce) =>
            {
                switch (ce.Number)
                {
                    // 铭牌数据
                    case 304: ce.Value = g120.motorVoltage; break;
                    case 305: ce.Value = g120.motorCurrent; break;
                    case 306: break;
                    case 307: ce.Value = g120.motorPower; break;
                    case 308: ce.Value = g120.motorPF; break;
                    case 309: break;
                    case 310: ce.Value = g120.motorFrequency; break;
                    case 311: ce.Value = g120.motorSpeed; break;
                    // 电机抱闸
                    case 335: ce.Value = 0; break;
                    default: break;
                }
            });

            motorConfiguration.OptionalConfigurationEntries.ToList().ForEach((ConfigurationEntry ce) =>
            {
                switch (ce.Number)
                {
                    case 340:
                        ce.Value = 1;
                        break;
                    default: break;
                }
            });

            return driveConfigService.ProjectMotorConfiguration(motorConfiguration, 0);
        }


        /// <summary>
        /// Checks every text field before touching the drive and shows one message per bad field,
        /// so a single run reports all of them. Any failure, the SSI checks included, gives false
        /// before SetEncoder. Accepted values are: interface Terminal, DSub or DriveCliQ; type HTL,
        /// TTL, SSI+HTL, SSI+TTL or EnDat 2.1+SIN/COS; voltage 24V or 5V; polar_0 单极性 or 双极性; zero
        /// mark and speed inversion 是 or 否. All matches are exact and case-sensitive.
        /// </summary>
        public Boolean SetDrvieObjectEncoderConfiguration(SINAMICS_G120 g120_0)
        {
            bool returnvalue = true;

            DriveObject myDriveObject = CreateOfflineDriveObject(g120_0.deviceDrive);

            HardwareProjection driveService = myDriveObject.GetService<DriveFunctionInterface>().HardwareProjection;

            // The start values are only placeholders. Each is replaced by a match, and when
            // nothing matches, returnvalue is false and SetEncoder is never reached.
            EncoderInterface encoderinterface = (EncoderInterface)1;
            EncoderType encoderType = (EncoderType)2;
            uint voltage_24V = 0;
            uint voltage_5V = 0;
            uint pulses_0 = 0;
            uint polar_0 = 0;
            uint zm_0 = 0;
            uint fineres_0 = 2;
            uint speedinvert_0 = 0;
            uint htlTTL_0 = 0;
            uint encoderSsiCodingType_0 = 0;
            uint encoderSsiSingleResolution_0 = 0;
            uint encoderSsiMultiResolution_0 = 0;

            if (g120_0.encoderInterface == "Terminal")
            {
                encoderinterface = (EncoderInterface)1;
            }
            else if (g120_0.encoderInterface == "DSub")
            {
                encoderinterface = (EncoderInterface)2;
            }
            else if (g120_0.encoderInterface == "DriveCliQ")
            {
                encoderinterface = (EncoderInterface)3;
            }
            else
            {
                returnvalue = false;
                MessageBox.Show("编码器接口参数错误！", "提示");
            }

            // htlTTL_0 follows the type: HTL and SSI+HTL give 0, while TTL, SSI+TTL and the EnDat
            // type give 1. It is written to p405.1 below.
            if (g120_0.encoderType == "HTL")
            {
                encoderType = (EncoderType)2;
                htlTTL_0 = 0;
            }
            else if (g120_0.encoderType == "TTL")
            {
                encoderType = (EncoderType)6;
                htlTTL_0 = 1;
            }
            else if (g120_0.encoderType == "SSI+HTL")
            {
                encoderType = (EncoderType)7;
                htlTTL_0 = 0;
            }
            else if (g120_0.encoderType == "SSI+TTL")
            {
                encoderType = (EncoderType)7;
                htlTTL_0 = 1;
            }
            else if (g120_0.encoderType == "EnDat 2.1+SIN/COS")
            {
                encoderType = (EncoderType)5;
                htlTTL_0 = 1;
            }
            else
            {
                returnvalue = false;
                MessageBox.Show("编码器类型参数错误！", "提示");
            }

            // 配置编码器的各种参数
            switch (g120_0.encoderVoltage)
            {
                case ("24V"):
                    voltage_24V = 1;
                    voltage_5V = 0;
                    break;
                case ("5V"):
                    voltage_24V = 0;
                    voltage_5V = 1;
                    break;
                default:
                    returnvalue = false;
                    MessageBox.Show("编码器供电电压参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    break;
            }

            //填入编码器脉冲数
            bool res0 = UInt32.TryParse(g120_0.encoderPulses, out pulses_0);
            if (!res0)
            {
                returnvalue = false;
                MessageBox.Show("编码器每转脉冲数参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }

            //极性的判断
            switch (g120_0.encoderPolar)
            {
                case "单极性":
                    polar_0 = 0;
                    break;
                case "双极性":
                    polar_0 = 1;
                    break;
                default:
                    returnvalue = false;
                    MessageBox.Show("编码器极性参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    break;
            }

            switch (g120_0.encoderZeroMark)
            {
                case "是":
                    zm_0 = 1;
                    break;
                case "否":
                    zm_0 = 0;
                    break;
                default:
                    returnvalue = false;
                    MessageBox.Show("编码器零脉冲参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    break;
            }

            //填入编码器细分倍数
            res0 = UInt32.TryParse(g120_0.encoderFineRes, out fineres_0);
            if (!res0)
            {
                returnvalue = false;
                MessageBox.Show("编码器细分精度参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }

            switch (g120_0.encoderSpeedInvert)
            {
                case "是":
                    speedinvert_0 = 1;
                    break;
                case "否":
                    speedinvert_0 = 0;
                    break;
                default:
                    returnvalue = false;
                    MessageBox.Show("编码器转速实际值取反参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    break;
            }

            // Stops before SetEncoder, so a bad field never changes the drive's encoder.
            if (!returnvalue) return false;

            // Only HTL and TTL take the incremental path. Every other accepted type goes through
            // the SSI checks, and those fields are filled only by the Q79, Q82 and Q83 lookup.
            if ((g120_0.encoderType == "HTL") || (g120_0.encoderType == "TTL"))
            {
                try
                {
                    returnvalue = driveService.SetEncoder(encoderinterface,
                                encoderType, (AbsoluteIncrementalFlag)1, (RotaryLinearFlag)0, 1);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("无法设置编码器的属性：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
            }
            else
            {
                // 格雷码 gives 0 and 二进制 gives 1 for p429.0. Any other text, including null, fails
                // the check.
                switch (g120_0.encoderSsiCodingType)
                {
                    case "格雷码":
                        encoderSsiCodingType_0 = 0;
                        break;
                    case "二进制":
                        encoderSsiCodingType_0 = 1;
                        break;
                    default:
                        returnvalue = false;
                        MessageBox.Show("绝对值编码方式参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        break;
                }

                res0 = UInt32.TryParse(g120_0.encoderSsiSingleResolution, out encoderSsiSingleResolution_0);
                if (!res0)
                {
                    returnvalue = false;
                    MessageBox.Show("编码器单圈分辨率参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }

                res0 = UInt32.TryParse(g120_0.encoderSsiMultiResolution, out encoderSsiMultiResolution_0);
                if (!res0)
                {
                    returnvalue = false;
                    MessageBox.Show("编码器单圈分辨率参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }

                // The SSI checks have their own stop, so SetEncoder runs only when all three
                // values are valid.
                if (!returnvalue) return false;

                try
                {
                    returnvalue = driveService.SetEncoder(encoderinterface,
                                encoderType, (AbsoluteIncrementalFlag)0, (RotaryLinearFlag)0, 1);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("无法设置编码器的属性：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
            }

            // Encoder 1 is read back after SetEncoder. Only the required entries are filled,
            // matched by name, and names not listed keep their values.
            EncoderConfiguration encoderConfiguration =
                driveService.GetCurrentEncoderConfiguration((ushort)1);

            encoderConfiguration.RequiredConfigurationEntries.ToList().ForEach(delegate (ConfigurationEntry ce)
            {
                switch (ce.Name)
                {
                    // p408 and p425 both receive the pulse count: 1024 pulses_0 writes 1024 to each.
                    case "p408":
                        ce.Value = pulses_0;
                        break;

                    case "p405.0":
                        ce.Value = polar_0;
                        break;

                    case "p405.1":
                        ce.Value = htlTTL_0;
                        break;

                    case "p405.2":
                        ce.Value = 0;
                        break;

                    case "p404.20":
                        ce.Value = voltage_5V;
                        break;

                    case "p404.21":
                        ce.Value = voltage_24V;
                        break;

                    case "p404.22":
                        ce.Value = 0;
                        break;

                    case "p404.12":
                        ce.Value = zm_0;
                        break;

                    case "p404.13":
                        ce.Value = 0;
                        break;

                    case "p404.14":
                        ce.Value = 0;
                        break;

                    case "p425":
                        ce.Value = pulses_0;
                        break;

                    case "p432":			
                        ce.Value = 1;
                        break;

                    case "p433":
                        ce.Value = 1;
                        break;

                    case "p418":                      
                        ce.Value = fineres_0;
                        break;

                    case "p419":
                        ce.Value = 9;
                        break;

                    case "p410.0":
                        ce.Value = speedinvert_0;
                        break;

                    case "p410.1":
                        ce.Value = 0;
                        break;

                    //格雷码二进制码设置
                    case "p429.0":
                        ce.Value = encoderSsiCodingType_0;
                        break;

                    case "p404.2":
                        ce.Value = 1;
                        break;

                    case "p423":
                        ce.Value = encoderSsiSingleResolution_0;
                        break;

                    case "p421":
                        ce.Value = encoderSsiMultiResolution_0;
                        break;

                    default: break;
                }
            });

            // The final result is whatever TIA Portal returns for the projection; a false here
            // comes with no message.
            returnvalue = driveService.ProjectEncoderConfiguration(encoderConfiguration, (ushort)1);
            return returnvalue;
        }


        /// <summary>
        /// Continues only when encoderNo has a row in sheet 1 of the database in rootPath, then
        /// configures encoder 1 from the holder's text fields. Interface and type keep their start
        /// values, since no text selects them here, and SetEncoder always gets the incremental
        /// flag. Polarity expects the English words; the other checks match
        /// SetDrvieObjectEncoderConfiguration.
        /// </summary>
        public Boolean SimogearSetDrvieObjectEncoderConfiguration(SINAMICS_G120 g120_0, string encoderNo)
        {
            bool returnvalue = true;

            // This path points into rootPath, while G120_OntButtonCommissioning reads the same
            // file name from the parent of the working directory.
            string simogearFilePath = "C:\\Siemens Drive\\G120_Device_List_SIMOGEAR_final-20220726-v02.1.xlsx";
            DataTable dt_simogear = ReadAnySheetofExcelFile(simogearFilePath, 1);
            var findconditions = "选件代码 = '" + encoderNo + "'";
            DataRow[] foundRows_encoder = dt_simogear.Select(findconditions);

            if (foundRows_encoder == null || foundRows_encoder.Length == 0)
            {
                MessageBox.Show("未查询到SIMOGEAR编码数据", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }
            else
            {
                DriveObject myDriveObject = CreateOfflineDriveObject(g120_0.deviceDrive);

                HardwareProjection driveService = myDriveObject.GetService<DriveFunctionInterface>().HardwareProjection;

                EncoderInterface encoderinterface = (EncoderInterface)1;
                EncoderType encoderType = (EncoderType)2;
            
                uint voltage_24V = 0;
                uint voltage_5V = 0;
                uint pulses_0 = 0;
                uint polar_0 = 0;
                uint zm_0 = 0;
                uint fineres_0 = 2;
                uint speedinvert_0 = 0;

                switch (g120_0.encoderVoltage)
                {
                    case "24V":
                        voltage_24V = 1;
                        voltage_5V = 0;
                        break;
                    case "5V":
                        voltage_24V = 0;
                        voltage_5V = 1;
                        break;
                    default:
                        returnvalue = false;
                        MessageBox.Show("编码器供电电压参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        break;
                }

            //填入编码器脉冲数
            bool res0 = UInt32.TryParse(g120_0.encoderPulses, out pulses_0);
            if (!res0)
            {
                returnvalue = false;
                MessageBox.Show("编码器每转脉冲数参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }

            //极性的判断
            switch (g120_0.encoderPolar)
            {
                // This method expects the English polar_0 words, unlike
                // SetDrvieObjectEncoderConfiguration.
                case "Unipolar":
                    polar_0 = 0;
                    break;
                case "Bipolar":
                    polar_0 = 1;
                    break;
                default:
                    returnvalue = false;
                    MessageBox.Show("编码器极性参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    break;
            }

            switch (g120_0.encoderZeroMark)
            {
                case "是":
                    zm_0 = 1;
                    break;
                case "否":
                    zm_0 = 0;
                    break;
                default:
                    returnvalue = false;
                    MessageBox.Show("编码器零脉冲参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    break;
            }

            //填入编码器细分倍数
            res0 = UInt32.TryParse(g120_0.encoderFineRes, out fineres_0);
            if (!res0)
            {
                returnvalue = false;
                MessageBox.Show("编码器细分精度参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }

            switch (g120_0.encoderSpeedInvert)
            {
                case "是":
                    speedinvert_0 = 1;
                    break;
                case "否":
                    speedinvert_0 = 0;
                    break;
                default:
                    returnvalue = false;
                    MessageBox.Show("编码器转速实际值取反参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    break;
            }

            // Any failed check returns before the drive is touched.
            if (!returnvalue) return false;

                try
                {
                    returnvalue = driveService.SetEncoder(encoderinterface,
                                encoderType, (AbsoluteIncrementalFlag)1, (RotaryLinearFlag)0, 1);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("无法设置编码器的属性：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }

                EncoderConfiguration encoderConfiguration =
                    driveService.GetCurrentEncoderConfiguration((ushort)1);

                // Fills the same entries as SetDrvieObjectEncoderConfiguration, except p405.1,
                // p429.0, p404.2, p423 and p421, which keep their values.
                encoderConfiguration.RequiredConfigurationEntries.ToList().ForEach(delegate (ConfigurationEntry ce)
                {
                    switch (ce.Name)
                    {
                    case "p408":
                        ce.Value = pulses_0;
                        break;

                    case "p405.0":
                        ce.Value = polar_0;
                        break;

                    case "p405.2":
                        ce.Value = 0;
                        break;

                    case "p404.20":
                        ce.Value = voltage_5V;
                        break;

                    case "p404.21":
                        ce.Value = voltage_24V;
                        break;

                    case "p404.22":
                        ce.Value = 0;
                        break;

                    case "p404.12":
                        ce.Value = zm_0;
                        break;

                    case "p404.13":
                        ce.Value = 0;
                        break;

                    case "p404.14":
                        ce.Value = 0;
                        break;

                    case "p425":
                        ce.Value = pulses_0;
                        break;

                    case "p432":
                        ce.Value = 1;
                        break;

                    case "p433":
                        ce.Value = 1;
                        break;

                    case "p418":
                        ce.Value = fineres_0;
                        break;

                    case "p419":
                        ce.Value = 9;
                        break;

                    case "p410.0":
                        ce.Value = speedinvert_0;
                        break;

                    case "p410.1":
                        ce.Value = 0;
                        break;

                    default: break;
                    }
                });

                returnvalue = driveService.ProjectEncoderConfiguration(encoderConfiguration, (ushort)1);
            }

            return returnvalue;
        }
        #endregion

        #region 驱动功能、RAM到ROM及项目文件
        // 获取传动对象的功能接口
        public void SetDriveObjectFunctions(Device device)
        {
            DriveObject driveObject = CreateOfflineDriveObject(device);
            DriveObjectFunctions drivefunctions = driveObject.GetService<DriveFunctionInterface>().DriveObjectFunctions;
        }

        // 在线将所有传动对象的参数从RAM拷贝到ROM
        public void OnlineDriveObjectCopyRamToRom(Device device)
        {
            OnlineDriveObject onlineDriveObject = CreateOnlineDriveObject(device);
            DriveDomainFunctions driveDomainFunctions = onlineDriveObject.GetService<OnlineDriveFunctionInterface>().DriveDomainFunctions;
            try
            {
                driveDomainFunctions.PerformRAMtoROMCopyAllDriveObject();
            }
            catch (Exception ex)
            {
                MessageBox.Show("无法执行 CopyRamtoRom 的原因：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        // 检查工作目录下的配置表，缺少时从安装目录拷贝
        public void checkforFile(string rtPath, string tpDir)
        {
            if (!Directory.Exists(rtPath))
            {
                Directory.CreateDirectory(rtPath);
                string[] fileNames = { "G120_Device_List.xlsx", "G120XA_Device_List.xlsm", "V20_Device_List.xlsm",
                                       "G120XA parameter backup.xlsx", "V20 parameter backup.xlsx",
                                       "S120_Device_List.xlsx", "S210_Device_List.xlsx" };
                foreach (string fileName in fileNames)
                {
                    File.Copy(Path.Combine(tpDir, fileName), Path.Combine(rootPath, fileName), false);
                }
            }
            else
            {
                string[] fileNames = { "G120_Device_List.xlsx", "G120XA_Device_List.xlsm", "V20_Device_List.xlsm",
                                       "S120_Device_List.xlsx", "S210_Device_List.xlsx",
                                       "G120XA parameter backup.xlsx", "V20 parameter backup.xlsx" };
                foreach (string fileName in fileNames)
                {
                    if (!File.Exists("C:\\Siemens Drive\\" + fileName))
                    {
                        File.Copy(Path.Combine(tpDir, fileName), Path.Combine(rtPath, fileName), false);
                    }
                }
            }
        }

        // 上传传动设备
        public void UpLoadDriveDevice(Device device, string IPAddress, string Subnet)
        {
            DeviceItem deviceItem = device.Items[0].Items[0];
            StationUploadProvider uploadProvider = deviceItem.GetService<StationUploadProvider>();
            UploadConfigurationDelegate preUpload = new UploadConfigurationDelegate(PreUpload);

            ConnectionConfiguration connectionConfiguration = uploadProvider.Configuration;
            ConfigurationMode configurationMode = connectionConfiguration.Modes.Find("PN/IE");
            ConfigurationPcInterface configurationPcInterface = configurationMode.PcInterfaces[0];
            ConfigurationSubnet configurationSubnet = configurationPcInterface.Subnets.Find(Subnet);
            ConfigurationAddress configurationAddress = configurationSubnet.Addresses.Find(IPAddress);

            uploadProvider.StationUpload(configurationAddress, preUpload);
        }

        public static void PreUpload(Siemens.Engineering.Upload.Configurations.UploadConfiguration configuration)
        {
            Console.WriteLine(configuration.Message);
        }

        // 列出项目中不支持上传的设备项
        public static void DetermineOnlineStateOfAllProjectDevices(Project project)
        {
            StationUploadProvider uploadProvider = null;
            foreach (Device device in project.Devices)
            {
                foreach (DeviceItem deviceItem in device.DeviceItems)
                {
                    uploadProvider = deviceItem.GetService<StationUploadProvider>();
                    if (uploadProvider == null)
                    {
                        MessageBox.Show(deviceItem.Name);
                    }
                }
            }
        }

        // 将原有的一键调试项目按当前时间备份
        public void ProjectBackup()
        {
            DateTime now = DateTime.Now;
            string timeStamp = now.ToString("yyyyMMdd_HHmmss", System.Globalization.CultureInfo.InvariantCulture);
            string backupPath = "C:/Siemens Drive/" + timeStamp;
            string projectFolder = "C:/Siemens Drive/01_G120_OneButton_Config_Commissioning";
            Directory.Move(projectFolder, backupPath);
            string message = "原项目: " + projectFolder + " 已经备份至: " + backupPath;
            MessageBox.Show(message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }
        #endregion

        /// <summary>
        /// Data holder for one G120 run. G120_OntButtonCommissioning fills it from the sheet or
        /// from the opened project and passes it to the motor and encoder setup. Numeric fields
        /// stay 0 and strings null until they are filled.
        /// </summary>
        public class SINAMICS_G120
        {
            #region SINAMICS G120 驱动器参数
            // 设备参数
            public String deviceName; //变频器设备的名称
            public string deviceType;
            public Int32 deviceNumber; //变频器设备的数量
            public String subNet; //变频器所在子网的名称
            public String IPAddress; //变频器的地址
            public String CUType; //变频器型号
            public String CUMLFB;
            public String PMMLFB;
            public String FWVersion; //变频器固件版本

            // 控制参数
            public Int32 standardTelegram;
            /// <summary>
            /// The characters at positions 0 and 2 of this text must be digits, as in 4,3.
            /// </summary>
            public String extendedTelegram;
            public Int32 controlMode; //控制方式

            //电机参数         
            //铭牌数据
            public float motorVoltage; //电机额定电压
            public float motorCurrent; //电机额定电流
            public float motorPower; //电机额定功率
            public float motorPF; //电机额定功率因数
            public float motorFrequency; //电机额定频率
            public float motorSpeed; // 电机额定转速
            public float motorTorque; //电机额定扭矩
            public float motorEfficiency; //电机效率
            public float motorInertia; //电机转动惯量
            public float motorMass; //电机质量

            //编码器
            public String encoderInterface; // 编码器接口        
            public String encoderType; //编码器类型
            public String encoderVoltage; //工作电压   
            public String encoderPulses; //脉冲数
            public String encoderPolar; //极性
            public String encoderZeroMark; //是否零脉冲
            public String encoderFineRes;             //细分精度
            public String encoderSpeedInvert; //速度反馈
            /// <summary>
            /// The encoder setup expects 格雷码 or 二进制 here. Only the Q79, Q82 and Q83 lookup fills
            /// this field and the two resolution fields.
            /// </summary>
            public String encoderSsiCodingType;
            public String encoderSsiSingleResolution;
            public String encoderSsiMultiResolution;

            // 其它参数
            public String[] parameterName; //参数名称
            /// <summary>
            /// Runs parallel to parameterName. The slot at the index of the empty name is never
            /// set.
            /// </summary>
            public String[] parameterValue; //参数数值

            #endregion

            /// <summary>
            /// The drive that every helper call targets: either created by CreateNewDevice or taken
            /// as the first device of an opened project.
            /// </summary>
            public Device deviceDrive;
            #region SINAMICS G120 驱动器参数构造函数
            /// <summary>
            /// length sizes both arrays, so names and values always share the same index range.
            /// </summary>
            public SINAMICS_G120(int length)
            {
                this.parameterName = new string[length];
                this.parameterValue = new string[length];
            }
            #endregion
        }
    }
}
