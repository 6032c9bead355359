namespace SharedKernel.Global.Log
{
    /// <summary>
    /// The caller of a request, for the audit row a service writes when auditing is enabled.
    /// </summary>
    public class LogData
    {
        public string IPAddress { get; set; }
        public int ActionBy { get; set; }
        public string MenuCode { get; set; }
        public string WinUserName { get; set; }
        public bool IsAuditingDataEnabled { get; set; }

        public static LogData CreateLogData(string ipAddress, int actionBy, string menuCode, string winUserName, bool isAuditingDataEnabled) =>
            new LogData { IPAddress = ipAddress, ActionBy = actionBy, MenuCode = menuCode, WinUserName = winUserName, IsAuditingDataEnabled = isAuditingDataEnabled };
    }
}
