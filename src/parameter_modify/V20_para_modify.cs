namespace parameter_modify
{
    /// <summary>在线修改参数 > V20, with C:\Siemens Drive\V20 parameter backup.xlsx.</summary>
    public class V20_para_modify : UssParameterPanel
    {
        public V20_para_modify(string comPort) : base(comPort, "V20 parameter backup.xlsx", "V20")
        {
        }
    }
}
