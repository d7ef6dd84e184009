namespace Garlevex
{
    /// <summary>
    /// Settings of the AFS connection: its INI file and the two additional-field columns that
    /// Load_MainVars reads from the [AFS] section of the program's INI.
    /// </summary>
    public static class AFS
    {
        public static string AFS_Ini_File = "";
        public static string ZusatzFeldName1 = "";
        public static string ZusatzFeldName2 = "";

        /// <summary>
        /// The ZusatzFeld column stored under [AFS] Key of the program's INI, or "" when the entry
        /// names no such column.
        /// </summary>
        public static string Verify_Zusatz_Felder(string Key)
        {
            string Result = "";
            var value = MyFunctions.Get_InI("AFS", Key, "");
            if (value.Contains("ZusatzFeld"))
            {
                Result = value;
            }
            return Result;
        }
    }
}
