namespace BootstrapperApp.Consts
{
    /// <summary>
    /// Fixed data about the bundle's packages and the wizard's languages.
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// Package id to the process of that package that must be closed before the installation starts.
        /// </summary>
        public static readonly Dictionary<string, string> ApplicationsProcessName = new Dictionary<string, string>
        {
            { "RM_ServerFeature", "RMServerUtility" },
            { "RMC", "RMClient" },
            { "RM_Job_Processor", "RMJobProcessor" },
            { "RM_Device_Programmer", "RMDeviceProgrammer" }
        };

        /// <summary>
        /// Package id to the usual installation time, in minutes.
        /// </summary>
        public static readonly Dictionary<string, int> EstimatedInstallationFeaturesTimeInMinutes = new Dictionary<string, int>
        {
            { "sqlServer2022Express", 15 },
            { "sqlServer2022ExpressCu", 10 },
            { "RM_ServerFeature", 5 },
            { "RMC", 2 },
            { "RM_Job_Processor", 1 },
            { "RM_Device_Programmer", 1 },
            { "RM_Upgrade_Service", 1 }
        };

        /// <summary>
        /// Name of a Language value to the language code (LCID) handed to the engine as SelectedLang.
        /// </summary>
        public static readonly Dictionary<string, string> LanguagesToCodes = new Dictionary<string, string>
        {
            { "English", "1033" },
            { "German", "1031" },
            { "Portuguese", "1046" },
            { "Chinese", "2052" },
            { "Russian", "1049" },
            { "French", "1036" },
            { "Spanish", "1034" },
            { "SpanishLatinAmerica", "22538" },
            { "Italian", "1040" },
            { "Turkish", "1055" },
            { "Polish", "1045" },
            { "Ukrainian", "1058" }
        };
    }
}
