using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Siemens.Engineering;
using Siemens.Engineering.Cax;
using Siemens.Engineering.HW;
using Siemens.Engineering.Library.MasterCopies;
using S120 = InverterEdge.S120_Commissioning;

namespace Drive_S210
{
    /// <summary>
    /// S210 一键调试. Runs on the main window's worker thread, so every message box uses
    /// DefaultDesktopOnly. The network, telegram, parameter, download and online steps are the
    /// static helpers of S120_Commissioning; the project itself is kept here, because those
    /// helpers keep theirs private.
    /// </summary>
    public class S210DAL
    {
        private const string rootPath = @"C:\Siemens Drive";
        private const string projectName = "01_S210_OneButton_Config_Commissioning";

        /// <summary>
        /// Reads S210_Device_List.xlsx (column 1, rows 0–6: name, count, subnet, address, order
        /// number, firmware, telegram; parameter names and values in columns 0 and 1 from row 7
        /// to the first blank name). A new project gets one S210 built from the sheet; an existing
        /// one (path from the file dialog) must hold an S210 as its first device, and only the
        /// device count is taken from the sheet. Then, as the user confirms: download, online,
        /// RAM to ROM, offline, copies with the next addresses and their downloads. The device is
        /// exported and the project saved. Every refusal shows a message and returns false.
        /// </summary>
        public bool BeginCreatS210(bool isNewProject, string path)
        {
            DialogResult dialogResult;
            DataTable dt = OneButtonCommissioning.InverterEdge.ReadAnySheetofExcelFile(rootPath + "\\S210_Device_List.xlsx", 0);
            if (dt == null || dt.Rows.Count < 7)
            {
                Show("配置表为空，请将软件安装路径下的驱动配置表S210_Device_List.xlsx复制到C:\\Siemens Drive文件夹，按照实际设备填写配置表，并重新开始一键调试。");
                return false;
            }
            int deviceNumber;
            if (!int.TryParse(dt.Rows[1][1].ToString().Trim(), out deviceNumber) || deviceNumber < 1 || deviceNumber > 200)
            {
                Show("S210配置表中的设备数量应为1到200之间的整数，请修改配置表并重新开始一键调试。");
                return false;
            }

            TiaPortal tiaPortal = new TiaPortal(TiaPortalMode.WithUserInterface);
            Project project;
            Device device;
            string deviceName, subNet, ipAddress;
            Subnet subnet;
            if (isNewProject)
            {
                deviceName = dt.Rows[0][1].ToString().Trim();
                subNet = dt.Rows[2][1].ToString().Trim();
                ipAddress = dt.Rows[3][1].ToString().Trim();
                string typeIdentifier = "OrderNumber:" + dt.Rows[4][1].ToString().Replace(" ", "") + "/" + dt.Rows[5][1].ToString().Replace(" ", "");
                int standardTelegram;
                if (!int.TryParse(dt.Rows[6][1].ToString().Trim(), out standardTelegram))
                {
                    Show("S210配置表中的标准报文应为整数，请修改配置表并重新开始一键调试。");
                    return false;
                }

                // 原项目备份，新项目使用固定的文件夹名称
                string folderName = "C:/Siemens Drive/" + projectName;
                if (Directory.Exists(folderName))
                {
                    string backupName = folderName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", System.Globalization.CultureInfo.InvariantCulture);
                    Directory.Move(folderName, backupName);
                    Show("原项目: " + folderName + " 已经备份至: " + backupName);
                }
                try
                {
                    project = tiaPortal.Projects.Create(new DirectoryInfo(rootPath), projectName);
                }
                catch (Exception exception)
                {
                    Show("项目无法创建的原因：" + exception.Message);
                    return false;
                }
                try
                {
                    device = project.Devices.CreateWithItem(typeIdentifier, deviceName, null);
                }
                catch (Exception exception)
                {
                    Show("无法创建S210设备的原因：" + exception.Message);
                    return false;
                }
                // 配置设备的IP、子网和标准报文 (S210 的传动对象与 G120 相同，位于 Items[0].Items[0])
                subnet = S120.CreateDriveDeviceNetworkAtrribute(device, ipAddress, subNet);
                if (subnet == null)
                {
                    return false;
                }
                S120.CreateMainTelegram(device, standardTelegram, 0, 0, 0, 0);

                // 读取表格中的参数和数值，空的参数名结束读取
                string[] parameterName = new string[200];
                string[] parameterValue = new string[200];
                for (int i = 0; i < 199; i++)
                {
                    parameterName[i] = 7 + i < dt.Rows.Count ? dt.Rows[7 + i][0].ToString().Trim() : "";
                    if (parameterName[i] == "") { break; }
                    parameterValue[i] = dt.Rows[7 + i][1].ToString().Trim();
                }
                parameterName[199] = "";
                S120.WriteOfflineDriveObjectParameter(device, parameterName, parameterValue, 0, 0);
            }
            else
            {
                if (string.IsNullOrEmpty(path))
                {
                    Show("没有选择正确路径或没有打开任何项目，调试结束。");
                    return false;
                }
                try
                {
                    project = tiaPortal.Projects.Open(new FileInfo(path));
                }
                catch (Exception exception)
                {
                    Show("项目无法打开的原因：" + exception.Message);
                    return false;
                }
                if (project.Devices.Count == 0)
                {
                    Show("该项目中没有任何设备，请重新开始一键调试，并选择新建项目");
                    return false;
                }
                if (project.Devices[0].TypeIdentifier != "System:Device.S210")
                {
                    Show("S210一键调试暂不支持除了S210系列驱动器以外的产品");
                    return false;
                }
                // 已有项目只从表格读取设备数量，地址和子网来自项目中的设备
                device = project.Devices[0];
                deviceName = device.Items[0].Items[0].Name;
                ipAddress = S120.GetDriveDeviceIPAddress(device);
                subnet = S120.GetDriveDeviceSubnet(device);
                subNet = S120.strGetDriveDeviceSubnet(device);
                if (ipAddress == null || subnet == null)
                {
                    return false;
                }
            }

            dialogResult = Ask("请确认是否下载设备" + deviceName);
            if (dialogResult == DialogResult.OK)
            {
                S120.DownloadDriveDevice(device, ipAddress, subNet);
                S120.OnlineDriveDevice(device);
                S120.OnlineDriveObjectCopyRamToRom(device, 0);
                S120.OfflineDriveDevice(device);
            }

            // 根据设备数量拷贝设备，地址从表格地址的最后一段依次加一
            if (deviceNumber > 1 && Ask("请确定是否需要拷贝设备" + deviceName) == DialogResult.OK)
            {
                Device[] copies = new Device[deviceNumber - 1];
                string[] copyAddress = new string[deviceNumber - 1];
                string addressBody = ipAddress.Substring(0, ipAddress.LastIndexOf('.') + 1);
                int addressLast = Convert.ToInt32(ipAddress.Substring(addressBody.Length));
                try
                {
                    MasterCopy masterCopy = project.ProjectLibrary.MasterCopyFolder.MasterCopies.Create(device);
                    for (int i = 0; i < deviceNumber - 1; i++)
                    {
                        copies[i] = project.Devices.CreateFrom(masterCopy);
                        copyAddress[i] = addressBody + (addressLast + i + 1);
                        S120.SetDriveDeviceNetworkAtrribute(copies[i], copyAddress[i], subnet);
                    }
                }
                catch (Exception exception)
                {
                    Show("拷贝设备无法成功的原因：" + exception.Message);
                }
                for (int i = 0; i < deviceNumber - 1 && copies[i] != null; i++)
                {
                    if (Ask("请确认是否要下载设备" + copies[i].Items[0].Items[0].Name) != DialogResult.OK)
                    {
                        break;
                    }
                    S120.DownloadDriveDevice(copies[i], copyAddress[i], subNet);
                }
            }

            // 导出设备AML文件并保存项目
            string exportName = "DeviceFile_" + device.Items[0].Items[0].Name;
            try
            {
                project.GetService<CaxProvider>().Export(device, new FileInfo(Path.Combine(rootPath, exportName + ".aml")), new FileInfo(Path.Combine(rootPath, exportName + ".log")));
            }
            catch (Exception exception)
            {
                Show("无法导出传动设备的原因：" + exception.Message);
            }
            S120.SaveProject(project);
            return true;
        }

        private static void Show(string text)
        {
            MessageBox.Show(text, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        private static DialogResult Ask(string text)
        {
            return MessageBox.Show(text, "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }
    }
}
