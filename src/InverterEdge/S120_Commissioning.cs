/*
 * Automates configuration and commissioning of a SINAMICS S120 drive through the
 * Siemens.Engineering API. S120OneButtonTuning reads a device list from an Excel sheet and creates
 * or opens a TIA Portal project. From the sheet it builds the control unit, line module, motor
 * modules, motors, encoders and TM31 modules with their telegrams and offline parameters. It then
 * downloads, goes online, acknowledges faults, runs motor identification, copies devices, exports
 * them and saves the project. Offline work goes through DriveObject parameters in the project,
 * while some online steps write drive parameters directly over S7 with Sharp7, using the parameter
 * number as data block and object index × 1024 + parameter index as byte offset. Static state
 * (MyProject, projects, subnet, deviceInfo, strIPAddress, deviceDrive) links the helpers, so
 * CreateTiaPortalProject must run before OpenMyProject or MyNewProject, and most failures surface
 * only as message boxes and null or false returns.
 */
using System;
using Siemens.Engineering.HW.Features;
using Siemens.Engineering.HW;
using Siemens.Engineering;
using Siemens.Engineering.Library;
using Siemens.Engineering.Library.MasterCopies;
using Siemens.Engineering.MC.Drives;
using Siemens.Engineering.Download;
using Siemens.Engineering.Download.Configurations;
using System.IO;
using Siemens.Engineering.Upload;
using Siemens.Engineering.Upload.Configurations;
using Microsoft.Office.Interop.Excel;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Linq;
using Siemens.Engineering.Connection;
using Siemens.Engineering.MC.Drives.DFI;
using Siemens.Engineering.Online;
using Siemens.Engineering.Cax;
using System.Windows.Forms;
using Siemens.Engineering.MC.Drives.Enums;
using System.Threading;
using System.Runtime.Remoting.Activation;
using Sharp7;
using System.Reflection;
using System.Net;
using DataTable = System.Data.DataTable;


namespace InverterEdge
{
    /// <summary>
    /// Holds the static TIA Portal and project state that every helper below shares.
    /// S120OneButtonTuning, the identification methods and the S7 read and write helpers are
    /// instance methods; the rest are static. An instance is therefore needed only to run the
    /// commissioning sequence, and all instances share the same project fields.
    /// </summary>
    class S120_Commissioning
    {
        /// <summary>
        /// Set only by ConnectTIA when it attaches to an already running TIA Portal process.
        /// CreateTiaPortalProject starts its own instance and does not store it in this field.
        /// </summary>
        private static TiaPortal MyTiaPortal;
        /// <summary>
        /// The single running TIA Portal process that ConnectTIA found and attached to.
        /// </summary>
        private static TiaPortalProcess _tiaProcess;
        /// <summary>
        /// Project that every helper works on. It is set by OpenMyProject, MyNewProject or
        /// ConnectTIA. When creation or opening fails it keeps its previous value, which is null on
        /// a first call.
        /// </summary>
        private static Project MyProject = null;
        /// <summary>
        /// OpenMyProject has a parameter with the same name that hides this field inside that
        /// method, so opening a project does not assign it.
        /// </summary>
        private static string projectPath;
        /// <summary>
        /// Project collection of the TIA Portal instance started by CreateTiaPortalProject.
        /// OpenMyProject and MyNewProject call Open and Create on it, so it must be assigned before
        /// either runs. If it is not, their try blocks catch the resulting exception and report it.
        /// </summary>
        private static ProjectComposition projects = null;
        /// <summary>
        /// Result of the last ConnectTIA call. It is true only when exactly one TIA Portal process
        /// was found and that process had at least one open project.
        /// </summary>
        private static bool Connect_TIA_Enabled = false;
        /// <summary>
        /// Holds the devices created by copying in the save phase. Slot i is the (i+1)-th copy of
        /// the device on the current sheet row, and the slots are overwritten for each row that
        /// makes copies.
        /// </summary>
        private static Device[] deviceDrive = new Device[500];
        /// <summary>
        /// One row per configuration sheet. Column 0 holds the device name read from cell [0][1]
        /// and column 1 the copy count from cell [2][1]. The save phase reads column 1 by row
        /// position to decide how many copies of project device i to make.
        /// </summary>
        private static string[,] deviceInfo = new string[20, 20];
        /// <summary>
        /// Subnet of the device that was last configured or queried. SetDriveDeviceNetworkAtrribute
        /// connects each copy to this object, so it must belong to the original device at the
        /// moment the copies are wired.
        /// </summary>
        private static Subnet subnet;
        /// <summary>
        /// Filled by CreateIPAddressArray. Entry 0 is the base address, and entry i is the base
        /// with i added to its last number. The i-th copy (from 0) reads entry i+1.
        /// </summary>
        private static string[] strIPAddress = new string[200];
        private static string[] strDeviceName = new string[200];
        static string pathParameterValueRecording = @"C:\Siemens Drive\Template.xlsx";
        static string rootPath = @"C:\Siemens Drive";
        static string[,] strparametervalue = new string[10000, 200];
        static int intColumnofParameterValue = 0;
        static int intRowofParameterValue = 50;
        static int motormoduleno = 0;
        /// <summary>
        /// One mutable record reused for every object of the device. The configuration code
        /// overwrites its fields for the control unit, the line module, each motor module axis and
        /// each TM31 in turn, so a field always holds the value read most recently rather than a
        /// value per object.
        /// </summary>
        public class SINAMICS_Drive
        {

            public string deviceName;                                        // 设备名称
            public int deviceType;                                           // 设备类型
            public string driveobjectType;                                   // 传动对象类型
            public bool Ischangedriveobjecttype;                             // 传动对象类型是否可以改变
            public bool infeedexist;                                         // 整流单元是否存在
            /// <summary>
            /// Running index into MyDrive.Items. Index 0 is the control unit, and the index is
            /// incremented once for each object plugged, in plug order. Names, telegrams and
            /// parameters therefore land on the object just created, and the whole numbering
            /// depends on the plug order.
            /// </summary>
            public int driveobjectNo;                                        // 传动对象编号
            /// <summary>
            /// Counts axes, not modules. A dual-axis module adds 2, and the motor-module parameter
            /// loop runs once per counted axis.
            /// </summary>
            public int motormoduleNo;                                        // 电机模块编号
            public int tm31No;                                               // tm31编号
            public int deviceNumber;                                         // 设备数量
            public string subNet;                                            // 子网络名称
            public string IPAddress;                                         // IP地址
            public string DriveObjectName;                                    // 传动对象名称
            public string CUType;                                            // 控制单元类型
            public string DriveOjectMLFB;                                     // 设备描述符
            public string PMMLFB;                                            // 功率模块描述符
            public string FWVersion;                                         // 固件版本
            public int standardTelegram;                                     // 标准报文
            public string TelegramLength;                                    // 报文长度
            public string motorMLFB;                                         // 电机描述符
            public string encoderMLFB;                                       // 编码器描述符
            public int controlMode;                                          // 控制模式
            public double motorVoltage;                                      // 电机电压
            public double motorCurrent;                                      // 电机电流
            public double motorPower;                                        // 电机功率
            public double motorPF;                                           // 电机功率系数
            public double motorFrequency;                                    // 电机工作频率
            public double motorSpeed;                                        // 电机转速
            public string encoderInterface;                                  // 增量式编码器接口
            public string encoderType;                                       // 增量式编码器类型
            public string encoderVoltage;                                    // 增量式编码器供电电压
            public string encoderPulses;                                     // 增量式编码器每转脉冲数
            public string encoderPolar;                                      // 增量式编码器极性
            public string encoderZeroMark;                                   // 增量式编码器零脉冲
            public string encoderFineRes;                                    // 增量式编码器细分
            public string encoderSpeedInvert;                                // 增量式编码器转速实际值
            /// <summary>
            /// Parallel name and value arrays. An empty, single-space or one-character name marks
            /// the end of the list for WriteOfflineDriveObjectParameter.
            /// </summary>
            public string[] parameterName;                                   // 参数名称
            public string[] parameterValue;                                  // 参数数值
            public Device MyDrive;                                           // 设备
            public DeviceItem MyDeviceItem;                                  // 设备项目
            /// <summary>
            /// S120OneButtonTuning passes 200. That matches the 200-entry loops that fill both
            /// arrays and the 200-entry scan in WriteOfflineDriveObjectParameter.
            /// </summary>
            public SINAMICS_Drive(int length)                                // 自定义S120设备构造函数
            {
                parameterName = new string[length];
                parameterValue = new string[length];
            }
        }


        /// <summary>
        ///  建立Portal连接，打开项目和新建项目
        /// </summary>

        public void S120OneButtonTuning(bool isNewProject, string OpenProjectpath)
        {
            // Holds the answer of the last confirmation dialog. Where a prompt is shown twice in a
            // row, only the second answer decides what happens.
            DialogResult di;
            // Both arrays are indexed by drive-object item index. userDefinedMotor marks items
            // whose motor was created from a user-defined motor code, and userDefinedMotorModule
            // stores the module counter of that item. The download phase uses the counter to read
            // the motor ratings from the same sheet column. Both stay false and 0 when an existing
            // project is opened.
            bool[] userDefinedMotor = new bool[100];
            int[] userDefinedMotorModule = new int[100];
            // Configuration workbook. It is read at sheet index 0 here and read again inside the
            // configuration loop.
            string pathExcel = rootPath + "\\S120_Device_List.xlsx";    // 参数表
            // When an existing project is opened, this first read is the table the download phase
            // uses for user-defined motor ratings. In the configuration path the loop below
            // replaces it.
            DataTable myDataTable = OneButtonCommissioning.InverterEdge.ReadAnySheetofExcelFile(pathExcel, 0);
            // true means devices are built from the sheet and copied afterwards. Opening a valid
            // S120 project clears it, so building and copying are skipped and only download,
            // identification, export and save run.
            bool ifconfigflag = true;
            // 200 entries matches the scan length of the parameter-reading loops and of
            // WriteOfflineDriveObjectParameter.
            SINAMICS_Drive s120Drive = new SINAMICS_Drive(200);
            // The template workbook is looked for in the parent of the current working directory,
            // so the result depends on the directory the program is started from.
            DirectoryInfo parentPath = Directory.GetParent(Environment.CurrentDirectory);    //获取当前项目（软件安装）目录上层目录的DirectoryInfo类
            checkforFile(rootPath, parentPath.FullName);
            /* 按下“创建新项目” */
            if (isNewProject == true)
            {
                // MyNewProject creates a folder with this fixed name under the root path, so an
                // existing folder of that name is moved aside before the new project is created.
                if (System.IO.Directory.Exists("C:/Siemens Drive/01_S120_OneButton_Config_Commissioning"))
                {

                    DateTime currentTime = System.DateTime.Now;//获取系统当前时间
                    // Builds a folder name from the current time without zero padding. For
                    // example, month 3, day 7 at 9:05:02 ends in _3_7_9_5_2. Two runs within the
                    // same second produce the same name, and Directory.Move then throws because
                    // the target exists.
                    string newFileName = currentTime.Year.ToString() + "_" + currentTime.Month + "_" + currentTime.Day.ToString() + "_" + currentTime.Hour.ToString() + "_" + currentTime.Minute + "_" + currentTime.Second.ToString();
                    string fileMoveName2 = "C:/Siemens Drive/" + newFileName;
                    string folderName2 = "C:/Siemens Drive/01_S120_OneButton_Config_Commissioning";
                    System.IO.Directory.Move(folderName2, fileMoveName2);
                    string s1 = "原项目: " + folderName2 + " 已经备份至: " + fileMoveName2;
                    MessageBox.Show(s1, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
                // Starts a new TIA Portal instance with its user interface and keeps only its
                // project collection, which MyNewProject needs next.
                CreateTiaPortalProject();
                // Creates the project under rootPath. A failure is only reported and MyProject
                // keeps its previous value, so the following steps run against whatever project
                // that is.
                MyNewProject(rootPath);             // 文件夹路径
                ifconfigflag = true;
            }
            /* 按下打开已有项目 */
            if (isNewProject == false)
            {
                // Opening also starts a fresh TIA Portal instance rather than attaching to a
                // running one, so the chosen project is opened in a new window.
                CreateTiaPortalProject();
                bool ifcorrect = false;

                // OpenMyProject returns false for an empty or null path and when opening throws;
                // both cases end the run here with a message.
                if (OpenMyProject(OpenProjectpath))
                {
                    /* 判断项目中的设备是否为S120系列 */
                    
                    ifconfigflag = true;
                    // Only the first device of the project is examined. Its type identifier must
                    // equal the single S120 identifier listed; any further devices are not checked
                    // before the download phase iterates over all of them.
                    if (!(MyProject.Devices.Count == 0))
                    {
                        string[] device_types = { "System:Device.S120" };   //  离线项目中的Item 0
                        if (device_types.Contains(MyProject.Devices[0].TypeIdentifier))
                        {
                            // Keeps the first device so its network settings can be read below. An
                            // opened S120 project is never rebuilt from the sheet.
                            s120Drive.MyDrive = MyProject.Devices[0];
                            ifconfigflag = false;                           //  不用重新组态
                        }
                        else
                        {
                            MessageBox.Show("S120一键调试暂不支持除了S120系列变频器以外的产品", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show("该项目中没有任何设备，请重新开始一键调试，并选择新建项目", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }

                }
                else
                {
                    MessageBox.Show("没有选择正确路径或没有打开任何项目，调试结束。", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }
            }


            // Configuration path for a new project. The sheet loop below has bounds 1 and 2, so it
            // runs once and reads only sheet index 0.
            if (ifconfigflag)                                              // 需要重新组态驱动设备
            {
                /* 读取xlsx文件，上载到MyDataTable */
                for (int devicecount = 1; devicecount < 2;devicecount++)
                {
                    // Sheet index is devicecount − 1. With the loop bounds this is always sheet 0,
                    // the same sheet already loaded before the branch.
                    myDataTable = OneButtonCommissioning.InverterEdge.ReadAnySheetofExcelFile(pathExcel, devicecount - 1);

                    // 确认需要读取的父设备填写了没有。myDataTable.Rows[0][1]是工作表中名称为“Device Name”的那一行。数组以0为起点

                    /* 检测参数表第一行中是否有相应传动单元的描述符，没有的话说明参数表填写，同时跳出该excel 表的读取 */
                    s120Drive.infeedexist = true;
                    // These counters are reset for each sheet because the same SINAMICS_Drive
                    // instance carries state from any previous sheet.
                    s120Drive.motormoduleNo = 0;
                    s120Drive.tm31No = 0;
                    s120Drive.deviceType = 1;   // S120设备为1，G120设备为0

                    // An empty first sheet ends the whole run with instructions. An empty later
                    // sheet only stops reading further sheets.
                    if ((myDataTable.Rows.Count == 0) && (devicecount == 1))
                    {
                        System.Windows.Forms.MessageBox.Show("配置表为空，请将软件安装路径下的驱动配置表S120_Device_List.xlsx复制到C:\\Siemens Drive文件夹，按照实际设备填写配置表，并重新开始一键调试。", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }
                    else if (myDataTable.Rows.Count == 0)
                    {
                        break; // 有多个表，找不到参数表就跳出，不是报错
                    }

                    /* 读取excle组态表，并创建设备 */
                    string deviceCountText = null;

                    // Column 1 holds the control-unit data in fixed rows: 0 device name, 2 copy
                    // count, 3 subnet name, 4 IP address, 5 object name, 6 order number, 7
                    // firmware version, 8 telegram number, 9 send/receive lengths, 10 TM31 order
                    // number, 11 TM31 count. Moving a row in the workbook means changing these
                    // indices.
                    s120Drive.deviceName = myDataTable.Rows[0][1].ToString();
                    deviceInfo[devicecount - 1, 0] = s120Drive.deviceName;

                    deviceCountText = myDataTable.Rows[2][1].ToString();
                    deviceInfo[devicecount - 1, 1] = deviceCountText;

                    // An empty device name or count stops before anything is created. For a new
                    // project the later phases then find no devices to download, copy or export.
                    if ((deviceInfo[devicecount - 1, 0] == "") || (deviceInfo[devicecount - 1, 1] == ""))
                    {
                        break;                                                          //空表格就跳出，非错误报出
                    }


                    // Convert.ToInt32 throws FormatException on a non-numeric count. It is not
                    // caught here, so the exception leaves S120OneButtonTuning.
                    s120Drive.deviceNumber = Convert.ToInt32(deviceCountText);
                    s120Drive.subNet = myDataTable.Rows[3][1].ToString();
                    s120Drive.IPAddress = myDataTable.Rows[4][1].ToString();
                    s120Drive.DriveObjectName = myDataTable.Rows[5][1].ToString();
                    s120Drive.FWVersion = myDataTable.Rows[7][1].ToString();
                    // Spaces are removed from the version and the order number because both become
                    // part of the order string passed to CreateWithItem.
                    s120Drive.FWVersion = s120Drive.FWVersion.Replace(" ", "");
                    s120Drive.DriveOjectMLFB = myDataTable.Rows[6][1].ToString();//控制单元MLFB
                    s120Drive.DriveOjectMLFB = s120Drive.DriveOjectMLFB.Replace(" ", "");

                    // Forms "<order number>/<version>". CreateNewDevice prefixes "OrderNumber:"
                    // and appends "/S120", giving "OrderNumber:<order number>/<version>/S120".
                    string modelcu = s120Drive.DriveOjectMLFB + "/" + s120Drive.FWVersion;
                    s120Drive.standardTelegram = Convert.ToInt32(myDataTable.Rows[8][1].ToString());
                    s120Drive.TelegramLength = myDataTable.Rows[9][1].ToString();                                              // Send/Recieve报文长度对应s120的报文说明，e.g. 16/12

                    // Splits the send/receive pair at the slash: "16/12" gives send length 16 and
                    // receive length 12. A value without a slash makes IndexOf return −1, so
                    // Substring throws. A part outside the Int16 range makes Convert.ToInt16
                    // throw.
                    int intMainsendlength = Convert.ToInt16(s120Drive.TelegramLength.Substring(0, s120Drive.TelegramLength.IndexOf("/")));                                                         // 主报文发送长度
                    int intMainrecievelength = Convert.ToInt16(s120Drive.TelegramLength.Substring(s120Drive.TelegramLength.IndexOf("/") + 1, s120Drive.TelegramLength.Length - s120Drive.TelegramLength.IndexOf("/") - 1)); // 主报文接收长度

                    /* 创建组态对象 */
                    if ((!((s120Drive.DriveOjectMLFB == " ") || (s120Drive.DriveOjectMLFB == ""))) && (s120Drive.DriveOjectMLFB.Length > 1))
                    {

                        // A blank, single-space or one-character order number skips building
                        // entirely. PMMLFB is not read from the sheet, so null is passed;
                        // CreateNewDevice uses it only for device type 0. A null result means
                        // creation failed and was already reported, so the run ends.
                        s120Drive.MyDrive = CreateNewDevice(s120Drive.deviceType, modelcu, s120Drive.PMMLFB, s120Drive.deviceName);
                        if (s120Drive.MyDrive == null) return;                                                                  // 控制单元无法创建，已提示原因
                        // Items[0] is the control unit's own drive item, so this gives it the
                        // object name from row 5.
                        s120Drive.MyDrive.Items[0].Name = s120Drive.DriveObjectName;
                        // Keeps the created subnet in the shared field so the copies made later
                        // can join it. A failure yields null after a message and is not checked
                        // here.
                        subnet = CreateDriveDeviceNetworkAtrribute(s120Drive.MyDrive, s120Drive.IPAddress, s120Drive.subNet);// 为设备项目创建IP以及子网属性
                        s120Drive.driveobjectNo = 0;                                                                                                // 在S120中，Infeed和Motormodule的传动对象编号不同
                        // driveobjectNo 0 addresses the control unit, so its main telegram is set
                        // before any other object exists.
                        CreateMainTelegram(s120Drive.MyDrive, s120Drive.standardTelegram, intMainsendlength, intMainrecievelength, s120Drive.deviceType, s120Drive.driveobjectNo); // 在S120中，新建MotorModule后必须创建报文
                        if (s120Drive.standardTelegram == 999)
                        {
                            CreateMainTelegram(s120Drive.MyDrive, 999, intMainsendlength, intMainrecievelength, s120Drive.deviceType, s120Drive.driveobjectNo); // 主报文在S120中会主动计算，而不会依据正确的报文计算，因此主动插入
                        }
                         /* 创建　整流单元 */
                        s120Drive.DriveObjectName = myDataTable.Rows[0][3].ToString();
                        // Column 3 holds the line module: row 0 name, row 1 order number, row 3
                        // telegram number, row 4 send/receive lengths. From row 18 on, columns 2
                        // and 3 hold its parameter name/value pairs.
                        s120Drive.DriveOjectMLFB = myDataTable.Rows[1][3].ToString(); // S120 控制单元
                        s120Drive.DriveOjectMLFB = s120Drive.DriveOjectMLFB.Replace(" ", ""); // S120更改订货号
                        // If the first '7' in the order number sits at index 4, it is replaced by
                        // '3'. For example, "ABCD7EF" becomes "ABCD3EF". A '7' found first at any
                        // other position leaves the string unchanged.
                        if (s120Drive.DriveOjectMLFB.IndexOf("7") == 4) s120Drive.DriveOjectMLFB = s120Drive.DriveOjectMLFB.Substring(0, 4) + "3" + s120Drive.DriveOjectMLFB.Substring(5, s120Drive.DriveOjectMLFB.Length - 5);
                        /* 描述符不为空，进入S120创建部分 */
                        if ((!((s120Drive.DriveOjectMLFB == " ") || (s120Drive.DriveOjectMLFB == ""))) && (s120Drive.DriveOjectMLFB.Length > 1))
                        {
                            s120Drive.standardTelegram = Convert.ToInt32(myDataTable.Rows[3][3].ToString());
                            s120Drive.TelegramLength = myDataTable.Rows[4][3].ToString();
                            intMainsendlength = Convert.ToInt16(s120Drive.TelegramLength.Substring(0, s120Drive.TelegramLength.IndexOf("/")));                          //主报文发送长度
                            intMainrecievelength = Convert.ToInt16(s120Drive.TelegramLength.Substring(s120Drive.TelegramLength.IndexOf("/") + 1, s120Drive.TelegramLength.Length - s120Drive.TelegramLength.IndexOf("/") - 1));
                            // The line module is plugged second, so it becomes Items[1]. Later
                            // code that treats Items[1] as the line module, such as
                            // CheckParameterforMotorModule and the infeed helpers, depends on this
                            // order.
                            s120Drive.driveobjectNo = 1;                                   // 索引0为设备本体，1为传动对象1
                            try
                            {
                                // Every module is plugged with position 65535. A failed plug is
                                // only reported, and the code continues with naming and the
                                // telegram.
                                s120Drive.MyDrive.PlugNew("OrderNumber:" + s120Drive.DriveOjectMLFB, "LineModule", 65535);
                            }
                            catch (Exception exception)
                            {
                                System.Windows.Forms.MessageBox.Show($"无法创建整流单元的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            }
                            s120Drive.MyDrive.Items[1].Name = s120Drive.DriveObjectName;
                            s120Drive.driveobjectNo = 1;
                            CreateMainTelegram(s120Drive.MyDrive, s120Drive.standardTelegram, intMainsendlength, intMainrecievelength, s120Drive.deviceType, s120Drive.driveobjectNo);// 新建Infeed后必须创建报文
                            if (s120Drive.standardTelegram == 999)                                   //设置西门子自定义报文需要插入主报文
                            {
                                CreateMainTelegram(s120Drive.MyDrive, 999, intMainsendlength, intMainrecievelength, s120Drive.deviceType, s120Drive.driveobjectNo); // 主报文在S120中会主动计算，而不会依据正确的报文计算，因此主动插入
                            }
                        }
                        else
                        {
                            // Without a line module, motor modules directly follow the control
                            // unit. Numbering restarts at 0, so the first motor module becomes
                            // Items[1].
                            s120Drive.infeedexist = false;
                            s120Drive.driveobjectNo = 0;
                        }


                        /* 逆变器控制单元 */
                        for (int motormodulecount = 1; motormodulecount <= 6; ++motormodulecount)     // 控制单元最多接6个逆变单元
                        {
                            // Motor module n uses sheet column 2(n+1)+1: module 1 uses column 5,
                            // module 2 column 7, and module 6 column 15. Row 1 of that column is
                            // the module's order number.
                            s120Drive.DriveOjectMLFB = myDataTable.Rows[1][2 * (motormodulecount + 1) + 1].ToString();
                            s120Drive.DriveOjectMLFB = s120Drive.DriveOjectMLFB.Replace(" ", "");
                            // Applies the same index-4 '7'-to-'3' replacement as for the line
                            // module.
                            if (s120Drive.DriveOjectMLFB.IndexOf("7") == 4) s120Drive.DriveOjectMLFB = s120Drive.DriveOjectMLFB.Substring(0, 4) + "3" + s120Drive.DriveOjectMLFB.Substring(5, s120Drive.DriveOjectMLFB.Length - 5);
                            // The first empty motor-module column ends the search, so modules must
                            // be entered from left to right without gaps.
                            if ((s120Drive.DriveOjectMLFB == " ") || (s120Drive.DriveOjectMLFB == "") || s120Drive.DriveOjectMLFB.Length <= 1)   //判断当前电机模块栏是否是空的
                            {
                                break;
                            }
                            /* 插入逆变模块 */
                            try
                            {
                                // Slot names run from MotorModule_01 to MotorModule_06 following
                                // the column counter. Because the second axis of a dual module
                                // advances that counter, every later module name shifts by one.
                                s120Drive.MyDrive.PlugNew("OrderNumber:" + s120Drive.DriveOjectMLFB, "MotorModule_0" + Convert.ToString(motormodulecount), 65535);

                            }
                            catch (Exception exception)
                            {
                                System.Windows.Forms.MessageBox.Show("无法创建逆变单元" + Convert.ToString(motormodulecount) + "的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            }
                            /* 检测此逆变模块是否是双轴工作模式，如果是，那就要插入双电机和双编码器 */
                            string channelMLFB = s120Drive.DriveOjectMLFB.Substring(8, 1);
                            // The character at index 8 of the order number is read as the number
                            // of axes: '1' runs the inner loop once, '2' twice. A shorter order
                            // number makes Substring throw, and a non-digit makes Convert.ToInt16
                            // throw; neither is caught.
                            int channelfornumber = Convert.ToInt16(channelMLFB);
                            for (int number_count = 1; number_count <= channelfornumber; number_count++)
                            {
                                /* 增加第二轴 */
                                if (number_count == 2)
                                {
                                    // The second axis of a dual module reads the next column, so
                                    // the module counter advances here and the outer loop then
                                    // skips that column. A dual module in column 5 therefore uses
                                    // columns 5 and 7, and the next module is read from column 9.
                                    motormodulecount++;
                                }
                                // Counts axes for the motor-module parameter loop, so a dual
                                // module adds 2 here.
                                s120Drive.motormoduleNo = s120Drive.motormoduleNo + 1;
                                /* 获取传动对象相关参数以及新建传动自动化对象 */
                                s120Drive.DriveObjectName = myDataTable.Rows[0][2 * (motormodulecount + 1) + 1].ToString();
                                // Rows of an axis column: 0 object name, 2 object type, 3 motor
                                // order number, 4 encoder code, 5 telegram number, 6 send/receive
                                // lengths, 18 user-defined motor code, 19 to 24 user-defined motor
                                // ratings.
                                s120Drive.driveobjectType = myDataTable.Rows[2][2 * (motormodulecount + 1) + 1].ToString();
                                s120Drive.motorMLFB = myDataTable.Rows[3][2 * (motormodulecount + 1) + 1].ToString();//电机描述符
                                string strFeedbackMLFB = myDataTable.Rows[4][2 * (motormodulecount + 1) + 1].ToString();           // 编码器订货号代码
                                // An unknown encoder code gives null, and the encoder check below
                                // treats that as no encoder to plug.
                                s120Drive.encoderMLFB = EncoderMLFBTransfer(strFeedbackMLFB);                                         // 编码器订货号转换
                                s120Drive.standardTelegram = Convert.ToInt32(myDataTable.Rows[5][2 * (motormodulecount + 1) + 1].ToString());
                                s120Drive.TelegramLength = myDataTable.Rows[6][2 * (motormodulecount + 1) + 1].ToString();
                                intMainsendlength = Convert.ToInt16(s120Drive.TelegramLength.Substring(0, s120Drive.TelegramLength.IndexOf("/")));
                                intMainrecievelength = Convert.ToInt16(s120Drive.TelegramLength.Substring(s120Drive.TelegramLength.IndexOf("/") + 1, s120Drive.TelegramLength.Length - s120Drive.TelegramLength.IndexOf("/") - 1));
                                /* 创建传动对象,主报文 */
                                s120Drive.driveobjectNo = s120Drive.driveobjectNo + 1;
                                // Each axis is a separate item after the line module and any
                                // earlier axes, so the index advances once per axis before the
                                // item is named.
                                s120Drive.MyDrive.Items[s120Drive.driveobjectNo].Name = s120Drive.DriveObjectName;
                                /* 驱动对象类型转换 */
                                if (s120Drive.driveobjectType == "Vector")
                                {
                                    // Only the exact text "Vector" triggers a type change; any
                                    // other entry leaves the object with the type it was created
                                    // with.
                                    s120Drive.Ischangedriveobjecttype = ChangeDriveObjectTypetoVector(s120Drive.MyDrive, s120Drive.deviceType, s120Drive.driveobjectNo);                                  //根据参数表转换传动对象的类型
                                    // A failed change ends the run with the device partly built.
                                    // Objects plugged so far stay in the project.
                                    if (!s120Drive.Ischangedriveobjecttype)
                                    {
                                        MessageBox.Show("逆变器控制类型输入错误，请修改控制类型并重新开始开始一键调试。", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                        return;
                                    }
                                }
                                /* 电机MLFB */
                                CreateMainTelegram(s120Drive.MyDrive, s120Drive.standardTelegram, intMainsendlength, intMainrecievelength, s120Drive.deviceType, s120Drive.driveobjectNo);                 //传动对象创建后就要创建主报文 
                                if (s120Drive.standardTelegram == 999)                //设置西门子自定义报文需要插入主报文
                                {
                                    CreateMainTelegram(s120Drive.MyDrive, 999, intMainsendlength, intMainrecievelength, s120Drive.deviceType, s120Drive.driveobjectNo);             // 主报文在S120中会主动计算，而不会依据正确的报文计算，因此主动插入
                                }
                                /* 创建电机模块 */
                                String strCTRLMODULE = myDataTable.Rows[18][2 * (motormodulecount + 1) + 1].ToString();
                                // Given the first test, the condition passes for any value except
                                // an empty string or a single space. A one-character entry
                                // therefore still counts as a motor order number and is plugged.
                                if ((s120Drive.motorMLFB != "") && ((s120Drive.motorMLFB != " ") || (s120Drive.motorMLFB.Length > 1)))      //最小长度可能是2位
                                {
                                    try
                                    {
                                        s120Drive.MyDrive.Items[s120Drive.driveobjectNo].PlugNew("OrderNumber:" + s120Drive.motorMLFB, "Motor_01", 65535);
                                    }
                                    catch (Exception exception)
                                    {
                                        MessageBox.Show("无法创建逆变单元" + Convert.ToString(motormodulecount) + "电机的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                    }
                                }
                                else if (myDataTable.Rows[18][2 * (motormodulecount + 1) + 1].ToString() != null)
                                {
                                    // With no catalogue motor, row 18 holds a code that
                                    // UserDefinedMotorMLFB turns into a motor-data-input
                                    // identifier. An unknown code gives null, which leaves only
                                    // "OrderNumber:" as the string passed to PlugNew; any plug
                                    // exception is caught and shown.
                                    s120Drive.motorMLFB = UserDefinedMotorMLFB(myDataTable.Rows[18][2 * (motormodulecount + 1) + 1].ToString());
                                    // Recorded under the item index so that the download loop,
                                    // which indexes by item number, finds the same entry later.
                                    userDefinedMotor[s120Drive.driveobjectNo] = true;
                                    userDefinedMotorModule[s120Drive.driveobjectNo] = motormodulecount;

                                    try
                                    {
                                        s120Drive.MyDrive.Items[s120Drive.driveobjectNo].PlugNew("OrderNumber:" + s120Drive.motorMLFB, "Motor_01", 65535);
                                    }
                                    catch (Exception exception)
                                    {
                                        MessageBox.Show("无法创建逆变单元" + Convert.ToString(motormodulecount) + "电机的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                    }
                                }
                                /* 创建编码器模块 */

                                // 双轴模块的格子数比单轴模块少一个
                                int encoderSlotLimit = 4;
                                if (channelfornumber == 2)
                                    encoderSlotLimit = 3;
                                // The encoder is plugged only while the axis item has at most 4
                                // sub-items (3 for a dual module) and an encoder code was
                                // translated. The single-space test excludes only a string that is
                                // exactly one space.
                                if ((s120Drive.MyDrive.Items[s120Drive.driveobjectNo].Items.Count <= encoderSlotLimit) && (s120Drive.encoderMLFB != null) && ((s120Drive.encoderMLFB != " ") || (s120Drive.encoderMLFB.Length > 1)))
                                {
                                    try
                                    {
                                        s120Drive.MyDrive.Items[s120Drive.driveobjectNo].PlugNew("OrderNumber:" + s120Drive.encoderMLFB, "Encoder_01", 65535);
                                    }
                                    catch (Exception exception)
                                    {
                                        MessageBox.Show("无法创建逆变单元" + Convert.ToString(motormodulecount) + "编码器的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                    }
                                }
                            }
                        }

                        /* TM31 */
                        s120Drive.DriveOjectMLFB = myDataTable.Rows[10][1].ToString(); // 功能模块
                        // TM31 count comes from row 11 of column 1. Every TM31 uses the single
                        // order number from row 10, and a blank order number stops at the first
                        // pass.
                        s120Drive.tm31No = Convert.ToInt32(myDataTable.Rows[11][1].ToString());
                        for (int TMcount = 0; TMcount < s120Drive.tm31No; TMcount++)
                        {
                            s120Drive.DriveOjectMLFB = s120Drive.DriveOjectMLFB.Replace(" ", "");
                            if ((s120Drive.DriveOjectMLFB == " ") || (s120Drive.DriveOjectMLFB == "") || s120Drive.DriveOjectMLFB.Length <= 1)
                            {
                                break;
                            }
                            else
                            {
                                try
                                {
                                    // TM31 k (counting from 0) takes its name from column 1 of row
                                    // 15(k+1)+3, so the first TM31 is named from row 18 and the
                                    // second from row 33.
                                    s120Drive.DriveObjectName = myDataTable.Rows[(TMcount + 1) * 15 + 3][1].ToString();                                                                 // 具体间距需要根据S120 Device Excel List判断
                                    // The index advances before the plug so that the rename
                                    // addresses the new item. It also advances when the plug
                                    // throws, so later indices still count that TM31.
                                    s120Drive.driveobjectNo += 1;
                                    s120Drive.MyDrive.PlugNew("OrderNumber:" + s120Drive.DriveOjectMLFB, "TM31_0" + Convert.ToString(TMcount + 1), 65535);
                                    s120Drive.MyDrive.Items[s120Drive.driveobjectNo].Name = s120Drive.DriveObjectName;
                                }
                                catch (Exception exception)
                                {
                                    MessageBox.Show("无法创建TM31端子模块" + Convert.ToString(TMcount + 1) + "的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                }

                            }
                        }
                        /* 写入Infeed模块参数 */
                        if (s120Drive.infeedexist)
                        {
                            s120Drive.driveobjectNo = 1;                      // 传动对象索引的1是整流单元
                            for (int inPara_count = 0; inPara_count < 200; inPara_count++)  // 数组200，最大行数250
                            {
                                // Line-module parameters start at row 18, with names in column 2
                                // and values in column 3. The blank name that ends the loop is
                                // stored in the array and is the terminator
                                // WriteOfflineDriveObjectParameter stops on.
                                s120Drive.parameterName[inPara_count] = myDataTable.Rows[inPara_count + 18][2].ToString();
                                s120Drive.parameterName[inPara_count] = s120Drive.parameterName[inPara_count].Trim();
                                if ((s120Drive.parameterName[inPara_count] == "") || (s120Drive.parameterName[inPara_count] == " ") || s120Drive.parameterName[inPara_count].Length <= 1)
                                {
                                    break;
                                }
                                s120Drive.parameterValue[inPara_count] = myDataTable.Rows[inPara_count + 18][3].ToString();
                                s120Drive.parameterValue[inPara_count] = s120Drive.parameterValue[inPara_count].Trim();
                            }
                            // Writes to Items[1] in the offline project; the values reach the
                            // drive only with the download later on.
                            WriteOfflineDriveObjectParameter(s120Drive.MyDrive, s120Drive.parameterName, s120Drive.parameterValue, s120Drive.deviceType, s120Drive.driveobjectNo);//设置动态辨识前的动力单元参数也在这里设
                        }
                        else
                        {
                            // Resets the index so the motor-module loop below starts at Items[1].
                            s120Drive.driveobjectNo = 0;
                        }


                        /* 写Motormodule模块参数，从索引1开始 */
                        for (int mmopara_count = 1; mmopara_count <= s120Drive.motormoduleNo; mmopara_count++)
                        {
                            // One pass per counted axis, in plug order. The item index continues
                            // from the line module at 1 or from the control unit at 0.
                            s120Drive.driveobjectNo = s120Drive.driveobjectNo + 1;
                            // Entry 0 is always p10 = 0, so parameters from the sheet start at
                            // entry 1 and at most 199 are read per axis.
                            s120Drive.parameterName[0] = "p10";                           // 初始设定写入参数p10=0
                            s120Drive.parameterValue[0] = "0";
                            for (int mmpara_count = 1; mmpara_count < 200; mmpara_count++)   // 数组200，最大行数250
                            {

                                // Axis k reads names from column 2(k+1) and values from the next
                                // column, starting at row 26. Axis 1 uses columns 4 and 5, and
                                // axis 2 uses columns 6 and 7.
                                s120Drive.parameterName[mmpara_count] = myDataTable.Rows[mmpara_count + 25][2 * (mmopara_count + 1)].ToString();
                                s120Drive.parameterName[mmpara_count] = s120Drive.parameterName[mmpara_count].Trim();
                                if ((s120Drive.parameterName[mmpara_count] == "") || (s120Drive.parameterName[mmpara_count] == " ") || s120Drive.parameterName[mmpara_count].Length <= 1)
                                {
                                    break;
                                }
                                s120Drive.parameterValue[mmpara_count] = myDataTable.Rows[mmpara_count + 25][2 * (mmopara_count + 1) + 1].ToString();
                                s120Drive.parameterValue[mmpara_count] = s120Drive.parameterValue[mmpara_count].Trim();
                            }
                            WriteOfflineDriveObjectParameter(s120Drive.MyDrive, s120Drive.parameterName, s120Drive.parameterValue, s120Drive.deviceType, s120Drive.driveobjectNo);              //设置动态辨识前的动力单元参数也
                        }

                        /* 写TM31模块参数 */
                        for (int tmpara_count = 1; tmpara_count <= s120Drive.tm31No; tmpara_count++)
                        {
                            // TM31 items follow the last axis, so the index keeps counting from
                            // where the motor-module loop stopped.
                            s120Drive.driveobjectNo = s120Drive.driveobjectNo + 1;
                            for (int para_count = 0; para_count < 200; para_count++)  // 数组200，最大行数250
                            {
                                // TM31 t (counting from 1) reads names from column 0 and values
                                // from column 1, starting at row 15t+4. The first TM31 starts at
                                // row 19 and the second at row 34.
                                s120Drive.parameterName[para_count] = myDataTable.Rows[(15 * tmpara_count) + 4 + para_count][0].ToString();
                                s120Drive.parameterName[para_count] = s120Drive.parameterName[para_count].Trim();
                                if ((s120Drive.parameterName[para_count] == "") || (s120Drive.parameterName[para_count] == " ") || s120Drive.parameterName[para_count].Length <= 1)
                                {
                                    break;
                                }
                                s120Drive.parameterValue[para_count] = myDataTable.Rows[(15 * tmpara_count) + 4 + para_count][1].ToString();
                                s120Drive.parameterValue[para_count] = s120Drive.parameterValue[para_count].Trim();

                            }
                            WriteOfflineDriveObjectParameter(s120Drive.MyDrive, s120Drive.parameterName, s120Drive.parameterValue, s120Drive.deviceType, s120Drive.driveobjectNo);
                        }
                    }
                }
            }

            // 项目中已经有设备了，获取设备的基本信息
            else
            {
                // An opened project starts with no copy count.
                /* 获取设备IP地址 */
                s120Drive.deviceNumber = 0;
                // Reads the address and subnet of the opened project's first device. The download
                // phase reads them again for each device it processes.
                s120Drive.IPAddress = GetDriveDeviceIPAddress(s120Drive.MyDrive);
                subnet = GetDriveDeviceSubnet(s120Drive.MyDrive);
                s120Drive.subNet = strGetDriveDeviceSubnet(s120Drive.MyDrive);
            }

            /* 下载S120设备 */
            foreach (Device deviceAll in MyProject.Devices)
            {
                // Every device in MyProject is offered for download, one after the other. In an
                // opened project this includes any copies it already contains.
                s120Drive.MyDrive = deviceAll;
                // Items[0].Items[0] is the control unit's own item; its name labels every prompt
                // and export file for this device.
                di = MessageBox.Show("请确认是否下载设备" + ((s120Drive.MyDrive.Items[0].Items[0]).Name).ToString(), "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (di == DialogResult.OK)
                {
                    s120Drive.IPAddress = GetDriveDeviceIPAddress(s120Drive.MyDrive);
                    subnet = GetDriveDeviceSubnet(s120Drive.MyDrive);
                    s120Drive.subNet = strGetDriveDeviceSubnet(s120Drive.MyDrive);

                    // Decides from Items[1] whether a line module exists and sets p864 of the
                    // motor modules before the download, so that setting is part of what gets
                    // downloaded.
                    bool CheckIfMotorModuleexsiteMark = CheckParameterforMotorModule(s120Drive.MyDrive);
                    // Serves as a wait point for the user. The answer is not evaluated, and the
                    // download starts whichever button is pressed.
                    DialogResult dialogresult = MessageBox.Show("在下载" + ((s120Drive.MyDrive.Items[0].Items[0]).Name).ToString() + "前，请先给需要下载的 S120 设备手动分配 IP 地址，并与配置文件一致。再根据实际的 Drive-CLiQ 拓扑结构调整配置的拓扑");


                    // Download errors are shown in a message box and not returned, so going online
                    // and identification still run after a failed download.
                    DownloadDriveDevice(s120Drive.MyDrive, s120Drive.IPAddress, s120Drive.subNet);

                    /* 在线检查自动化成功与否 */
                    OnlineDriveDevice(s120Drive.MyDrive);
                    // 1 when Items[1] is a line module, which moves the first motor item to index
                    // 2 in the loop below.
                    int commondriveobject = 1;
                    int devicenumber;
                    if (CheckIfMotorModuleexsiteMark)
                    {
                        commondriveobject = 1;
                        // true means faults remained after one acknowledge attempt on the line
                        // module; at this point only a message is shown.
                        bool Infeedfaultreset = CheckDriveObjectFault(s120Drive.MyDrive, 1);
                        if (Infeedfaultreset)
                        {
                            MessageBox.Show("由于当前" + ((s120Drive.MyDrive.Items[1].Name).ToString()) + "的故障无法复位,程序将退出调试过程，请仔细检查故障原因并处理");
                        }

                        /* 整流单元辨识 */
                        OnlineDriveObject multiDriveObject = deviceAll.Items[1].GetService<Siemens.Engineering.MC.Drives.OnlineDriveObjectContainer>().OnlineDriveObjects[0];
                        // Reads r107 of the line module's online object; only the value 10 leads
                        // to the offer to identify it.
                        DriveParameter r107 = multiDriveObject.Parameters.Find("r107");
                        if (((r107.Value).ToString()) == "10")
                        {
                            di = MessageBox.Show("请确认是否对整流模块" + ((deviceAll.Items[1].Name).ToString()) + "进行辨识", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            di = MessageBox.Show("请确认是否对整流模块" + ((deviceAll.Items[1].Name).ToString()) + "进行辨识", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            if (di == DialogResult.OK)
                            {
                                // IdentificationActiveInfeedDriveObject returns false when
                                // identification reports faults or throws; the short message is
                                // the only reaction.
                                Boolean CheckInfeedfaultreset = IdentificationActiveInfeedDriveObject(s120Drive.MyDrive);
                                if (!CheckInfeedfaultreset)
                                {
                                    MessageBox.Show("infeed test");
                                }
                            }
                        }
                    }
                    else
                    {
                        commondriveobject = 0;
                    }

                    // Loop bounds: from 1 + commondriveobject up to DeviceItems.Count − 2. With a
                    // line module and a DeviceItems count of 6, items 2, 3 and 4 are visited.
                    devicenumber = s120Drive.MyDrive.DeviceItems.Count;               //计算出设备中的以及存在的传动对象数目
                    for (int devicecount = 1 + commondriveobject; devicecount < (devicenumber - 1); devicecount++)
                    {
                        OnlineDriveObject multiDriveObject = deviceAll.Items[devicecount].GetService<Siemens.Engineering.MC.Drives.OnlineDriveObjectContainer>().OnlineDriveObjects[0];
                        DriveParameter r107 = multiDriveObject.Parameters.Find("r107");
                        float Moto_nom = 0;
                        float Moto_nom_cos = 0;
                        float Moto_nom_speed = 0;
                        float Moto_nom_Freq = 0;
                        float Moto_nom_current = 0;
                        float Moto_nom_vol = 0;
                        // Only objects whose r107 reads 11 or 12 are reset and identified. Every
                        // visited object still gets the RAM-to-ROM copy at the end of the loop
                        // body.
                        if ((r107.Value).ToString() == "11" || (r107.Value).ToString() == "12")
                        {
                            // Set only in the configuration path, for items that received a
                            // user-defined motor. The ratings come from rows 19 to 24 of column
                            // 2m+3, where m is the module counter stored for the item.
                            if (userDefinedMotor[devicecount])
                            {

                                // Module counter 1 reads column 5 and counter 2 reads column 7.
                                // float.Parse uses the current culture and throws on an empty or
                                // non-numeric cell, which is not caught here.
                                Moto_nom = float.Parse(myDataTable.Rows[19][2 * userDefinedMotorModule[devicecount] + 3].ToString());
                                Moto_nom_cos = float.Parse(myDataTable.Rows[20][2 * userDefinedMotorModule[devicecount] + 3].ToString());
                                Moto_nom_speed = float.Parse(myDataTable.Rows[21][2 * userDefinedMotorModule[devicecount] + 3].ToString());
                                Moto_nom_Freq = float.Parse(myDataTable.Rows[22][2 * userDefinedMotorModule[devicecount] + 3].ToString());
                                Moto_nom_current = float.Parse(myDataTable.Rows[23][2 * userDefinedMotorModule[devicecount] + 3].ToString());
                                Moto_nom_vol = float.Parse(myDataTable.Rows[24][2 * userDefinedMotorModule[devicecount] + 3].ToString());

                                // The six values go positionally to p304, p305, p307, p308, p310
                                // and p311 in the order given, and the motor data calculation is
                                // then started. A false from any S7 write ends the whole run.
                                Boolean Usermotor_ok = OnlineUserDefinedMotorData(s120Drive.IPAddress, s120Drive.MyDrive, devicecount, Moto_nom, Moto_nom_cos, Moto_nom_speed, Moto_nom_Freq, Moto_nom_current, Moto_nom_vol);

                                if (!Usermotor_ok)
                                {
                                    MessageBox.Show("自定义电机配置错误，请修改配置参数并重新开始一键调试。", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                    return;
                                }
                            }



                            // Writes p2104[0] of S7 object devicecount + 1 as 0x00010000 and then
                            // as 0, with one second before each write. The S7 object number is
                            // always the item index plus one.
                            Thread.Sleep(1000);
                            WriteInverterParameterBICO(s120Drive.IPAddress, devicecount + 1, "2104", 0, 0x00010000);//故障复位
                            Thread.Sleep(1000);
                            WriteInverterParameterBICO(s120Drive.IPAddress, devicecount + 1, "2104", 0, 0);//故障复位
                            // Checks through the project's online object after the S7 reset. true
                            // means faults remain, so the loop over further objects stops.
                            Boolean CheckMotorModulefaultreset = CheckDriveObjectFault(s120Drive.MyDrive, devicecount);
                            if (CheckMotorModulefaultreset)   // 如果返回值为True，则判断出有故障
                            {
                                MessageBox.Show("由于当前" + ((s120Drive.MyDrive.Items[devicecount].Name).ToString()) + "的故障无法复位,程序将退出调试过程，请仔细检查故障原因并处理");

                                break;    // 跳出多个电机模块进行辨识的循环
                            }
                            di = MessageBox.Show("请确认是否对电机模块" + ((deviceAll.Items[devicecount].Name).ToString()) + "进行电机静态辨识。如电机为西门子标准电机，建议取消静态辨识。如果" + ((deviceAll.Items[devicecount].Name).ToString()) + "包含整流单元,程序会自动启动整流单元。否则在点击确定前请先确保整流单元正常运行", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            di = MessageBox.Show("请确认是否对电机模块" + ((deviceAll.Items[devicecount].Name).ToString()) + "进行电机静态辨识。如电机为西门子标准电机，建议取消静态辨识。如果" + ((deviceAll.Items[devicecount].Name).ToString()) + "包含整流单元,程序会自动启动整流单元。否则在点击确定前请先确保整流单元正常运行", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            if (di == DialogResult.OK)
                            {
                                // Passes whether a line module exists so the helper can switch it
                                // on for the measurement. false ends the loop over the remaining
                                // objects.
                                bool StillIdentificationexcuteOK = StillIdentificationDriveObject(s120Drive.MyDrive, devicecount, CheckIfMotorModuleexsiteMark, s120Drive.IPAddress);
                                if (!StillIdentificationexcuteOK)
                                {
                                    break;
                                }
                            }

                            CheckMotorModulefaultreset = CheckDriveObjectFault(s120Drive.MyDrive, devicecount);
                            if (CheckMotorModulefaultreset)   // 如果返回值为True，则判断出有故障
                            {
                                MessageBox.Show("由于当前" + ((s120Drive.MyDrive.Items[devicecount].Name).ToString()) + "的故障无法复位,程序将退出调试过程，请仔细检查故障原因并处理");
                                break;    // 跳出多个电机模块进行辨识的循环
                            }
                            
                            di = MessageBox.Show("请确认是否对电机模块" + ((deviceAll.Items[devicecount].Name).ToString()) + "进行电机动态辨识。如果" + ((deviceAll.Items[devicecount].Name).ToString()) + "包含整流单元,程序会自动启动整流单元。否则在点击确定前请先确保整流单元正常运行", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            di = MessageBox.Show("请确认是否对电机模块" + ((deviceAll.Items[devicecount].Name).ToString()) + "进行电机动态辨识。如果" + ((deviceAll.Items[devicecount].Name).ToString()) + "包含整流单元,程序会自动启动整流单元。否则在点击确定前请先确保整流单元正常运行", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            if (di == DialogResult.OK)
                            {
                                // driveobjectType is whatever the configuration loop read last, or
                                // null for an opened project. The vector-only speed-controller
                                // stage therefore depends on that single value for every object.
                                bool RotateIdentificationexcuteOK = RotateIdentificationDriveObject(s120Drive.MyDrive, devicecount, CheckIfMotorModuleexsiteMark, s120Drive.driveobjectType, s120Drive.IPAddress);
                                if (!RotateIdentificationexcuteOK)
                                {
                                    break;
                                }
                            }
                        }
                        // Reached for each visited object unless a break above has already left
                        // the loop.
                        OnlineDriveObjectCopyRamToRom(s120Drive.MyDrive, devicecount);
                    }
                    // Goes offline before the user is asked to upload by hand; the code itself
                    // uploads nothing.
                    OfflineDriveDevice(s120Drive.MyDrive);
                    MessageBox.Show(((s120Drive.MyDrive.Items[0].Items[0]).Name).ToString() + "的配置和调试已经基本完成，请手动上传项目。上传完成后再单击 确定 按钮", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }

            /*保存所有设备文件*/
            if (ifconfigflag)
            {
                /* 检查组态表设备和项目设备总数 */
                int alldeviceno = MyProject.Devices.Count;
                // Copies are appended after the existing devices, so devicenumber tracks the
                // position where the next batch of copies begins.
                int devicenumber = alldeviceno;//用于计数
                for (int devicecount = 0; devicecount < alldeviceno; devicecount++)
                {

                    /* 检查组态表和项目是否一致，不一致以组态表为主 */
                    deviceInfo[devicecount, 1] = deviceInfo[devicecount, 1].Trim();
                    // An empty count ends the loop. Rows of deviceInfo are paired with project
                    // devices purely by position.
                    if ((deviceInfo[devicecount, 1] == "") || (deviceInfo[devicecount, 1] == " ") || (deviceInfo[devicecount, 1] == null))
                    {
                        break;
                    }
                    else
                    {
                        // Row i of deviceInfo is paired with project device i, so sheets and
                        // devices must be in the same order.
                        s120Drive.MyDrive = MyProject.Devices[devicecount];
                        // A count of 1 means no copies. Any other count n makes n − 1 copies: with
                        // 3, two copies get the base address plus 1 and plus 2.
                        if (deviceInfo[devicecount, 1] != "1")
                        {
                            s120Drive.deviceNumber = Convert.ToInt16(deviceInfo[devicecount, 1]);
                            di = MessageBox.Show("请确定是否需要拷贝设备" + ((s120Drive.MyDrive.Items[0].Items[0]).Name).ToString(), "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            if (di == DialogResult.OK)
                            {
                                // Creates a master copy in the project library and instantiates it
                                // n − 1 times. Failures stop the copying inside CopyOfDevice but
                                // do not stop this method.
                                CopyOfDevice(s120Drive.MyDrive, s120Drive.deviceNumber - 1);
                                s120Drive.IPAddress = GetDriveDeviceIPAddress(s120Drive.MyDrive);
                                subnet = GetDriveDeviceSubnet(s120Drive.MyDrive);
                                s120Drive.subNet = strGetDriveDeviceSubnet(s120Drive.MyDrive);
                                // Builds the address list for n devices: entry 0 is the original's
                                // address and entries 1 to n − 1 are for the copies.
                                CreateIPAddressArray(s120Drive.deviceNumber, s120Drive.IPAddress);
                                for (int i = 0; i < s120Drive.deviceNumber - 1; i++)
                                {
                                    // Copies are found by position right after the devices counted
                                    // so far, which requires CreateFrom to append new devices at
                                    // the end of MyProject.Devices.
                                    deviceDrive[i] = MyProject.Devices[i + devicenumber];
                                    // Each copy gets the next address and is connected to the
                                    // shared subnet object read just above.
                                    SetDriveDeviceNetworkAtrribute(deviceDrive[i], strIPAddress[i + 1], subnet);
                                }
                                // Moves past the new copies so that copies made for a later row
                                // would be found after them.
                                devicenumber = devicenumber + s120Drive.deviceNumber - 1;
                                for (int i = 0; i < s120Drive.deviceNumber - 1; i++)
                                {
                                    string downloadDeviceName = ((deviceDrive[i].Items[0]).Items[0]).Name.ToString();
                                    di = MessageBox.Show("请确认是否要下载设备" + downloadDeviceName, "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                    if (di == DialogResult.OK)
                                    {
                                        // Downloads to the copy's new address, using the original
                                        // device's subnet name to find the download target.
                                        DownloadDriveDevice(deviceDrive[i], strIPAddress[i + 1], s120Drive.subNet);
                                    }
                                    else
                                    {
                                        // Declining one copy's download stops offering the
                                        // remaining copies of this device.
                                        break;
                                    }
                                }
                            }
                        }
                        // Export and log file names are built from the control unit's item name
                        // under rootPath, so that name decides which file each device is written
                        // to.
                        FileInfo exportfileinfo = new FileInfo(rootPath + "\\DeviceFile_" + (((s120Drive.MyDrive.Items[0].Items[0]).Name).ToString()) + ".aml");
                        FileInfo logfileinfo = new FileInfo(rootPath + "\\DeviceFile_" + (((s120Drive.MyDrive.Items[0].Items[0]).Name).ToString()) + ".log");
                        ExportDevice(s120Drive.MyDrive, exportfileinfo, logfileinfo);
                    }
                }
            }
            /* 导出设备AML文件 */
            else
            {
                // Opened-project path: every device in the project is exported, and nothing is
                // copied.
                int alldeviceno = MyProject.Devices.Count;
                for (int devicecount = 0; devicecount < alldeviceno; devicecount++)
                {
                    s120Drive.MyDrive = MyProject.Devices[devicecount];
                    FileInfo exportfileinfo = new FileInfo(rootPath + "\\DeviceFile_" + (((s120Drive.MyDrive.Items[0].Items[0]).Name).ToString()) + ".aml");
                    FileInfo logfileinfo = new FileInfo(rootPath + "\\DeviceFile_" + (((s120Drive.MyDrive.Items[0].Items[0]).Name).ToString()) + ".log");
                    ExportDevice(s120Drive.MyDrive, exportfileinfo, logfileinfo);
                }
            }
            /* 保存项目 */

            SaveProject(MyProject);
            // Shown at the end even when earlier steps reported errors, because those errors are
            // not passed up to this method.
            MessageBox.Show("SINAMICS S120 自动组态与调试结束", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

        }

        /* 创建Portal对象，获取项目集合 */
        public static void CreateTiaPortalProject()
        {
            TiaPortal m_portal;
            // WithUserInterface opens a visible TIA Portal window. The TiaPortal object itself is
            // reachable only through its project collection and is not stored in MyTiaPortal.
            m_portal = new TiaPortal(TiaPortalMode.WithUserInterface);
            projects = m_portal.Projects;
        }

        /*打开项目文件*/
        public static bool OpenMyProject(string projectPath)
        {
            // A null or empty path returns false without using the project collection.
            if (projectPath != null && projectPath != "") // 打开已有的项目
            {
                /* 打开项目 */
                try
                {
                    // Sets the shared MyProject that every later helper uses.
                    MyProject = projects.Open(new FileInfo(projectPath));
                    return true;
                }
                catch (Exception exception)
                {
                    MessageBox.Show("项目无法打开的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
            }
            else { return false; }

        }

        /* 创建新的项目 */
        public static void MyNewProject(string dirInfo)
        {
            DirectoryInfo projectDirInfo = new DirectoryInfo(dirInfo);
            try
            {
                // Creates the fixed-name project folder under dirInfo. On failure MyProject keeps
                // its previous value, and the caller receives no error indication.
                MyProject = projects.Create(projectDirInfo, "01_S120_OneButton_Config_Commissioning");
            }
            catch (Exception exception)
            {

                MessageBox.Show("项目无法创建的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        public static bool ConnectTIA()
        {
            // Starts at false so that every early return reports failure.
            Connect_TIA_Enabled = false;
            IList<TiaPortalProcess> tp_processes = TiaPortal.GetProcesses();
            // Attaches only when exactly one TIA Portal process is running. Zero or several
            // processes produce a message and a false return.
            switch (tp_processes.Count)
            {
                case 1:
                    _tiaProcess = tp_processes[0];
                    MyTiaPortal = _tiaProcess.Attach();
                    if (MyTiaPortal.Projects.Count > 0)
                    {
                        // Takes the first open project of the attached instance as MyProject;
                        // further open projects are ignored.
                        MyProject = MyTiaPortal.Projects[0];
                        Connect_TIA_Enabled = true;
                    }
                    else
                    {
                        MessageBox.Show("没有发现 TIA Portal 项目");
                        Connect_TIA_Enabled = false;
                        return Connect_TIA_Enabled;
                    }
                    break;
                case 0:
                    MessageBox.Show("没有发现正在运行的 TIA Portal 项目");
                    Connect_TIA_Enabled = false;
                    return Connect_TIA_Enabled;

                default:
                    MessageBox.Show("有超过一个的正在运行的 TIA Portal 项目");
                    Connect_TIA_Enabled = false;
                    return Connect_TIA_Enabled;
            }
            return Connect_TIA_Enabled;
        }

        public static void GetDeviceAttributes(Device device)
        {
            // Collects every attribute name the device reports, reads all the values in one
            // GetAttributes call, and shows each name:value pair in its own message box. Lists are
            // matched by index.
            IList<string> list = new List<string>();
            IList<EngineeringAttributeInfo> attributeInfos = device.GetAttributeInfos();
            foreach (EngineeringAttributeInfo attributeInfo in attributeInfos)
            {
                list.Add(attributeInfo.Name);
            }
            IList<object> attributes = device.GetAttributes(list);
            for (int i = 0; i < attributeInfos.Count; i++)
            {
                MessageBox.Show(list[i] + ":" + attributes[i]);
            }
        }


        /// <summary>
        /// 更改传动自动化对象类型
        /// </summary>
        /// <param name="device"></param>
        /// <param name="devicetype"></param>
        /// <param name="noofdriveobject"></param>
        /// <returns></returns>
        /// 
        public static bool ChangeDriveObjectTypetoVector(Device device, int devicetype, int noofdriveobject)
        {
            // Gets the offline drive object at the given item index; for device type 1 that is the
            // object of Items[noofdriveobject].
            DriveObject driveobject = CreateOfflineDriveObject(device, devicetype, noofdriveobject);
            DriveObjectFunctions driveobjectfunctions = driveobject.GetService<DriveFunctionInterface>().DriveObjectFunctions;
            DriveObjectTypeHandler driverobjecttypehandler = driveobjectfunctions.DriveObjectTypeHandler;
            DriveObjectTypeComposition driveobjecttypecomposition = driverobjecttypehandler.PossibleDriveObjectTypes;

            DriveObjectType driveobjecttypeservo = null, driveobjecttypevector = null;

            // Possible types are matched by their display name in English or Chinese. A user
            // interface in another language matches neither entry, and both variables stay null.
            driveobjecttypecomposition.ToList().ForEach(ce =>
            {
                switch (ce.Name)
                {
                    case "High dynamic (servo)":
                        driveobjecttypeservo = ce;
                        break;
                    case "高动态（伺服）":
                        driveobjecttypeservo = ce;
                        break;
                    case "通用（矢量）":
                        driveobjecttypevector = ce;
                        break;
                    case "Universal (vector)":
                        driveobjecttypevector = ce;
                        break;
                }
            });

            // Requests the vector type and returns the handler's result. The caller ends the run
            // when this is false.
            var ifsuccess = driverobjecttypehandler.ChangeDriveObjectType(driveobjecttypevector);  //默认是伺服，如果参数表里给的是矢量，就得转换成矢量
            return ifsuccess;
        }
        /// <summary>
        /// 检查是否有整流单元存在，并设置电机模块的p864
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        /// 
        public static bool CheckParameterforMotorModule(Device device)
        {
            //对参数遍历
            DriveObject driveobject = null;
            DriveParameterComposition driveparametercombination;
            DriveParameter driveparameter;
            bool ifMotorModuleexit = false;
            int devicenumber = device.DeviceItems.Count;
            /* 读取整流单元的r107判断对象类型 */
            driveobject = device.Items[1].GetService<DriveObjectContainer>().DriveObjects[0];
            driveparametercombination = driveobject.Parameters;
            // Tests Items[1] as the line module: an r107 of 10, 20 or 30 counts as present. A
            // missing r107 leaves the result false, so the device is treated as having no line
            // module.
            driveparameter = driveparametercombination.Find("r107");
            if (driveparameter != null)
            {
                if (((driveparameter.Value).ToString() == "10") || ((driveparameter.Value).ToString() == "20") || ((driveparameter.Value).ToString() == "30"))
                {
                    ifMotorModuleexit = true;
                }
                else
                {
                    ifMotorModuleexit = false;
                }
            }
            /* 存在整流单元时，将整流单元的r863.0连接到电机模块的p864 */
            if (ifMotorModuleexit)
            {
                driveobject = device.Items[1].GetService<DriveObjectContainer>().DriveObjects[0];
                driveparametercombination = driveobject.Parameters;
                // The motor modules' p864 is connected to bit 0 of the line module's r863.
                DriveParameter r863 = driveparametercombination.Find("r863");
                // The loop starts after the line module at index 2 and ends at DeviceItems count - 2.
                for (int itemIndex = 2; itemIndex < (devicenumber - 1); itemIndex++)
                {
                    // Objects without r107 are skipped, and only those reading 11 or 12 are set.
                    driveobject = device.Items[itemIndex].GetService<DriveObjectContainer>().DriveObjects[0];
                    driveparametercombination = driveobject.Parameters;
                    driveparameter = driveparametercombination.Find("r107");
                    if (driveparameter == null) continue;
                    if ((driveparameter.Value).ToString() == "11" || (driveparameter.Value).ToString() == "12")
                    {
                        driveparameter = driveparametercombination.Find("p864");
                        if (driveparameter == null)
                        {
                            MessageBox.Show("无法找到 S120 参数对象");
                        }
                        else
                        {
                            // Assigns the bit parameter object itself, the same form
                            // WriteOfflineDriveObjectParameter uses to connect bit parameters.
                            driveparameter.Value = r863.Bits[0];
                        }
                    }
                }
            }
            else
            {
                // Without a line module the motor modules start at index 1.
                for (int itemIndex = 1; itemIndex < devicenumber - 1; itemIndex++)
                {
                    driveobject = device.Items[itemIndex].GetService<DriveObjectContainer>().DriveObjects[0];
                    driveparametercombination = driveobject.Parameters;
                    driveparameter = driveparametercombination.Find("r107");
                    if (driveparameter == null) continue;
                    else
                    {
                        if (((driveparameter.Value).ToString()) == "11" || ((driveparameter.Value).ToString()) == "12")
                        {
                            driveparameter = driveparametercombination.Find("p864");
                            if (driveparameter == null)
                            {
                                MessageBox.Show("无法找到 S120 参数对象");
                            }
                            else
                            {
                                // Without a line module, p864 of every motor object is set to the
                                // fixed value 0.
                                driveparameter.Value = 0;
                            }
                        }
                    }
                }
            }

            // Returns true only for a recognised line module. The caller uses it to shift the
            // first motor index and to decide whether identification also switches on the line
            // module.
            return ifMotorModuleexit;
        }
        /// <summary>
        /// 根据选型软件导出的配件列表更新设备列表
        /// </summary>
        /// <param name="rootpath">文件夹路径</param>
        public static void UpdateDeviceListWithSizerFile(string rootpath)
        {
            /* 读取西门子配套软件输出的配件列表 */
            string pathExcel = rootpath + "\\Project1_Parts list.xlsx";
            // Reads the sheet named "Control cabinet" and takes cells at fixed DataTable
            // positions: row 2 columns 1 and 4 give the control unit order number and count, and
            // row 3 column 1 the power module order number.
            string strsheetname = "Control cabinet";
            string strCUMLFBimport = null;
            string strCUNumberimport = null;
            string strPMMLFBimport = null;
            DataTable myDataTable = ReadAnySheetofExcel(pathExcel, strsheetname);
            if (myDataTable == null) return;                                                // 读取失败，已提示原因
            /* 获取列表中的关键参数 */
            {
                strCUMLFBimport = myDataTable.Rows[2][1].ToString();
                strCUNumberimport = myDataTable.Rows[2][4].ToString();
                strPMMLFBimport = myDataTable.Rows[3][1].ToString();
            }
            /* 写入设备列表 */
            pathExcel = rootpath + "\\G120_Device_List.xlsx";
            // Writes into G120_Device_List.xlsx, sheet 1, whose index counts from 1 in Excel.
            WriteAnySheetofExcel(pathExcel, 1, strCUMLFBimport, strPMMLFBimport, strCUNumberimport);//1表示第一个工作表sheet
        }//UpdateDeviceListWithSizerFile方法

        /* 写入Excel */
        public static void WriteAnySheetofExcel(string filePath, int sheetIndex, string CUMLFB, string PMMLFB, string CUNumber)
        {
            // Creates the COM object for the given class ID and casts it to the interop
            // Application type; the workbook is opened with every optional argument left as
            // Type.Missing.
            Microsoft.Office.Interop.Excel.Application excelApp = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));//得到Excel 应用程序对象
            Workbook selectedWorkbook = excelApp.Workbooks.Open(filePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            // Sheets is indexed from 1, and the sheet is used through dynamic, so a wrong index or
            // cell write fails only at run time.
            dynamic selectedWorksheet = selectedWorkbook.Sheets[sheetIndex];
            // Excel cells are indexed from 1: row 3, column 7 gets the control unit order number,
            // column 9 the power module order number, and column 4 the count.
            selectedWorksheet.Cells[3, 7] = CUMLFB;
            selectedWorksheet.Cells[3, 9] = PMMLFB;
            selectedWorksheet.Cells[3, 4] = CUNumber;
            selectedWorkbook.Save();
            selectedWorksheet = null;
            selectedWorkbook.Close(Type.Missing, Type.Missing, Type.Missing);
            selectedWorkbook = null;
            // Alerts are turned off before Quit so that no prompt holds the application open; the
            // workbook has already been saved and closed.
            excelApp.DisplayAlerts = false;
            excelApp.Quit();
            excelApp = null;

        }
        public static DataTable ReadAnySheetofExcel(string filePath, string sheetName)
        {//sheetName设计为tablename
            DataSet ds = null;
            {
                try
                {
                    //用于excel 2007 
                    string connString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + filePath + ";Extended Properties=Excel 12.0";
                    // Uses the ACE OLE DB 12.0 provider in Excel 12.0 format. No HDR setting is
                    // given, so the provider default of treating the first sheet row as column
                    // headers applies and DataTable row 0 is the second sheet row.
                    using (OleDbConnection conn = new OleDbConnection(connString))
                    {
                        conn.Open();
                        // Closing brackets are removed from the name so it cannot end the
                        // bracketed table name early; the "$" suffix selects the whole sheet.
                        string strcomm = "select * from [" + sheetName.Replace("]", "") + "$]";
                        OleDbDataAdapter adapter = new OleDbDataAdapter(strcomm, conn);
                        ds = new DataSet();
                        adapter.Fill(ds, sheetName);
                        conn.Close();
                    }
                }
                catch (Exception exception)
                {
                    // Failures are reported here and the method returns null, so callers must
                    // check the result, as UpdateDeviceListWithSizerFile does.
                    MessageBox.Show("数据绑定 Excel 失败！失败原因：" + exception.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // The returned table carries the sheet name passed in, for example "sheet1",
                // because Fill was given that name as the table name. A failed read returns null.
                return ds?.Tables[sheetName];
            }
        }
        public static Device CreateNewDevice(int devicetype, string CUordernumber, string PMordernumber, string deviceName)
        {
            Device device = null;                                                                                                           // 设置设备，并指定设备名
            try
            {
                // Creates the device together with its control unit from the order string plus
                // "/S120". deviceName is passed as the second argument and null as the third.
                device = MyProject.Devices.CreateWithItem("OrderNumber:" + CUordernumber + "/S120", deviceName, null);

            }
            catch (Exception exception)
            {

                MessageBox.Show("无法创建设备控制单元的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                // Returns null after the message; S120OneButtonTuning treats that as a reason to
                // stop.
                return device;
            }
            // Device type 0 with a G120C-2 identifier returns the device unchanged. Other type-0
            // devices get a power module plugged into each item classified HM, and type 1 skips
            // both branches.
            if (device.TypeIdentifier == "System:Device.G120C-2" && devicetype == 0)
            {
                return device; // G120是3结构，S120是2结构
            }
            if (devicetype == 0)
            {
                DeviceItem newDeviceItem = null;
                DeviceItemClassifications glb_myCategory = DeviceItemClassifications.HM; //指定Power_module
                DeviceItemComposition DeviceSearch = device.DeviceItems;
                foreach (DeviceItem deviceItem in DeviceSearch)
                {
                    if (deviceItem.Classification == glb_myCategory)
                    {
                        try
                        {
                            // Plugs at position 3 with an empty name. A failure is reported, and
                            // the partly built device is returned.
                            newDeviceItem = deviceItem.PlugNew("OrderNumber:" + PMordernumber, "", 3);

                        }
                        catch (Exception exception)
                        {
                            MessageBox.Show("无法创建功率单元的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                            return device;
                        }
                    }
                }
            }

            return device;
        }
        public static DriveObject CreateOfflineDriveObject(Device device, int devicetype, int noofdriveobject)
        {
            DriveObject driveobject = null;
            // Type 0 takes the drive object of Items[0].Items[0], type 1 that of
            // Items[noofdriveobject], and any other type yields null. Lookup errors, such as an
            // index beyond the items, are reported and also yield null.
            switch (devicetype)
            {
                case 0:                                              // G120用
                    try
                    {
                        driveobject = device.Items[0].Items[0].GetService<DriveObjectContainer>().DriveObjects[0];
                    }
                    catch (Exception exception)
                    {
                        MessageBox.Show("无法创建离线 G120 传动对象的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return driveobject;
                    }
                    break;
                case 1:
                    try
                    {
                        driveobject = device.Items[noofdriveobject].GetService<DriveObjectContainer>().DriveObjects[0];
                    }
                    catch (Exception exception)
                    {
                        MessageBox.Show("无法创建离线 S120 传动对象的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return driveobject;
                    }
                    break;
            }
            return driveobject;
        }
        /* 配置传动对象报文 */
        public static void CreateMainTelegram(Device device, int intmaintelegramvalue, int sendtelegramlength, int receivetelegramlength, int devicetype, int noofdriveobject)
        {
            DriveObject driveobject = CreateOfflineDriveObject(device, devicetype, noofdriveobject);
            // Looks up the main telegram by type. The number is changed only when
            // CanChangeTelegram accepts it, and for 999 the lengths are set as well.
            TelegramComposition driveobjecttelegramcollections = driveobject.Telegrams;                                     // 获取传动对象中所有报文的集合
            Telegram telegram = driveobjecttelegramcollections.Find(TelegramType.MainTelegram);
            if (telegram.CanChangeTelegram(intmaintelegramvalue))                       // 检查是否可以修改，因为S120产品的报文一直在变化
            {
                try
                {
                    telegram.TelegramNumber = intmaintelegramvalue;                     // 设定传动对象的新报文号
                    if (intmaintelegramvalue == 999)
                    {
                        // The output length is the send length and the input length is the receive
                        // length, both taken from the sheet pair: "16/12" sets output 16 and input
                        // 12.
                        telegram.ChangeSize(AddressIoType.Output, sendtelegramlength, true);          // 设定主报文的长度
                        telegram.ChangeSize(AddressIoType.Input, receivetelegramlength, true);      // 设定主报文的长度
                    }
                }
                catch (Exception exception)
                {
                    MessageBox.Show("无法插入主报文的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }
            }
            else
            {
                // When the number cannot be changed, the telegram keeps its current number and
                // only its lengths are set to the sheet's pair. Exceptions in this branch are not
                // caught.
                telegram.ChangeSize(AddressIoType.Output, sendtelegramlength, true);              // 设定主报文的长度
                telegram.ChangeSize(AddressIoType.Input, receivetelegramlength, true);          // 设定主报文的长度
            }
        }
        public static void CreateAdditionalTelegram(Device device, int sendlength, int recievelength, int typeofdriveobject, int noofdriveobject)
        {
            DriveObject driveobject = CreateOfflineDriveObject(device, typeofdriveobject, noofdriveobject);
            TelegramComposition driveobjecttelegramcollections = driveobject.Telegrams;                                              // 获取传动对象中所有报文的集合
            Telegram telegram = driveobjecttelegramcollections.Find(TelegramType.MainTelegram);
            // Inserts an additional telegram only when the collection reports that the lengths
            // fit; otherwise nothing happens and nothing is reported.
            if (driveobject.Telegrams.CanInsertAdditionalTelegram(sendlength, recievelength))
            {
                driveobject.Telegrams.InsertAdditionalTelegram(sendlength, recievelength);                          // 增加额外报文       
            }
        }
        public static void WriteOfflineDriveObjectParameter(Device device, string[] strParameterName, string[] strParameterValue, int devicetype, int noofdriveobject)
        {
            // All writes target the one drive object selected by index. A value containing a colon
            // can take its source parameter from another item of the same device, found by item
            // name.
            DriveObject driveobject = CreateOfflineDriveObject(device, devicetype, noofdriveobject);
            DriveParameter driveobjectparameter = null;
            // Stops at the first empty, single-space or one-character name, or after 200 entries.
            // Any exception shows a message and returns, so the remaining entries in the list are
            // not written.
            for (int i = 0; i < 200; i++)    //根据参数表要更改的参数写入
            {
                if ((strParameterName[i] == "") || (strParameterName[i] == " ") || strParameterName[i].Length <= 1)
                {
                    return;
                }
                try
                {
                    // Removes every space in the name, so "p 1520" becomes "p1520".
                    strParameterName[i] = strParameterName[i].Replace(" ", "");          //取消所有空格
                    driveobjectparameter = driveobject.Parameters.Find(strParameterName[i]);
                    if (driveobjectparameter == null)
                    { MessageBox.Show("参数" + strParameterName[i] + "不存在或无法访问！需要手动在Startdrive 中修改", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly); }
                    else
                    {
                        /* 关联其它传动对象的参数 */
                        if (strParameterValue[i].IndexOf(":") >= 0)
                        {
                            // For a value such as "Infeed:r863.0", the item named Infeed supplies
                            // r863 and its bit 0 is connected. Without a dot after the colon, the
                            // whole parameter is assigned.
                            string devicename = strParameterValue[i].Substring(0, strParameterValue[i].IndexOf(":"));  //“:”前面为设备名，后面为参数
                            devicename = devicename.Trim();
                            DeviceItem driveobjectdevice = null;
                            foreach (DeviceItem deviceitem in device.Items)
                            {
                                // When several items share the name, the last one in Items order
                                // is used.
                                if (deviceitem.Name == devicename) { driveobjectdevice = deviceitem; }
                            }
                            if (driveobjectdevice != null)
                            {
                                DriveObject driveobject1 = null;
                                try {

                                    driveobject1 = driveobjectdevice.GetService<DriveObjectContainer>().DriveObjects[0];

                                }
                                catch (Exception exception)
                                {
                                    MessageBox.Show("在写入参数时无法创建传动对象的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                                    return;
                                }
                                string strRefparameternameofanotherdriveobject = strParameterValue[i].Substring(strParameterValue[i].IndexOf(":") + 1, strParameterValue[i].Length - strParameterValue[i].IndexOf(":") - 1);//“:”后面的参数为被关联的传动对象的参数
                                /* 如果是BICO参数，索引是21.0 */
                                if (strRefparameternameofanotherdriveobject.IndexOf(".") >= 0)
                                {
                                    string[] strtemp = strRefparameternameofanotherdriveobject.Split('.');
                                    string strRefparameter = strtemp[0].Trim();//顺便去除空格
                                    DriveParameter driveobjectparameter1 = driveobject1.Parameters.Find(strRefparameter);
                                    if (driveobjectparameter1 != null)
                                    {
                                        // Convert.ToInt16 throws on a non-numeric bit index; the
                                        // outer catch reports it and stops the list.
                                        int intIndex = Convert.ToInt16(strtemp[1]);
                                        driveobjectparameter.Value = driveobjectparameter1.Bits[intIndex];                   //连接位参数
                                    }
                                    else
                                    {
                                        MessageBox.Show("在写入参数时没有找到对应的参数");
                                    }
                                }
                                else
                                {
                                    strRefparameternameofanotherdriveobject = strRefparameternameofanotherdriveobject.Replace(" ", "");          //取消所有空格
                                    DriveParameter driveobjectparameter1 = driveobject1.Parameters.Find(strRefparameternameofanotherdriveobject);
                                    // A source parameter that does not exist in the plain form is
                                    // skipped without a message, unlike the bit form, which shows
                                    // one.
                                    if (driveobjectparameter1 != null)
                                    {
                                        driveobjectparameter.Value = driveobjectparameter1;                                 //直接赋值
                                    }
                                }

                            }
                            else
                            {
                                MessageBox.Show("在写入参数时没有找到参数值对应的传动对象");
                            }

                        }
                        /* 本传动对象的参数或数值 */
                        else
                        {
                            // A local value is first tried as a parameter name; "r863.0", for
                            // example, connects bit 0 of the object's own r863. Only when no such
                            // parameter exists is the text parsed as a number.
                            string[] strtemp = strParameterValue[i].Split('.');
                            DriveParameter driveobjectparameter1 = driveobject.Parameters.Find(strtemp[0]);
                            if (driveobjectparameter1 != null)
                            {
                                // Requires the dot after position 0 to use the bit form; otherwise
                                // the whole parameter is assigned.
                                if (strParameterValue[i].IndexOf(".") > 0)
                                {
                                    int intIndex1 = Convert.ToInt16(strtemp[1]);
                                    driveobjectparameter.Value = driveobjectparameter1.Bits[intIndex1];                                                               //连接位参数
                                }
                                else
                                {
                                    driveobjectparameter.Value = driveobjectparameter1;                                                                        //直接赋值
                                }
                            }
                            else
                            {
                                // Convert.ToSingle uses the current culture. The written type
                                // follows the text: "50" is written as integer 50, while "1.5" is
                                // written as float 1.5 because the text contains a dot.
                                Single floatTempvalue = Convert.ToSingle(strParameterValue[i]);
                                if (strParameterValue[i].IndexOf(".") >= 0)
                                {
                                    driveobjectparameter.Value = floatTempvalue;
                                }
                                else
                                {
                                    driveobjectparameter.Value = (Int32)floatTempvalue;
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    MessageBox.Show("无法写入参数的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }//try-catch
            }//for
        }

        /// <summary>
        /// 下载函数
        /// </summary>
        /// <param name="device">控制单元</param>
        /// <param name="IPAddress">IP地址</param>
        /// <param name="Subnet">子网络名称</param>
        public static void DownloadDriveDevice(Device device, string IPAddress, string Subnet)
        {
            try
            {
                // Downloads through the control unit's own item using the "PN/IE" mode, the first
                // PC interface, the subnet found by name and the target found by IP address. Any
                // missing entry makes the next access throw, and the catch reports it.
                DeviceItem targetDevice = device.Items[0].Items[0];
                DownloadProvider download = targetDevice.GetService<DownloadProvider>();
                DownloadConfigurationDelegate preDownload = new DownloadConfigurationDelegate(PreDownload);
                DownloadConfigurationDelegate postDownload = new DownloadConfigurationDelegate(PostDownload);
                ConnectionConfiguration configuration = download.Configuration;                                                // get mode and pcinterface and subnet and address
                ConfigurationMode mode = configuration.Modes.Find("PN/IE");
                ConfigurationPcInterface pcInterface = mode.PcInterfaces[0];//one interface
                ConfigurationSubnet configurationsubnet = pcInterface.Subnets.Find(Subnet);
                IConfiguration address = configurationsubnet.Addresses.Find(IPAddress);
                // Downloads with DownloadOptions.Software. PreDownload confirms the drive download
                // check, and both callbacks write the configuration messages to the console.
                download.Download(address, preDownload, postDownload, DownloadOptions.Software);
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法下载传动设备的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        public static void OnlineDriveDevice(Device device)
        {
            try
            {
                // Goes online through the control unit's item. The later steps read and write
                // through OnlineDriveObjectContainer, which uses this online state; a failure here
                // is only reported.
                DeviceItem targetDevice = device.Items[0].Items[0];
                OnlineProvider goonlineoption = targetDevice.GetService<OnlineProvider>();
                goonlineoption.GoOnline();
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法在线传动设备的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        public static bool CheckFaults(Device device)
        {
            // Works on the control unit's first online object. It sets p10 to 1, waits, sets p3900
            // to 3, waits until p3900 leaves 3, returns p10 to 0, and then makes one acknowledge
            // attempt if r2131 is above zero. It returns false only when faults remain, the
            // opposite sense of CheckDriveObjectFault.
            DeviceItem targetDevice = device.Items[0].Items[0];
            OnlineDriveObject onlinedriveobject = targetDevice.GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];     // S120的第一个对象是控制单元
            DriveParameter p10 = onlinedriveobject.Parameters.Find("p10");                                                        // 进入调试之前请确保所有驱动对象停止 P10 = 1
            p10.Value = 1;
            Thread.Sleep(1000);
            DriveParameter p3900 = onlinedriveobject.Parameters.Find("p3900");                                                     // 执行快速调试之前请确保 P3900 = 0 ，在队列完成之后，P3900 将自动复位为 0 
            p3900.Value = 3;
            // Re-finds p3900 until its value is no longer 3; there is no pause between reads and
            // no time limit.
            while (Convert.ToInt16(p3900.Value) == 3)
            {
                p3900 = onlinedriveobject.Parameters.Find("p3900");
            }
            p10 = onlinedriveobject.Parameters.Find("p10");
            if (Convert.ToInt16(p10.Value) > 0) p10.Value = 0;
            while (Convert.ToInt16(p10.Value) > 0)
            {
                p10 = onlinedriveobject.Parameters.Find("p10");
            }
            DriveParameter faultRecognition = onlinedriveobject.Parameters.Find("r2131");
            if (Convert.ToUInt16(faultRecognition.Value) > 0)
            {
                DriveParameter faultAcknowledge = onlinedriveobject.Parameters.Find("p2104[0]");
                // Saves the previous p2104[0] value and puts it back after the 0-to-1 change, so
                // whatever p2104[0] held before is kept.
                var savedAcknowledge = faultAcknowledge.Value;
                faultAcknowledge.Value = 0;
                Thread.Sleep(500);
                faultAcknowledge.Value = 1;
                Thread.Sleep(1000);
                faultAcknowledge.Value = savedAcknowledge;
                // Waits 3 s before reading r2131 again.
                Thread.Sleep(3000);
                faultRecognition = onlinedriveobject.Parameters.Find("r2131");
                if (Convert.ToUInt16(faultRecognition.Value) > 0)
                {
                    MessageBox.Show("无法复位当前故障！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
                else
                    return true;
            }
            else
                return true;
        }


        /// <summary>
        /// 检查传动对象的故障，并直接进行故障确认
        /// </summary>
        /// <param name="device">控制单元</param>
        /// <param name="driveobjectno">传动单元编号</param>
        /// <returns>故障无法复位时返回true</returns>
        /// 
        public static bool CheckDriveObjectFault(Device device, int driveobjectno)
        {
            // Uses the online object of Items[driveobjectno]. Nothing in this method is caught, so
            // an index past the items throws to the caller.
            OnlineDriveObject onlinedriveobject = device.Items[driveobjectno].GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];
            DriveParameter faultRecognition = onlinedriveobject.Parameters.Find("r2131");

            // When r2131 is above zero, the method saves p2104[0], writes 0, waits 0.5 s, writes
            // 1, waits 1 s, restores the saved value, waits 3 s and reads r2131 again. One check
            // therefore takes about 4.5 s.
            if (Convert.ToUInt16(faultRecognition.Value) > 0)                                   // 如果故障数目不为零
            {
                DriveParameter faultAcknowledge = onlinedriveobject.Parameters.Find("p2104[0]");      // 通过p2104上升沿复位故障
                var savedAcknowledge = faultAcknowledge.Value;
                faultAcknowledge.Value = 0;
                Thread.Sleep(500);
                faultAcknowledge.Value = 1;
                Thread.Sleep(1000);
                faultAcknowledge.Value = savedAcknowledge;
                Thread.Sleep(3000);

                faultRecognition = onlinedriveobject.Parameters.Find("r2131");
                if (Convert.ToUInt16(faultRecognition.Value) > 0)
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// 点击确认后，按照传动对象的顺序依次执行静态辨识
        /// </summary>
        /// <param name="device">控制单元</param>
        /// <param name="driveobjectno">传动对象索引</param>
        /// <param name="infeedexist">整流单元是否存在</param>
        /// <param name="deviceIP">设备IP地址</param>
        /// <returns></returns>
        /// 
        public bool StillIdentificationDriveObject(Device device, int driveobjectno, bool infeedexist, string deviceIP)
        {
            // Writes the identification request over S7 first, then switches on the line module
            // (if present) and the axis through the project's online objects. The values saved by
            // the start helpers are written back on every exit path, axis first and line module
            // second.
            OnlineDriveObject onlinedriveobject = (device.Items[driveobjectno]).GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];
            object[] standstillparaArray = new object[5];                               // Infeed模块中需要改变的参数个数,注：静态辨识和动态辨识需要进入优化模式
            object[] dynamicmodeparaArray = new object[7];                              // 动力单元中需要改变的参数个数
            DriveParameterComposition driveparametercombination = onlinedriveobject.Parameters;

            // The S7 object number is driveobjectno + 1: item 2 is written as object 3, DB 1910,
            // starting at byte 3 × 1024 = 3072.
            WriteInverterParameterInt(deviceIP, driveobjectno + 1, "1910", 0, 1); //触发辨识

            try
            {
                /* 辨识开启前需要执行InfeedDriveObjectStart */
                if (infeedexist)
                {
                    standstillparaArray = InfeedDriveObjectStart(device);
                }
                else { }
                /* 电机辨识开启 */
                dynamicmodeparaArray = MotormoduleDriveObjectStart(device, driveobjectno);

                /*  读取r2（状态）如果是更新状态则重新读取*/
                DriveParameter driveparameter = driveparametercombination.Find("r2");
                int driveobjectstate = 0;
                // Reads r2 once and, while it reads 14, reads it again every second with no time
                // limit. If the first read is not 14, there is no wait at all.
                driveobjectstate = Convert.ToInt16((driveparameter.Value).ToString());
                while (driveobjectstate == 14)  //14为更新状态
                {
                    Thread.Sleep(1000);
                    driveparameter = driveparametercombination.Find("r2");
                    driveobjectstate = Convert.ToInt16((driveparameter.Value).ToString());
                }
                // Waits 2 s after the state leaves 14 before checking the fault count.
                Thread.Sleep(2000);

                /* 检查辨识是否成功 */
                driveparameter = driveparametercombination.Find("r2131");
                // Any fault count above zero is treated as a failed identification and returns
                // false after restoring.
                if (Convert.ToInt16((driveparameter.Value).ToString()) > 0)
                {
                    MessageBox.Show("由于当前" + ((device.Items[driveobjectno]).Name) + "没有通过辨识,程序将退出调试过程，请仔细检查故障原因并处理");
                    /* 恢复电机模块参数 */
                    MotorModuleDriveObjectParameterRestrore(device, driveobjectno, dynamicmodeparaArray);
                    if (infeedexist) { InfeedDriveObjectParameterRestore(device, standstillparaArray); }
                    return false;
                }

                /* 恢复电机模块参数 */
                MotorModuleDriveObjectParameterRestrore(device, driveobjectno, dynamicmodeparaArray);
                if (infeedexist) { InfeedDriveObjectParameterRestore(device, standstillparaArray); }

            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法完成" + (device.Items[driveobjectno].Name) + "静态辨识的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                /* 恢复电机模块参数 */
                MotorModuleDriveObjectParameterRestrore(device, driveobjectno, dynamicmodeparaArray);
                if (infeedexist) { InfeedDriveObjectParameterRestore(device, standstillparaArray); }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 激活Infeed辨识
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool IdentificationActiveInfeedDriveObject(Device device)
        {
            OnlineDriveObject onlinedriveobject = device.Items[1].GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];
            DriveParameterComposition driveparametercombination = onlinedriveobject.Parameters;
            DriveParameter driveparameter = driveparametercombination.Find("p3410");
            // Written through the project's online object before InfeedDriveObjectStart switches
            // on the line module.
            driveparameter.Value = 5;                                                   // 激活辨识(Active-Infeed)

            object[] standstillparaArray = new object[5];                               // Infeed模块使用的数据参数个数
            standstillparaArray = InfeedDriveObjectStart(device);

            try
            {
                /* 读取p3410 */
                driveparameter = driveparametercombination.Find("p3410");
                int driveobjectstate = 0;
                driveobjectstate = Convert.ToInt16((driveparameter.Value).ToString());
                // The end of identification is not polled. The two dialogs are the only wait, so
                // the user must confirm completion before the fault count is read.
                MessageBox.Show("请务必确保在" + (device.Items[1].Name) + "完成辨识后，再点击确认");
                MessageBox.Show("请务必确保在" + (device.Items[1].Name) + "完成辨识后，再点击确认");
                Thread.Sleep(2000);
                /* 检查辨识是否成功 */
                driveparameter = driveparametercombination.Find("r2131");
                if (Convert.ToInt16((driveparameter.Value).ToString()) > 0)
                {
                    MessageBox.Show("由于当前" + ((device.Items[1]).Name) + "没有通过辨识,程序将退出调试过程，请仔细检查故障原因并处理");
                    /* 恢复参数 */
                    InfeedDriveObjectParameterRestore(device, standstillparaArray);
                    driveparameter = driveparametercombination.Find("p3410");
                    // p3410 is set back to 0 on every exit path, after the saved line-module
                    // values are restored.
                    driveparameter.Value = 0;
                    return false;
                }
                /* 恢复参数 */
                InfeedDriveObjectParameterRestore(device, standstillparaArray);
                driveparameter = driveparametercombination.Find("p3410");
                driveparameter.Value = 0;
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法完成" + (device.Items[1].Name) + "辨识的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                InfeedDriveObjectParameterRestore(device, standstillparaArray);
                driveparameter = driveparametercombination.Find("p3410");
                driveparameter.Value = 0;
                return false;
            }
            return true;
        }

        //////以下代码必须连接设备才能操作

        /// <summary>
        /// 启动整流单元，并预先保存需要恢复的参数
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static object[] InfeedDriveObjectStart(Device device)
        {
            // Saves p840, p844, p845, p852 and p854 (index 0) of Items[1] in that order, which
            // InfeedDriveObjectParameterRestore writes back by the same positions, and then
            // switches the line module on.
            OnlineDriveObject onlinedriveobject = (device.Items[1]).GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];
            object[] parameterArray = new object[5];
            DriveParameterComposition driveparametercombination = onlinedriveobject.Parameters;
            DriveParameter p2098 = driveparametercombination.Find("p2098[0]");                                         // 0：恢复指令，1：激活指令
            // p2098[0] and its bit 0 are looked up outside the try block, so a missing parameter
            // throws to the caller instead of being reported here.
            DriveParameter p2098Bit0 = p2098.Bits[0];
            /* 关联p0840、p0844、p0845、p0852、p0854这5组参数 */
            try
            {
                /* 控制与状态位 */
                DriveParameter driveparameter = driveparametercombination.Find("p840[0]");
                object ONOFF = driveparameter.Value;
                parameterArray[0] = ONOFF;
                driveparameter = driveparametercombination.Find("p844[0]");
                object OperationEnbale_1 = driveparameter.Value;
                parameterArray[1] = OperationEnbale_1;
                driveparameter = driveparametercombination.Find("p845[0]");
                object OperationEnbale_2 = driveparameter.Value;
                parameterArray[2] = OperationEnbale_2;
                driveparameter = driveparametercombination.Find("p852[0]");
                object PulseBlocking = driveparameter.Value;
                parameterArray[3] = PulseBlocking;
                /* 电流控制器允许 */
                driveparameter = driveparametercombination.Find("p854[0]");
                object ControllerEnabling = driveparameter.Value;
                parameterArray[4] = ControllerEnabling;
                //修改数值
                DriveParameter faultvalue_onlineprovider = driveparametercombination.Find("r2094");
                /* 直接通过BICO方式读写PZD */
                driveparameter = driveparametercombination.Find("p840[0]");
                // Connects p840[0] to the r2094 parameter object, replacing the source saved in
                // position 0.
                driveparameter.Value = faultvalue_onlineprovider;
                // Bit 0 is cleared before the enables are set and set again after them, so it
                // changes from 0 to 1 only once p844 to p854 are 1.
                p2098Bit0.Value = 0;

                if (p2098 == null)
                { MessageBox.Show("在" + (device.Items[1].Name) + "启动时无法找到相应参数", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly); }
                /* 激活整流单元 */
                if (p2098 != null)
                {
                    driveparameter = driveparametercombination.Find("p844[0]");
                    driveparameter.Value = 1;
                    driveparameter = driveparametercombination.Find("p845[0]");
                    driveparameter.Value = 1;
                    driveparameter = driveparametercombination.Find("p852[0]");
                    driveparameter.Value = 1;
                    driveparameter = driveparametercombination.Find("p854[0]");
                    driveparameter.Value = 1;
                    p2098Bit0.Value = 1;
                }
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("程序启动" + (device.Items[1].Name) + "时报错的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                // On error bit 0 is cleared, and the array is returned holding only the values
                // read before the exception.
                p2098Bit0.Value = 0;
            }
            return parameterArray;
        }

        /// <summary>
        /// 准备电机辨识以及修改控制与状态字
        /// </summary>
        /// <param name="device"></param>
        /// <param name="driveobject"></param>
        /// <returns></returns>
        public static object[] MotormoduleDriveObjectStart(Device device, int driveobject)
        {
            // Follows the same pattern as the line-module start for the axis at the given index,
            // with seven saved values: p840, p844, p845, p848, p849, p852 and p854. These
            // positions match those in MotorModuleDriveObjectParameterRestrore.
            OnlineDriveObject onlinedriveobject = (device.Items[driveobject]).GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];
            object[] parameterArray = new object[7];
            DriveParameterComposition driveparametercombination = onlinedriveobject.Parameters;

            DriveParameter p2098 = driveparametercombination.Find("p2098[0]");                                         // 0：恢复指令，1：激活指令
            DriveParameter p2098Bit0 = p2098.Bits[0];

            try
            {
                /* 控制与状态位 */
                DriveParameter driveparameter = driveparametercombination.Find("p840[0]");
                object ONOFF = driveparameter.Value;
                parameterArray[0] = ONOFF;
                driveparameter = driveparametercombination.Find("p844[0]");
                object OperationEnbale_1 = driveparameter.Value;
                parameterArray[1] = OperationEnbale_1;
                driveparameter = driveparametercombination.Find("p845[0]");
                object OperationEnbale_2 = driveparameter.Value;
                parameterArray[2] = OperationEnbale_2;
                driveparameter = driveparametercombination.Find("p848[0]");
                object Release_Brake = driveparameter.Value;
                parameterArray[3] = Release_Brake;
                driveparameter = driveparametercombination.Find("p849[0]");
                object External_Brake = driveparameter.Value;
                parameterArray[4] = External_Brake;
                /* 脉冲使能 */
                driveparameter = driveparametercombination.Find("p852[0]");
                object PulseBlocking = driveparameter.Value;
                parameterArray[5] = PulseBlocking;
                /* 电流控制器允许 */
                driveparameter = driveparametercombination.Find("p854[0]");
                object ControllerEnabling = driveparameter.Value;
                parameterArray[6] = ControllerEnabling;
                //修改数值
                DriveParameter faultvalue_onlineprovider = driveparametercombination.Find("r2094");
                /* 直接通过BICO方式读写PZD */
                driveparameter = driveparametercombination.Find("p840[0]");
                driveparameter.Value = faultvalue_onlineprovider;
                p2098Bit0.Value = 0;
                if (p2098 == null)
                {
                    MessageBox.Show("程序在启动" + (device.Items[driveobject].Name) + "时无法改写相应的参数", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
                /* 激活辨识功能 */
                if (p2098 != null)
                {
                    driveparameter = driveparametercombination.Find("p844[0]");
                    driveparameter.Value = 1;
                    driveparameter = driveparametercombination.Find("p845[0]");
                    driveparameter.Value = 1;
                    driveparameter = driveparametercombination.Find("p852[0]");
                    driveparameter.Value = 1;
                    driveparameter = driveparametercombination.Find("p854[0]");
                    driveparameter.Value = 1;
                    // Besides the enables used for the line module, p849 and p848 are also set to
                    // 1 for the axis.
                    driveparameter = driveparametercombination.Find("p849[0]");
                    driveparameter.Value = 1;
                    driveparameter = driveparametercombination.Find("p848[0]");
                    driveparameter.Value = 1;
                    p2098Bit0.Value = 1;
                }
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("程序在启动" + (device.Items[1].Name) + "时报错的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                p2098Bit0.Value = 0;
            }
            return parameterArray;
        }

        /// <summary>
        /// 恢复整流单元模块参数
        /// </summary>
        /// <param name="device"></param>
        /// <param name="parameterArray"></param>
        public static void InfeedDriveObjectParameterRestore(Device device, object[] parameterArray)
        {
            OnlineDriveObject onlinedriveobject = device.Items[1].GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];
            DriveParameterComposition driveparameterco = onlinedriveobject.Parameters;                           // 恢复参数 
            try
            {
                DriveParameter driveparameter = driveparameterco.Find("r2");
                DriveParameter p2098 = driveparameterco.Find("p2098[0]");                                      // 0：恢复指令，1：激活指令
                DriveParameter p2098Bit0 = p2098.Bits[0];
                // Clears bit 0 before the saved values are written back, the reverse of the start
                // order.
                p2098Bit0.Value = 0;
                driveparameter = driveparameterco.Find("p840[0]");
                driveparameter.Value = parameterArray[0];
                driveparameter = driveparameterco.Find("p844[0]");
                driveparameter.Value = parameterArray[1];
                driveparameter = driveparameterco.Find("p845[0]");
                driveparameter.Value = parameterArray[2];
                driveparameter = driveparameterco.Find("p852[0]");
                driveparameter.Value = parameterArray[3];
                driveparameter = driveparameterco.Find("p854[0]");
                driveparameter.Value = parameterArray[4];
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("在恢复" + (device.Items[1].Name) + "参数时报错的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// 恢复动力单元参数
        /// </summary>
        /// <param name="device"></param>
        /// <param name="driveobjectno"></param>
        /// <param name="parameterArray"></param>
        public static void MotorModuleDriveObjectParameterRestrore(Device device, int driveobjectno, object[] parameterArray)
        {
            OnlineDriveObject onlinedriveobject = device.Items[driveobjectno].GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];// 恢复参数
            DriveParameterComposition driveparameterco = onlinedriveobject.Parameters;

            try
            {
                DriveParameter p2098 = driveparameterco.Find("p2098[0]");                                      // 0：恢复指令，1：激活指令
                DriveParameter p2098Bit0 = p2098.Bits[0];
                // Clears bit 0, waits 1 s, and then writes the seven saved values back in the
                // order they were saved.
                p2098Bit0.Value = 0;

                DriveParameter driveparameter = driveparameterco.Find("r2");                                    // 检测模块是否处于优化模式或者更新状态
                int driveobjectstate = 0;
                driveobjectstate = Convert.ToInt16((driveparameter.Value).ToString());
                Thread.Sleep(1000);
                driveparameter = driveparameterco.Find("p840[0]");
                driveparameter.Value = parameterArray[0];
                driveparameter = driveparameterco.Find("p844[0]");
                driveparameter.Value = parameterArray[1];
                driveparameter = driveparameterco.Find("p845[0]");
                driveparameter.Value = parameterArray[2];
                driveparameter = driveparameterco.Find("p848[0]");
                driveparameter.Value = parameterArray[3];
                driveparameter = driveparameterco.Find("p849[0]");
                driveparameter.Value = parameterArray[4];
                driveparameter = driveparameterco.Find("p852[0]");
                driveparameter.Value = parameterArray[5];
                driveparameter = driveparameterco.Find("p854[0]");
                driveparameter.Value = parameterArray[6];
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("程序在恢复" + (device.Items[driveobjectno].Name) + "参数时报错的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }
        /// <summary>
        /// 对传动对象进行旋转测量和速度环优化
        /// </summary>
        /// <returns></returns>
        public bool RotateIdentificationDriveObject(Device device, int driveobjectno, bool infeedexist, string driveobjecttype, string deviceIP)
        {
            /* 确保已经执行过静态辨识 */
            OnlineDriveObject onlinedriveobject = (device.Items[driveobjectno]).GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];
            object[] standstillparaArray = new object[5];
            object[] dynamicmodeparaArray = new object[7];                              // 动力单元中需要改变的参数个数,注：静态辨识和动态辨识需要进入优化模式
            DriveParameterComposition driveparametercombination = onlinedriveobject.Parameters;
            string deviceaddress1body4 = null;
            DriveParameter driveparameter = driveparametercombination.Find("r2");
            int driveobjectstate = 0;

            try
            {
                /* 检查动力单元控制方式 */
                DriveParameter controlmode = onlinedriveobject.Parameters.Find("p1300[0]");
                int ctrlmethod = 0;
                // A p1300[0] below 20 ends without rotating and returns true, so the caller
                // carries on with the next step as if the measurement had succeeded.
                ctrlmethod = Convert.ToInt16((controlmode.Value).ToString());
                if (ctrlmethod < 20)
                {
                    System.Windows.Forms.MessageBox.Show("p1300设置的控制方式不对，不能执行旋转测量或速度环优化", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return true;
                }

                /* 弹出对话框确认是否进行旋转测量 */
                DialogResult dialogisstartup_1 = MessageBox.Show("请先确认传动设备是否可以正常启动, 并确认是否可以开始旋转测量", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                // Cancel on either confirmation also returns true, so declining is not treated as
                // a failure.
                if (dialogisstartup_1 == DialogResult.Cancel)
                { return true; }
                DialogResult dialogisstartup = MessageBox.Show("危险！电机即将开始转动，请确认设备和人员安全，否则请单击 取消 按钮", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (dialogisstartup == DialogResult.Cancel)
                { return true; }

                // Vector objects get p1960 = 1 for control mode 20 and 2 for mode 21, and modes of
                // 22 or more write nothing. Non-vector objects always get 1. The write result is
                // not checked.
                if (driveobjecttype == "Vector")
                {
                    /* 向传动轴发送写入报文 */

                    if (ctrlmethod == 20)
                    {
                        var ifsuccess = WriteInverterParameterInt(deviceIP, driveobjectno + 1, "1960", 0, 1); // 旋转测量
                    }

                    if (ctrlmethod == 21)
                    {
                        var ifsuccess = WriteInverterParameterInt(deviceIP, driveobjectno + 1, "1960", 0, 2); // 旋转测量
                    }
                }
                else
                {
                    var ifsuccess = WriteInverterParameterInt(deviceIP, driveobjectno + 1, "1960", 0, 1); // 旋转测量
                }
                /* 辨识开启前需要执行InfeedDriveObjectStart */
                if (infeedexist)
                {
                    standstillparaArray = InfeedDriveObjectStart(device);
                }
                else { }
                /* 电机辨识开启 */
                dynamicmodeparaArray = MotormoduleDriveObjectStart(device, driveobjectno);

                driveparameter = driveparametercombination.Find("r2");

                driveobjectstate = Convert.ToInt16((driveparameter.Value).ToString());
                // p1960 is read every second until it reads "0". A failed read throws, and the
                // catch below restores the parameters and returns false.
                if (!ReadInverterParameterInt(deviceIP, driveobjectno + 1, "1960", 0, ref deviceaddress1body4)) throw new Exception("无法读取p1960"); // 读取p1960[0]
                while (deviceaddress1body4 != "0")
                {
                    Thread.Sleep(1000);
                    if (!ReadInverterParameterInt(deviceIP, driveobjectno + 1, "1960", 0, ref deviceaddress1body4)) throw new Exception("无法读取p1960"); // 旋转测量
                }
                Thread.Sleep(2000);

                /* 检查辨识是否成功 */
                driveparameter = driveparametercombination.Find("r2131");
                if (Convert.ToInt16((driveparameter.Value).ToString()) > 0)
                {
                    MessageBox.Show("由于当前" + ((device.Items[driveobjectno]).Name) + "没有通过辨识,程序将退出调试过程，请仔细检查故障原因并处理");
                    /* 恢复电机模块参数 */
                    MotorModuleDriveObjectParameterRestrore(device, driveobjectno, dynamicmodeparaArray);
                    if (infeedexist) { InfeedDriveObjectParameterRestore(device, standstillparaArray); }
                    return false;
                }

                /* 恢复电机模块参数 */
                MotorModuleDriveObjectParameterRestrore(device, driveobjectno, dynamicmodeparaArray);
                if (infeedexist) { InfeedDriveObjectParameterRestore(device, standstillparaArray); }

                /* 第二步速度环优化 */
                if (driveobjecttype != "Vector") { return true; }
                else
                {
                    // Speed-controller optimisation runs only for vector objects and asks again
                    // for two confirmations, because the first stage has already restored the
                    // enables.
                    DialogResult dialogisstartup_2 = MessageBox.Show("请先确认传动设备是否可以正常启动, 并确认是否可以开始速度调节器的优化", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    if (dialogisstartup_2 == DialogResult.Cancel)
                    { return true; }
                    DialogResult dialogisstartup3 = MessageBox.Show("危险！电机即将开始转动，请确认设备和人员安全，否则请单击 取消 按钮", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    if (dialogisstartup3 == DialogResult.Cancel)
                    { return true; }

                    // Control mode 20 writes 3 and mode 21 writes 4; other modes write nothing in
                    // this stage.
                    if (ctrlmethod == 20)
                    {
                        var ifsuccess = WriteInverterParameterInt(deviceIP, driveobjectno + 1, "1960", 0, 3); // 速度环优化
                    }

                    if (ctrlmethod == 21)
                    {
                        var ifsuccess = WriteInverterParameterInt(deviceIP, driveobjectno + 1, "1960", 0, 4); // 速度环优化
                    }

                    /* 辨识开启前需要执行InfeedDriveObjectStart */
                    if (infeedexist)
                    {
                        // Switches the line module and the axis on again, since the first stage
                        // restored their saved values.
                        standstillparaArray = InfeedDriveObjectStart(device);
                    }
                    else { }
                    /* 电机辨识开启 */
                    dynamicmodeparaArray = MotormoduleDriveObjectStart(device, driveobjectno);

                    /*  读取r2（状态）如果是更新状态则重新读取*/
                    driveparameter = driveparametercombination.Find("r2");
                    driveobjectstate = Convert.ToInt16((driveparameter.Value).ToString());
                    while (driveobjectstate == 14)  //14为更新状态
                    {
                        Thread.Sleep(1000);
                        driveparameter = driveparametercombination.Find("r2");
                        driveobjectstate = Convert.ToInt16((driveparameter.Value).ToString());
                    }
                    // After r2 leaves 14, polls p1960 over S7 every second until it reads "0". A
                    // failed read throws and is handled by the catch below.
                    if (!ReadInverterParameterInt(deviceIP, driveobjectno + 1, "1960", 0, ref deviceaddress1body4)) throw new Exception("无法读取p1960"); // 速度环优化
                    while (deviceaddress1body4 != "0")
                    {
                        Thread.Sleep(1000);
                        if (!ReadInverterParameterInt(deviceIP, driveobjectno + 1, "1960", 0, ref deviceaddress1body4)) throw new Exception("无法读取p1960"); // 速度环优化
                    }
                    Thread.Sleep(2000);
                    /* 检查辨识是否成功 */
                    driveparameter = driveparametercombination.Find("r2131");
                    if (Convert.ToInt16((driveparameter.Value).ToString()) > 0)
                    {
                        MessageBox.Show("由于当前" + ((device.Items[driveobjectno]).Name) + "没有通过辨识,程序将退出调试过程，请仔细检查故障原因并处理");
                        /* 恢复电机模块参数 */
                        MotorModuleDriveObjectParameterRestrore(device, driveobjectno, dynamicmodeparaArray);
                        if (infeedexist) { InfeedDriveObjectParameterRestore(device, standstillparaArray); }
                        return false;
                    }

                    /* 恢复电机模块参数 */
                    MotorModuleDriveObjectParameterRestrore(device, driveobjectno, dynamicmodeparaArray);
                    if (infeedexist) { InfeedDriveObjectParameterRestore(device, standstillparaArray); }
                }
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法完成" + (device.Items[driveobjectno].Name) + "动态辨识的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                /* 恢复电机模块参数 */
                MotorModuleDriveObjectParameterRestrore(device, driveobjectno, dynamicmodeparaArray);
                if (infeedexist) { InfeedDriveObjectParameterRestore(device, standstillparaArray); }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 创建驱动对象网络属性
        /// </summary>
        /// <param name="device"></param>
        /// <param name="IPAddress"></param>
        /// <param name="Subnet"></param>
        public static Subnet CreateDriveDeviceNetworkAtrribute(Device device, string IPAddress, string Subnet)
        {
            NetworkInterface networkInterface;
            DeviceItem deviceitemInterface;
            // The network interface item is DeviceItems[1].DeviceItems[1] for a G120C-2 and
            // DeviceItems[1].DeviceItems[0] for any other device. Each network helper below
            // repeats the same choice.
            if (device.TypeIdentifier == "System:Device.G120C-2")
            {
                deviceitemInterface = device.DeviceItems[1].DeviceItems[1];
            }
            else
            {
                deviceitemInterface = device.DeviceItems[1].DeviceItems[0];
            }
            Subnet subnetresult = null;
            /* 创建网络 */
            try
            {
                networkInterface = deviceitemInterface.GetService<NetworkInterface>();
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法获得网络接口的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return subnetresult;
            }
            /* 创建网络地址 */
            try
            {
                // Sets the IP address on the first node of the interface; Nodes must not be empty,
                // or First throws into the catch.
                networkInterface.Nodes.First().SetAttribute("Address", IPAddress);
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法创建 IP 地址的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return subnetresult;
            }
            /* 子网 */
            try
            {
                // Creates a new subnet with the given name and connects the node to it. The
                // returned object is the one that later copies join.
                subnetresult = networkInterface.Nodes.First().CreateAndConnectToSubnet(Subnet);

            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法创建子网路的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return subnetresult;
            }
            return subnetresult;
        }






        /// <summary>
        /// 离线控制单元
        /// </summary>
        /// <param name="device"></param>
        public static void OfflineDriveDevice(Device device)
        {
            try
            {
                // Goes offline through the control unit's item, in the same way OnlineDriveDevice
                // goes online.
                DeviceItem targetDevice = device.Items[0].Items[0];
                OnlineProvider goofflineoption = targetDevice.GetService<OnlineProvider>();
                goofflineoption.GoOffline();
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法离线传动设备的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// 复制设备以供批量组态
        /// </summary>
        /// <param name="device"></param>
        /// <param name="intCopyDeviceNo"></param>
        /// <returns></returns>
        public static void CopyOfDevice(Device device, int intCopyDeviceNo)
        {
            MasterCopy mastercopy = null;
            Device[] deviceCopy;
            try
            {
                // Turns the device into a master copy in the project library; CreateFrom then
                // instantiates it intCopyDeviceNo times, and a count of 0 leaves only the master
                // copy.
                IMasterCopySource iasterCopySource = device;
                mastercopy = MyProject.ProjectLibrary.MasterCopyFolder.MasterCopies.Create(iasterCopySource);
                // A null master copy is reported, but copying is still attempted below.
                if (mastercopy == null)
                { MessageBox.Show("mastercopy 为空", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly); }
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("创建 mastercopy 无法成功的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                MessageBox.Show("hello" + intCopyDeviceNo);
                return;
            }
            // The created devices are kept only in this local array. Callers find them again by
            // position in MyProject.Devices.
            deviceCopy = new Device[intCopyDeviceNo];
            for (int i = 0; i < intCopyDeviceNo; i++)
            {
                try
                {
                    deviceCopy[i] = MyProject.Devices.CreateFrom(mastercopy);                    //创建设备,创建的数量是循环的数量
                }
                catch (System.Exception exception)
                {
                    MessageBox.Show("拷贝设备无法成功的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    // The first failed copy stops the loop, and the copies already made stay in
                    // the project.
                    break;
                }
            }
        }

        /// <summary>
        /// 创建IP地址的字符串数组
        /// </summary>
        /// <param name="DeviceNo"></param>
        /// <param name="IPAddress"></param>
        public static void CreateIPAddressArray(int DeviceNo, string IPAddress)
        {
            int length = IPAddress.Length;
            int point = 0;
            int iPaddress = 0;
            strIPAddress[0] = IPAddress;
            // For each i from 1, the number after the third dot of entry 0 is increased by i. With
            // a base ending in .10 and DeviceNo 3, entries 1 and 2 end in .11 and .12. An address
            // with fewer than three dots leaves lastNumber empty, and Convert.ToInt16 then throws.
            for (int i = 1; i < DeviceNo; i++)
            {
                /* 顺序创建IP地址 */
                point = 0;
                length = strIPAddress[0].Length;
                string lastNumber = "";
                string strIPAddressbody = "";
                for (int j = 0; j < length; j++)
                {
                    if (strIPAddress[0].Substring(j, 1) == ".") { point++; }
                    if (point == 3)
                    {
                        lastNumber = strIPAddress[0].Substring(j + 1, length - j - 1);
                        strIPAddressbody = strIPAddress[0].Substring(0, j + 1);
                        break;
                    }
                }
                iPaddress = Convert.ToInt16(lastNumber);
                iPaddress = iPaddress + i;
                strIPAddress[i] = strIPAddressbody + Convert.ToString(iPaddress);
            }
        }

        /// <summary>
        /// 设置驱动设备网络属性
        /// </summary>
        /// <param name="device"></param>
        /// <param name="IPAddress"></param>
        /// <param name="Subnet01"></param>
        public static void SetDriveDeviceNetworkAtrribute(Device device, string IPAddress, Subnet Subnet01)
        {
            NetworkInterface networkInterface;
            DeviceItem deviceitemInterface;
            if (device.TypeIdentifier == "System:Device.G120C-2")
            {
                deviceitemInterface = device.DeviceItems[1].DeviceItems[1];
            }
            else
            {
                deviceitemInterface = device.DeviceItems[1].DeviceItems[0];
            }
            try
            {
                networkInterface = deviceitemInterface.GetService<NetworkInterface>();
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法获得网络接口的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
            try
            {
                // Uses the same interface choice as creation, but the node joins an existing
                // Subnet object instead of creating one, so copies share the original's subnet.
                networkInterface.Nodes.First().SetAttribute("Address", IPAddress);
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法设置 IP 地址的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
            try
            {
                // Each failure is reported and ends the method, so later steps are skipped without
                // notice to the caller.
                networkInterface.Nodes.First().ConnectToSubnet(Subnet01);
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法连接子网路的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
        }
        /// <summary>
        /// 获取设备IP地址
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static string GetDriveDeviceIPAddress(Device device)
        {
            NetworkInterface networkInterface;
            DeviceItem deviceitemInterface;
            if (device.TypeIdentifier == "System:Device.G120C-2")
            {
                deviceitemInterface = device.DeviceItems[1].DeviceItems[1];
            }
            else
            {
                deviceitemInterface = device.DeviceItems[1].DeviceItems[0];
            }
            try
            {
                networkInterface = deviceitemInterface.GetService<NetworkInterface>();
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法获得网络接口的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }
            try
            {
                string address_result;
                // Reads the Address attribute of the first node. Any failure returns null after a
                // message.
                object address = networkInterface.Nodes.First().GetAttribute("Address");

                address_result = address.ToString();
                return address_result;
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法设置 IP 地址的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }

        }

        /// <summary>
        /// 获取设备子网
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static Subnet GetDriveDeviceSubnet(Device device)
        {
            NetworkInterface networkInterface;
            DeviceItem deviceitemInterface;
            if (device.TypeIdentifier == "System:Device.G120C-2")
            {
                deviceitemInterface = device.DeviceItems[1].DeviceItems[1];
            }
            else
            {
                deviceitemInterface = device.DeviceItems[1].DeviceItems[0];
            }
            try
            {
                networkInterface = deviceitemInterface.GetService<NetworkInterface>();
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法获得网络接口的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }
            try
            {
                Subnet subnetresult;
                // A node without a connected subnet throws on Name, so the catch returns null
                // after a message.
                string subnetname = networkInterface.Nodes.First().ConnectedSubnet.Name;

                subnetresult = networkInterface.Nodes.First().ConnectedSubnet;
                return subnetresult;
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法获取网络名称的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }
        }

        /// <summary>
        /// 获取设备子网名称
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static string strGetDriveDeviceSubnet(Device device)
        {
            NetworkInterface networkInterface;
            DeviceItem deviceitemInterface;
            if (device.TypeIdentifier == "System:Device.G120C-2")
            {
                deviceitemInterface = device.DeviceItems[1].DeviceItems[1];
            }
            else
            {
                deviceitemInterface = device.DeviceItems[1].DeviceItems[0];
            }

            try
            {
                networkInterface = deviceitemInterface.GetService<NetworkInterface>();
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法获得网络接口的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }
            try
            {
                string subnetname;
                // Same lookup, but returns the subnet's name, which DownloadDriveDevice uses to
                // find the configuration subnet.
                subnetname = networkInterface.Nodes.First().ConnectedSubnet.Name;
                return subnetname;
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法获取网络名称的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return null;
            }
        }

        /// <summary>
        /// 导出设备文件
        /// </summary>
        /// <param name="device"></param>
        /// <param name="exportfilepath"></param>
        /// <param name="logfilepath"></param>
        public static void ExportDevice(Device device, System.IO.FileInfo exportfilepath, System.IO.FileInfo logfilepath)
        {
            // Exports the device as AML with a log file through MyProject's CaxProvider. Missing
            // inputs are reported and skipped, and export exceptions are caught and reported.
            CaxProvider caxProvider = MyProject.GetService<CaxProvider>();
            if (caxProvider == null) { MessageBox.Show("无法创建导入/导出对象", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly); }
            else if (exportfilepath == null) { MessageBox.Show("无法创建导出文件"); }
            else if (logfilepath == null) { MessageBox.Show("无法创建导出文件的 log 文件", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly); }
            else
            {
                try
                {
                    caxProvider.Export(device, exportfilepath, logfilepath);
                }
                catch (System.Exception exception)
                {
                    MessageBox.Show("无法导出传动设备的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
        }

        /// <summary>
        /// 导入设备文件
        /// </summary>
        /// <param name="importfilepath"></param>
        /// <param name="logfilepath"></param>
        public static void ImportDevice(System.IO.FileInfo importfilepath, System.IO.FileInfo logfilepath)
        {
            CaxProvider caxProvider = MyProject.GetService<CaxProvider>();
            if (caxProvider == null) { MessageBox.Show("无法创建导入/导出对象", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly); }
            else if (importfilepath == null) { MessageBox.Show("无法创建导入文件", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly); }
            else if (logfilepath == null) { MessageBox.Show("无法创建导入文件的 log 文件", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly); }
            else
            {
                try
                {
                    // Imports with CaxImportOptions.None into MyProject; exceptions are caught and
                    // reported.
                    caxProvider.Import(importfilepath, logfilepath, CaxImportOptions.None);
                }
                catch (System.Exception exception)
                {
                    MessageBox.Show("无法导入传动设备的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
        }

        /// <summary>
        /// 保存项目
        /// </summary>
        /// <param name="project"></param>
        public static void SaveProject(Project project)
        {
            try
            {
                // Failures are reported only; the caller continues as if the save had succeeded.
                project.Save();
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("项目无法保存的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// 关闭项目
        /// </summary>
        public static void CloseMyProject()
        {
            try
            {
                // Closes MyProject; a null project is caught like any other exception and
                // reported.
                MyProject.Close();
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法关闭项目的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }
        /// <summary>判断网卡名字是否在符合项目中</summary>
        private static bool JudgeInterface(string ifName)
        {
            Boolean match_1 = false;
            Boolean match_2 = false;
            // Returns true when ifName equals any of the four fixed entries. Once match_1 becomes
            // true it stays true, and match_2 takes that value.
            List<string> Interface_List = new List<string>();
            Interface_List.Add("PROFINET ½Ó¿Ú_1");
            Interface_List.Add("PROFINET ½Ó¿Ú");   //可以增加支持的网卡类型
            Interface_List.Add("PROFINET interface_1");
            Interface_List.Add("PROFINET interface");
            foreach (var Ifname1 in Interface_List)
            {
                if (ifName == Ifname1) { match_1 = true; }
                match_2 |= match_1;
            }
            return match_2;
        }
        /// <summary>
        /// 预下载函数
        /// </summary>
        /// <param name="configuration">下载配置</param>
        public static void PreDownload(DownloadConfiguration configuration)
        {
            Console.WriteLine(configuration.Message);
            // Only the drive download check configuration is acted on, by setting Checked; every
            // configuration message is written to the console.
            var driveDownloadCheckConfiguration = configuration as StartDriveDownloadCheckConfiguration;
            if (driveDownloadCheckConfiguration != null)
            {
                driveDownloadCheckConfiguration.Checked = true;
            }
        }
        /// <summary>
        /// 传动单元下载后函数
        /// </summary>
        /// <param name="configuration">下载配置</param>
        public static void PostDownload(DownloadConfiguration configuration)
        {
            // Logs each post-download configuration message to the console; nothing is confirmed.
            Console.WriteLine(configuration.Message);
        }
        /// <summary>
        /// 配置动力单元对应的电机数据
        /// </summary>
        /// <param name="device">设备</param>
        /// <param name="devicetype">设备类型，以判断是S120或G120设备</param>
        /// <param name="noofdriveobject">传动对象索引</param>
        /// <returns></returns>
        public static bool SetDrvieObjectMotorConfiguration(Device device, int devicetype, int noofdriveobject)
        {
            DriveObject driveobject = CreateOfflineDriveObject(device, devicetype, noofdriveobject);
            MessageBox.Show((((device.Items[2]).Name).ToString()));
            HardwareProjection hardwareprojection = driveobject.GetService<DriveFunctionInterface>().HardwareProjection;
            MotorConfiguration motorconfiguration = hardwareprojection.GetCurrentMotorConfiguration((ushort)0);

            // Fills the required entries of motor configuration 0 by parameter number with fixed
            // values: 304 gets 380, 305 gets 200, 307 gets 100, 308 gets 0.85, 310 gets 50, 311
            // gets 1350 and 335 gets 0. Entries 306 and 309 keep their values, and optional entry
            // 340 is set to 1.
            motorconfiguration.RequiredConfigurationEntries.ToList().ForEach(ce =>
            {
                switch (ce.Number)
                {
                    case 304:                                               // Moto_nom_ Vol
                        ce.Value = 380;
                        break;
                    case 305:                                               // Moto_nom_Cur
                        ce.Value = 200;
                        break;
                    case 307:                                               // Moto_nom_Power
                        ce.Value = 100;
                        break;
                    case 308:                                               // Moto_nom_cos
                        ce.Value = 0.85;
                        break;
                    case 306:
                        break;
                    case 309:
                        break;
                    case 310:                                               // Moto_nom_Freq
                        ce.Value = 50;
                        break;
                    case 311:                                               // Moto_nom_Spe
                        ce.Value = 1350;
                        break;
                    case 335:
                        ce.Value = 0;
                        break;
                }
            });
            motorconfiguration.OptionalConfigurationEntries.ToList().ForEach(ce =>
            {
                switch (ce.Number)
                {
                    case (340):
                        ce.Value = 1;
                        break;
                }
            });
            bool motorupdatecorrect = false;

            return motorupdatecorrect;
        }

        /// <summary>
        /// 配置逆变单元对应的编码器
        /// </summary>
        /// <param name="g120_0">设备</param>
        /// <param name="typeofdriveobject">设备类型</param>
        /// <param name="noofdriveobject">传动对象索引</param>
        /// <returns></returns>
        public static bool SetDrvieObjectEncoderConfiguration(SINAMICS_Drive g120_0, int typeofdriveobject, int noofdriveobject)
        {
            uint fineres_0;
            bool ifSetEncoderOk = true;
            DriveObject driveobject = CreateOfflineDriveObject(g120_0.MyDrive, typeofdriveobject, noofdriveobject);
            HardwareProjection hardwareprojection = driveobject.GetService<DriveFunctionInterface>().HardwareProjection;
            EncoderInterface encoderinterface = EncoderInterface.HTL;
            EncoderType encodertype = EncoderType.IncrementalEncoder;
            uint voltage_24V = 0;
            uint voltage_5V = 0;
            uint pulses_0 = 0;
            uint polar_0 = 0;
            uint zm_0 = 0;
            uint speedinvert_0 = 0;
            // Each text field is validated in turn, and every invalid one shows its own message
            // before the single false return, so the user sees all problems together. "24V" sets
            // the 24 V flag and clears the 5 V flag, and "5V" does the reverse.
            if (g120_0.encoderVoltage == "24V") { voltage_24V = 1; voltage_5V = 0; }
            else if (g120_0.encoderVoltage == "5V") { voltage_24V = 0; voltage_5V = 1; }
            else { ifSetEncoderOk = false; MessageBox.Show("编码器供电电压参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly); }
            bool convertSuccessful = UInt32.TryParse(g120_0.encoderPulses, out pulses_0);
            if (convertSuccessful == false) { ifSetEncoderOk = false; MessageBox.Show("编码器每转脉冲数参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly); }
            if (g120_0.encoderPolar == "Unipolar") { polar_0 = 0; }
            else if (g120_0.encoderPolar == "Bipolar") { polar_0 = 1; }
            else { ifSetEncoderOk = false; MessageBox.Show("编码器极性参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly); }
            if (g120_0.encoderZeroMark == "是") { zm_0 = 1; }
            else if (g120_0.encoderZeroMark == "否") { zm_0 = 0; }
            else { ifSetEncoderOk = false; MessageBox.Show("编码器零脉冲参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly); }
            convertSuccessful = UInt32.TryParse(g120_0.encoderFineRes, out fineres_0);
            if (convertSuccessful == false) { ifSetEncoderOk = false; MessageBox.Show("编码器细分精度参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly); }
            if (g120_0.encoderSpeedInvert == "是") { speedinvert_0 = 1; }
            else if (g120_0.encoderSpeedInvert == "否") { speedinvert_0 = 0; }
            else { ifSetEncoderOk = false; MessageBox.Show("编码器转速实际值取反参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly); }
            /* 编码器工艺对象 */
            if (ifSetEncoderOk == false) { return ifSetEncoderOk; }
            try
            {
                // The interface, type, incremental flag and rotary flag are fixed here for encoder
                // 1; an exception returns false after a message.
                ifSetEncoderOk = hardwareprojection.SetEncoder(encoderinterface, encodertype, AbsoluteIncrementalFlag.IncrementalEncoder, RotaryLinearFlag.RotaryEncoder, 1);
            }
            catch (System.Exception exception)
            {
                MessageBox.Show("无法设置编码器的属性：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }
            /* 编码器参数设置 */
            EncoderConfiguration encoderconfiguration = hardwareprojection.GetCurrentEncoderConfiguration(1);
            // Entries are matched by name, including bit suffixes. p408 and p425 both take the
            // pulse count, p418 takes the fine resolution, p419 a fixed 9, and p410.0 the
            // speed-invert flag.
            encoderconfiguration.RequiredConfigurationEntries.ToList().ForEach(ce =>
            {
                switch (ce.Name)
                {
                    case "p408": ce.Value = pulses_0; break;
                    case "p405.0": ce.Value = polar_0; break;
                    case "p405.2": ce.Value = 0; break;                     // 备选
                    case "p404.20": ce.Value = voltage_5V; break;
                    case "p404.21": ce.Value = voltage_24V; break;
                    case "p404.22": ce.Value = 0; break;
                    case "p404.12": ce.Value = zm_0; break;
                    case "p404.13": ce.Value = 0; break;                    // 备选
                    case "p404.14": ce.Value = 0; break;
                    case "p425": ce.Value = pulses_0; break;
                    case "p432": ce.Value = 1; break;                       // 备选
                    case "p433": ce.Value = 1; break;                       // 备选
                    case "p418": ce.Value = fineres_0; break;
                    case "p419": ce.Value = 9; break;
                    case "p410.0": ce.Value = speedinvert_0; break;          //对转速实际值进行取反
                    case "p410.1": ce.Value = 0; break;                     // 备选
                }
            });
            //项目中的编码器相关测量数据适合于编码器的固件
            ifSetEncoderOk = hardwareprojection.ProjectEncoderConfiguration(encoderconfiguration, 1);
            // Returns the result of projecting the filled configuration onto encoder 1.
            return ifSetEncoderOk;
        }

        /// <summary>
        /// 启动将动力单元参数，从Ram到Rom中
        /// </summary>
        /// <param name="device">设备</param>
        /// <param name="driveobjectno">传动对象索引</param>
        /// <returns></returns>
        public static void OnlineDriveObjectCopyRamToRom(Device device, int driveobjectno)
        {
            // The item index only chooses which online object issues the command. The call copies
            // all drive objects of the device, so each per-object call in the download loop
            // repeats the same device-wide copy.
            OnlineDriveObject driveobject = device.Items[driveobjectno].GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];
            DriveDomainFunctions drivedomainfunctions = driveobject.GetService<OnlineDriveFunctionInterface>().DriveDomainFunctions;           //Perform the ram to rom copy of all driveobjects in the drive if its parameters have been changed.
            try
            {
                drivedomainfunctions.PerformRAMtoROMCopyAllDriveObject();

            }//try
            catch (System.Exception exception)
            {

                MessageBox.Show("无法执行 CopyRamtoRom 的原因：" + exception.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }

        }//onlinedriveobjectcopyramrom方法

        /// <summary>
        /// 检查是否存在S120_Device_List.xlsx，如不存在就从安装目录复制一个
        /// </summary>
        public static void checkforFile(string rtPath, string tpDir)
        {
            // A missing root folder is created and the template is copied from tpDir. An existing
            // folder gets the template only when the file is missing at the fixed path. Copy is
            // called with overwrite false, so a filled-in list is never replaced, and a missing
            // template throws to the caller.
            if (!Directory.Exists(rtPath))
            {
                Directory.CreateDirectory(rtPath);
                string fileName = "S120_Device_List.xlsx";
                string sourcePath = tpDir;
                string targetPath = rootPath;
                string sourceFile = Path.Combine(sourcePath, fileName);
                string destFile = Path.Combine(targetPath, fileName);
                File.Copy(sourceFile, destFile, false);
            }
            else
            {
                if (System.IO.File.Exists("C:\\Siemens Drive\\S120_Device_List.xlsx"))
                { }
                else
                {
                    string fileName = "S120_Device_List.xlsx";
                    string sourcePath = tpDir;
                    string targetPath = rtPath;
                    string sourceFile = Path.Combine(sourcePath, fileName);
                    string destFile = Path.Combine(targetPath, fileName);
                    File.Copy(sourceFile, destFile, false);
                }
            }
        }

        /// <summary>
        /// 上传函数
        /// </summary>
        /// <param name="device">控制单元</param>
        /// <param name="IPAddress">IP地址</param>
        /// <param name="Subnet">子网络名称</param>
        public static void UpLoadDriveDevice(Device device, string IPAddress, string Subnet)
        {

            // Follows DownloadDriveDevice's lookup of PN/IE mode, first interface, subnet name and
            // address, then uploads the station. Nothing is caught, so a missing entry throws to
            // the caller.
            DeviceItem targetDevice = device.Items[0].Items[0];
            StationUploadProvider upload = targetDevice.GetService<StationUploadProvider>();
            UploadConfigurationDelegate preUpload = new UploadConfigurationDelegate(PreUpload);
            ConnectionConfiguration configuration = null;
            configuration = upload.Configuration;                                                                   // get mode and pcinterface and subnet and address
            ConfigurationMode mode = configuration.Modes.Find("PN/IE");
            ConfigurationPcInterface pcInterface = mode.PcInterfaces[0];//one interface
            ConfigurationSubnet configurationsubnet = pcInterface.Subnets.Find(Subnet);
            ConfigurationAddress address = configurationsubnet.Addresses.Find(IPAddress);
            upload.StationUpload(address, preUpload);

        }

        /// <summary>
        /// 预上载函数
        /// </summary>
        /// <param name="configuration">上载配置</param>
        public static void PreUpload(UploadConfiguration configuration)
        {
            Console.WriteLine(configuration.Message);
        }

        /// <summary>
        /// 确定设备是否在线
        /// </summary>
        public static void DetermineOnlineStateOfAllProjectDevices(Project project)
        {
            // Shows the name of each top-level device item that offers no StationUploadProvider;
            // items that have one are not reported.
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
        private static void Form1_Load(object sender, EventArgs e)
        {
            // Runs the same template check as the start of S120OneButtonTuning.
            DirectoryInfo parentPath = Directory.GetParent(Environment.CurrentDirectory);    //获取当前项目（软件安装）目录上层目录的DirectoryInfo类
            checkforFile(rootPath, parentPath.FullName);
        }



        /// <summary>
        /// 编码器产品型号转换
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static string EncoderMLFBTransfer(string x)
        {
            String feedbackMLFB = null;
            // Maps a numeric encoder code from the sheet to a fixed identifier string. "9999" and
            // the five-digit codes 99991 to 99996 each select the ".9999" entry of a different
            // family, and any other code returns null, which means no encoder is plugged.
            switch (x)
            {
                case "3001":
                    feedbackMLFB = "XExxxxx - xxxxx - xxxx//HTL_TTL.3001";
                    break;
                case "3002":
                    feedbackMLFB = "XExxxxx - xxxxx - xxxx//HTL_TTL.3002";
                    break;
                case "3003":
                    feedbackMLFB = "XExxxxx - xxxxx - xxxx//HTL_TTL.3003";
                    break;
                case "3005":
                    feedbackMLFB = "XExxxxx - xxxxx - xxxx//HTL_TTL.3005";
                    break;
                case "3006":
                    feedbackMLFB = "XExxxxx - xxxxx - xxxx//HTL_TTL.3006";
                    break;
                case "3007":
                    feedbackMLFB = "XExxxxx - xxxxx - xxxx//HTL_TTL.3007";
                    break;
                case "3008":
                    feedbackMLFB = "XExxxxx - xxxxx - xxxx//HTL_TTL.3008";
                    break;
                case "3009":
                    feedbackMLFB = "XExxxxx - xxxxx - xxxx//HTL_TTL.3009";
                    break;
                case "3011":
                    feedbackMLFB = "XExxxxx - xxxxx - xxxx//HTL_TTL.3011";
                    break;
                case "3020":
                    feedbackMLFB = "XExxxxx - xxxxx - xxxx//HTL_TTL.3020";
                    break;
                case "3109":
                    feedbackMLFB = "XExxxxx - xxxxx - xxxx//HTL_TTL.3109";
                    break;
                case "9999":
                    feedbackMLFB = "XExxxxx - xxxxx - xxxx//HTL_TTL.9999";
                    break;
                case "2001":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS.2001";
                    break;
                case "2002":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS.2002";
                    break;
                case "2003":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS.2003";
                    break;
                case "2004":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS.2004";
                    break;
                case "2005":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS.2005";
                    break;
                case "2006":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS.2006";
                    break;
                case "2007":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS.2007";
                    break;
                case "2008":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS.2008";
                    break;
                case "2010":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS.2010";
                    break;
                case "2110":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS.2110";
                    break;
                case "2111":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS.2111";
                    break;
                case "2112":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS.2112";
                    break;
                case "99996":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS.9999";
                    break;
                case "3081":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SSI.3081";
                    break;
                case "3082":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SSI.3082";
                    break;
                case "99995":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SSI.9999";
                    break;
                case "2081":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS_+_SSI.2081";
                    break;
                case "2082":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS_+_SSI.2082";
                    break;
                case "2083":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS_+_SSI.2083";
                    break;
                case "2084":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS_+_SSI.2084";
                    break;
                case "99994":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//SIN_COS_+_SSI.9999";
                    break;
                case "3088":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//HTL_TTL+SSI.3088";
                    break;
                case "3090":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//HTL_TTL+SSI.3090";
                    break;
                case "99993":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//HTL_TTL+SSI.9999";
                    break;
                case "2051":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//EnDat_2.1.2051";
                    break;
                case "2052":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//EnDat_2.1.2052";
                    break;
                case "2053":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//EnDat_2.1.2053";
                    break;
                case "2054":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//EnDat_2.1.2054";
                    break;
                case "2055":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//EnDat_2.1.2055";
                    break;
                case "2151":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//EnDat_2.1.2151";
                    break;
                case "99992":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//EnDat_2.1.9999";
                    break;
                case "1001":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//Resolver.1001";
                    break;
                case "1002":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//Resolver.1002";
                    break;
                case "1003":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//Resolver.1003";
                    break;
                case "1004":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//Resolver.1004";
                    break;
                case "99991":
                    feedbackMLFB = "XExxxxx-xxxxx-xxxx//Resolver.9999";
                    break;

            }
            return feedbackMLFB;
        }//EncoderMLFBTransfer

        /// <summary>
        /// 插入自定义电机
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static string UserDefinedMotorMLFB(string x)
        {
            String MotorMLFB = null;
            // Codes "1", "2", "5" and "8" select a motor-data-input identifier; any other text,
            // including an empty cell, returns null.
            switch (x)
            {
                case "1":
                    MotorMLFB = "XMxxxxx-xxxxx-xxxx//Motor data input-Induction motors";
                    break;
                case "2":
                    MotorMLFB = "XMxxxxx-xxxxx-xxxx//Motor data input-Synchronous motors";
                    break;
                case "5":
                    MotorMLFB = "XMxxxxx-xxxxx-xxxx//Motor data input-Separately excited synchronous motors";
                    break;
                case "8":
                    MotorMLFB = "XMxxxxx-xxxxx-xxxx//Motor data input-Reluctance motors";
                    break;
            }
            return MotorMLFB;
        }

        /// <summary>
        /// 向逆变器写入一个浮点参数
        /// </summary>
        /// <param name="deviceIpAddress">设备IP地址</param>
        /// <param name="driveobjectno">传动对象编号</param>
        /// <param name="parameternumber">参数号</param>
        /// <param name="paraindex">参数索引</param>
        /// <param name="parametervalue">参数数值</param>
        /// <returns></returns>
        public bool WriteInverterParameterFloat(string deviceIpAddress, int driveobjectno, string parameternumber, int paraindex, float parametervalue)
        {
            int comresult;
            bool ifsuccess = false;
            /* 建立Profinet建立标签通信对象 */
            S7Client S7Driveclient = new S7Client();
            // Connects with rack 0 and slot 0 for this single write and disconnects afterwards, so
            // every call opens and closes its own connection.
            comresult = S7Driveclient.ConnectTo(deviceIpAddress, 0, 0);
            if (comresult != Sharp7.S7Consts.errOK)
            {
                MessageBox.Show("没有连接到设备");
                return false;
            }
            else
            {
                //* 创建多变量处理对象
                S7MultiVar S7ItemVar = new S7MultiVar(S7Driveclient);
                //* 创建写PLC缓冲变量
                byte[] buffer = new byte[4];
                // Encodes the float as a 4-byte S7 REAL in big-endian byte order.
                S7.SetRealAt(buffer, 0, parametervalue);
                int paranumber = Convert.ToInt32(parameternumber);
                // Addresses the parameter as data block paranumber, starting at byte driveobjectno
                // × 1024 + paraindex, with a length of 4 bytes. For example, p305 index 0 on
                // object 3 is DB 305 from byte 3072.
                S7ItemVar.Add(Sharp7.S7Consts.S7AreaDB, Sharp7.S7Consts.S7WLByte, paranumber, driveobjectno * 1024 + paraindex, 4, ref buffer);
                /* 写PLC数据 */
                comresult = S7ItemVar.Write();
                // Success is taken from the item's result code; a failed disconnect only shows a
                // message and does not change the return value.
                if (S7ItemVar.Results[0] == Sharp7.S7Consts.errOK) { ifsuccess = true; }
                else { ifsuccess = false; }
                /* 断开设备连接 */
                comresult = S7Driveclient.Disconnect();
                if (comresult != Sharp7.S7Consts.errOK)
                {
                    MessageBox.Show("无法断开设备");
                }
                return ifsuccess;
            }
        }

        /// <summary>
        /// 向逆变器写入一个整数参数
        /// </summary>
        /// <param name="deviceIpAddress">设备IP地址</param>
        /// <param name="driveobjectno">传动对象编号</param>
        /// <param name="parameternumber">参数号</param>
        /// <param name="paraindex">参数索引</param>
        /// <param name="parametervalue">参数数值</param>
        /// <returns></returns>
        public bool WriteInverterParameterInt(string deviceIpAddress, int driveobjectno, string parameternumber, int paraindex, Int16 parametervalue)
        {
            int comresult;
            bool ifsuccess = false;
            /* 建立Profinet建立标签通信对象 */
            S7Client S7Driveclient = new S7Client();
            comresult = S7Driveclient.ConnectTo(deviceIpAddress, 0, 0);
            if (comresult != Sharp7.S7Consts.errOK)
            {
                MessageBox.Show("没有连接到设备");
                return false;
            }
            else
            {
                /* 创建多变量处理对象 */
                S7MultiVar S7ItemVar = new S7MultiVar(S7Driveclient);
                /* 创建写PLC缓冲变量 */
                byte[] buffer = new byte[2];
                // Two bytes in S7 big-endian order, so the value must fit in Int16; callers write
                // small codes such as p10 0 or 1 and p1960 1 to 4.
                S7.SetIntAt(buffer, 0, parametervalue);
                int paranumber = Convert.ToInt32(parameternumber);
                // Uses the same addressing as the float write, with a length of 2 bytes.
                S7ItemVar.Add(Sharp7.S7Consts.S7AreaDB, Sharp7.S7Consts.S7WLByte, paranumber, driveobjectno * 1024 + paraindex, 2, ref buffer);
                /* 写PLC数据 */
                comresult = S7ItemVar.Write();
                if (S7ItemVar.Results[0] == Sharp7.S7Consts.errOK) { ifsuccess = true; }
                else { ifsuccess = false; }
                /* 断开设备连接 */
                comresult = S7Driveclient.Disconnect();
                if (comresult != Sharp7.S7Consts.errOK)
                {
                    MessageBox.Show("无法断开设备");
                }
                return ifsuccess;
            }
        }

        /// <summary>
        /// 向逆变器写入一个BICO参数
        /// </summary>
        /// <param name="deviceIpAddress"></param>
        /// <param name="driveobjectno"></param>
        /// <param name="parameternumber"></param>
        /// <param name="paraindex"></param>
        /// <param name="parametervalue"></param>
        /// <returns></returns>
        public bool WriteInverterParameterBICO(string deviceIpAddress, int driveobjectno, string parameternumber, int paraindex, uint parametervalue)
        {

            int comresult;
            bool ifsuccess = false;
            /* 建立Profinet建立标签通信对象 */
            S7Client S7Driveclient = new S7Client();
            comresult = S7Driveclient.ConnectTo(deviceIpAddress, 0, 0);
            if (comresult != Sharp7.S7Consts.errOK)
            {
                MessageBox.Show("没有连接到设备");
                return false;
            }
            else
            {
                //* 创建多变量处理对象
                S7MultiVar S7ItemVar = new S7MultiVar(S7Driveclient);
                //* 创建写PLC缓冲变量
                byte[] buffer = new byte[4];
                // Written as an unsigned 32-bit double word in big-endian order; callers pass
                // 0x00010000 or 0.
                S7.SetDWordAt(buffer, 0, parametervalue);
                int paranumber = Convert.ToInt32(parameternumber);
                S7ItemVar.Add(Sharp7.S7Consts.S7AreaDB, Sharp7.S7Consts.S7WLByte, paranumber, driveobjectno * 1024 + paraindex, 4, ref buffer);
                /* 写PLC数据 */
                comresult = S7ItemVar.Write();
                if (S7ItemVar.Results[0] == Sharp7.S7Consts.errOK) { ifsuccess = true; }
                else { ifsuccess = false; }
                /* 断开设备连接 */
                comresult = S7Driveclient.Disconnect();
                if (comresult != Sharp7.S7Consts.errOK)
                {
                    MessageBox.Show("无法断开设备");
                }
                return ifsuccess;
            }

        }
        /// <summary>
        /// 读取指定逆变模块的参数
        /// </summary>
        /// <param name="deviceIpAddress"></param>
        /// <param name="driveobjectno"></param>
        /// <param name="parameternumber"></param>
        /// <param name="paraindex"></param>
        /// <param name="ReadValue2"></param>
        /// <returns></returns>
        public bool ReadInverterParameterInt(string deviceIpAddress, int driveobjectno, string parameternumber, int paraindex, ref string ReadValue2)
        {
            int comresult;
            bool ifsuccess = false;
            // Cleared first, so a failed connection or read leaves null.
            ReadValue2 = null;
            /* 建立读PLC缓冲变量 */
            byte[] parameterdata = new byte[4];
            /* 建立Profinet建立标签通信对象 */
            S7Client S7Driveclient = new S7Client();
            comresult = S7Driveclient.ConnectTo(deviceIpAddress, 0, 0);
            if (comresult != Sharp7.S7Consts.errOK)
            {
                MessageBox.Show("没有连接到设备");
                return false;
            }
            else
            {
                //* 创建多变量处理对象
                S7MultiVar S7ItemVar = new S7MultiVar(S7Driveclient);
                //* 创建读PLC缓冲变量
                int paranumber = Convert.ToInt32(parameternumber);
                // Reads 4 bytes at the same address scheme the writes use.
                S7ItemVar.Add(Sharp7.S7Consts.S7AreaDB, Sharp7.S7Consts.S7WLByte, paranumber, driveobjectno * 1024 + paraindex, 4, ref parameterdata);
                /* 读取PLC数据 */
                comresult = S7ItemVar.Read();
                // On success the four bytes are read as a signed 32-bit integer and returned as
                // decimal text, which is why callers compare against "0".
                if (S7ItemVar.Results[0] == Sharp7.S7Consts.errOK)
                {
                    /* 读取PLC数据 */
                    ReadValue2 = (S7.GetDIntAt(parameterdata, 0)).ToString();
                    ifsuccess = true;
                }
                else
                {
                    ifsuccess = false;
                }
                /* 断开设备连接 */
                comresult = S7Driveclient.Disconnect();
                if (comresult != Sharp7.S7Consts.errOK)
                {
                    MessageBox.Show("无法断开设备");
                }
                return ifsuccess;
            }
        }

        /// <summary>
        /// 自定义电机参数
        /// </summary>
        /// <param name="deviceIP"></param>
        /// <param name="device"></param>
        /// <param name="driveobjectno"></param>
        /// <returns></returns>
        public bool OnlineUserDefinedMotorData(string deviceIP, Device device, int driveobjectno, float P304, float P305, float P307, float P308, float P310, float P311)
        {
            OnlineDriveObject onlinedriveobject = device.Items[driveobjectno].GetService<OnlineDriveObjectContainer>().OnlineDriveObjects[0];
            int controlinversion = 0;
            bool cheked = false;
            // Writes p864 over S7 first. The motor data are then written while p10 is 1, and p10
            // is set back to 0 after a 2 s pause.
            bool BICOok = WriteInverterParameterBICO(deviceIP, driveobjectno + 1, "864", 0, 0x00010000); //0x00010000  帧内控制和状态的切换
            bool P10Set = WriteInverterParameterInt(deviceIP, driveobjectno + 1, "10", 0, 1);

            bool Moto_nom_VolOK = WriteInverterParameterFloat(deviceIP, driveobjectno + 1, "304", 0, P304);
            bool Moto_nom_CurOK = WriteInverterParameterFloat(deviceIP, driveobjectno + 1, "305", 0, P305);
            bool Moto_nom_CpowOK = WriteInverterParameterFloat(deviceIP, driveobjectno + 1, "307", 0, P307);
            bool Moto_nom_cosOK = WriteInverterParameterFloat(deviceIP, driveobjectno + 1, "308", 0, P308);
            bool Moto_nom_SpeOK = WriteInverterParameterFloat(deviceIP, driveobjectno + 1, "310", 0, P310);
            bool Moto_nom_FreqOK = WriteInverterParameterFloat(deviceIP, driveobjectno + 1, "311", 0, P311);
            bool IDRunOk = WriteInverterParameterInt(deviceIP, driveobjectno + 1, "340", 0, 1);

            System.Threading.Thread.Sleep(2000);
            bool P10Run = WriteInverterParameterInt(deviceIP, driveobjectno + 1, "10", 0, 0);

            // Uses non-short-circuit &, so every write has already run regardless of earlier
            // failures, and the result is true only when all ten succeeded.
            cheked = BICOok & P10Set & Moto_nom_VolOK & Moto_nom_CurOK & Moto_nom_CpowOK & Moto_nom_cosOK & Moto_nom_SpeOK & Moto_nom_FreqOK & IDRunOk & P10Run;

            return cheked;
        }
    }
}
