namespace V20_Commission
{
    /// <summary>
    /// 一键调试 > V20: writes C:\Siemens Drive\V20_Device_List.xlsm to the drive over USS
    /// (UssSerial.UssCommissioning) and saves it to ROM. Called on the worker thread.
    /// </summary>
    public class V20_Onebuttontuning
    {
        public void Onebuttontuning(string comPort)
        {
            UssSerial.UssCommissioning.Run(comPort, "V20_Device_List.xlsm", "V20");
        }
    }
}
