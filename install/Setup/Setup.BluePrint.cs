// Blue-Print values the product's installer writes; they point at the local order server stand-in
// (stubs/BluePrint/server.py, default ports).
namespace Mirilix.Setup
{
    partial class Program
    {
        #region Blue-Print
        private const string REG_KEY_BLUEPRINT  = @"Software\Mirilix Software\Pushbutton PDF\BluePrint";
        private const string BLUEPRINT_HTTP     = "http://127.0.0.1:8087";
        /// <summary>
        /// The FTP URL ends with a slash, unlike the HTTP base, which has paths beginning with a
        /// slash appended to it.
        /// </summary>
        private const string BLUEPRINT_FTP      = "ftp://127.0.0.1:2121/";

        static partial void WriteBluePrint(string pTarget)
        {
            SetHKLM(REG_KEY_BLUEPRINT, "OrderIdURL", BLUEPRINT_HTTP + "/OrderId");
            SetHKLM(REG_KEY_BLUEPRINT, "ftpURL", BLUEPRINT_FTP);
            SetHKLM(REG_KEY_BLUEPRINT, "ftpUserName", "blueprint");
            SetHKLM(REG_KEY_BLUEPRINT, "ftpPassword", "blueprint");
            // %ORDER_ID% and %USER_ID% stay literal in the registry, because SetValue with a
            // string writes REG_SZ, which is never expanded.
            SetHKLM(REG_KEY_BLUEPRINT, "OrderSubmitURL", BLUEPRINT_HTTP + "/order?id=%ORDER_ID%&user=%USER_ID%");
            SetHKLM(REG_KEY_BLUEPRINT, "CreateNewURL", BLUEPRINT_HTTP + "/create");
            SetHKLM(REG_KEY_BLUEPRINT, "SupportURL", BLUEPRINT_HTTP + "/support");
            SetHKLM(REG_KEY_BLUEPRINT, "LearnMoreURL", BLUEPRINT_HTTP + "/learn");
        }
        #endregion
    }
}
