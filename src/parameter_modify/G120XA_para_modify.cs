namespace parameter_modify
{
    /// <summary>在线修改参数 > G120X/G120XA, with C:\Siemens Drive\G120XA parameter backup.xlsx.</summary>
    public class G120XA_para_modify : UssParameterPanel
    {
        public G120XA_para_modify(string comPort) : base(comPort, "G120XA parameter backup.xlsx", "G120X/G120XA")
        {
        }
    }
}
