namespace G120XA_Onebuttontuning
{
    /// <summary>
    /// 一键调试 > G120X/G120XA: writes C:\Siemens Drive\G120XA_Device_List.xlsm to the drive over USS
    /// (UssSerial.UssCommissioning) and saves it to ROM. Called on the worker thread.
    /// </summary>
    public class Onebuttontuing
    {
        public void OneButtonTuning(string comPort)
        {
            UssSerial.UssCommissioning.Run(comPort, "G120XA_Device_List.xlsm", "G120X/G120XA");
        }
    }
}
