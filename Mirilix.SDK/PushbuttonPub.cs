namespace Mirilix.SDK
{
	using System;
    using System.Windows.Forms;
    using System.Reflection;
    using System.Globalization;
	using System.Runtime.InteropServices;

    using Microsoft.Win32;

	using Mirilix.Brewery.Tools;
    using Mirilix.SDK.Batch;

    using Mirilix.Utilities;
    using Mirilix.Utilities.GUI;

	/// <summary>
	/// This is the Public object of Mirilix Pushbutton PDF. It will instantiate the plugin for
	/// given application.
    /// The App key would decide how the Pushbutton PDF object is instantiated. Normally, For C++/C# apps,
    /// the plugin type would be automatically determined or the actual host process would support the plugin type.
    /// However, For VB 6.0, the translations would be: VBA_ACAD2000, VBA_CMC6, VBA_VISIO, and
    /// VBA_SOLIDWORKS.
	/// </summary>
	[GuidAttribute("2F8BDE3B-7832-499a-BDDB-08BC9913981E")]
	public class PushbuttonPub : IPushbuttonPub
    {
        #region Public Constants
        public const string DOUBLE_FORMAT       = "0.0000";
        public const string APP_NAME            = "Mirilix Pushbutton PDF";

        #endregion
        #region Private consts
        private const string PBPDF_REG_KEY      = @"Software\Mirilix Software\Pushbutton PDF";

        #endregion

        #region Public Static Members
        /// <summary>
        /// Fixed en-US format with user overrides off, used for all number strings in the registry.
        /// </summary>
        public static NumberFormatInfo NFI      = new CultureInfo("en-US", false).NumberFormat;
        public static Lager log = new Lager();
        /// <summary>
        /// Initialized when the type is first used. GetSerialNumber returns a constant.
        /// </summary>
        public static String SerialNumber = PushbuttonPub.GetSerialNumber(); //License Key
        #endregion

        #region Private Members
        private APlugin	            m_oPlugin;
        private GUITap              m_oGUITap;
        private BatchCommandManager m_oBatchCmdMan;

        private bool    m_bNativeAppIsChild;
        private String  m_sAppKey;

        /// <summary>
        /// Static and shared by all instances. It is replaced by each SetNativeApp or CreateNoApp
        /// call, and is null until the first such call, so the static MsgBox and ShowHelp throw
        /// before then.
        /// </summary>
        private static BBMsgBox bbMsgBox;
        #endregion

        #region Public Properties
        internal Boolean IsChildApp
        {
            get { return m_bNativeAppIsChild; }
        }

        #endregion

        #region Public Static Members for VBA
        internal static String GetSerialNumber()
        {
            return "Empty";
        }

        public static DialogResult MsgBox(IntPtr Hwnd, String pErrorId)
        {
            return bbMsgBox.MsgBox(new WinWrapper(Hwnd), pErrorId, "");
        }
        
        public static DialogResult MsgBox(IntPtr Hwnd, String pErrorId, String pParam)
        {
            return bbMsgBox.MsgBox(new WinWrapper(Hwnd), pErrorId, pParam);
        }
 
        public static void ShowHelp(Control pParent, int pHelpId)
        {
            bbMsgBox.ShowHelp(pParent, pHelpId);
        }
        #endregion

        #region Public Members of Pushbutton PDF
        public DialogResult MsgBox(String pErrorId)
        {
            // Requires a created plugin, because m_oPlugin.Hwnd is used without a null check.
            return MsgBox(m_oPlugin.Hwnd, pErrorId, "");
        }
        
        public DialogResult MsgBox(String pErrorId, String pParam)
        {
            return MsgBox(m_oPlugin.Hwnd, pErrorId, pParam);
        }

        #endregion

        /// <summary>
        /// The PushbuttonPub application.
        /// </summary>
        public PushbuttonPub()
        {
            m_oPlugin	            = null;
            m_oGUITap               = null;
            m_bNativeAppIsChild     = false;
            m_sAppKey               = "";
        }

        #region IPushbuttonPub implementation

        /// <summary>
        /// For C++/C# apps, the plugin type would be automatically determined or the actual host process would 
        /// support the plugin type. However, For VB 6.0, the translations would be: VBA_ACAD2000, VBA_CMC6, VBA_VISIO, and
        /// VBA_SOLIDWORKS.
        /// </summary>
        /// 
        /// <param name="pAppKey"># The name of your native application or the desired plugin type.</param>
        /// <param name="pNativeApp"># The native application class</param>
        /// <Code2><![CDATA[
        /// try 
        /// { 
        ///     pbResult oResult = m_oPbPdfMgr.SetNativeApp("specify plugin type", this);
        /// }
        /// catch(Exception e) 
        /// {
        /// }
        /// // Do something in your application 
        /// // oResult is an indicator that the plugin is successfully instantiated.
        ///]]></Code2>
        ///
        [System.Runtime.InteropServices.DispId(1)]
        public pbResult SetNativeApp(String pAppKey, Object pNativeApp)
        {
            pbResult oRet = pbResult.pbSuccess;
            try
            {
                log.Begin("SDK.PushbuttonPub.SetNativeApp()");
                // A null host app means the plugin is expected to start the app itself.
                // ReleaseNativeApp then quits it.
                this.m_bNativeAppIsChild = (pNativeApp == null);
                this.m_sAppKey = pAppKey;
                this.m_oPlugin = APlugin.CreatePlugin(pAppKey, pNativeApp, false);
                if (this.m_oPlugin == null)
                {
                    oRet = pbResult.pbCreateNativeAppPluginFailed;
                }
                else
                {
                    this.m_oGUITap = new GUITap(this.m_oPlugin);
                    // Only SetNativeApp creates the batch manager. After CreateNoApp, Batch stays
                    // null.
                    this.m_oBatchCmdMan = new BatchCommandManager(this);
                }
                PushbuttonPub.bbMsgBox = new BBMsgBox("Mirilix.SDK.GUIResource", Assembly.GetExecutingAssembly(), (this.m_oPlugin == null) ? null : this.m_oPlugin.GetHelpFile(), PushbuttonPub.APP_NAME, log);

            }
            catch (Exception e)
            {
                log.Err(e);
                oRet = pbResult.pbCreateNativeAppPluginFailed;
            }
            finally
            {
                log.End(oRet.ToString());
            }
            return oRet;
        }

        /// <summary>
        /// Create native application. This is useful for hosting native applications. This function is typically not used
        /// for C++/C# apps.
        /// </summary>
        ///
        /// <param name="pAppKey">Specify the Native Application Plugin type. This string convention is only used within the inter-process communication within Pushbutton PDF.</param>
        /// <returns>Success only when the native application is running or Pushbutton PDF know your Native App Key.</returns>
        [System.Runtime.InteropServices.DispId(2)]
        public pbResult CreateNativeApp(String pAppKey)
        {
            log.Debug("SDK.PushbuttonPub.CreateNativeApp()", pAppKey);
            return SetNativeApp(pAppKey, null);
        }

        /// <summary>
        /// Create plugin without target native application. This is useful for testing and for non-interactive processes.
        /// </summary>
        ///
        /// <param name="pAppKey">Specify the Native Application Plugin type. This string convention is only used within the inter-process communication within Pushbutton PDF.</param>
        /// <returns>Success only when the plugin is properly created.</returns>
        [System.Runtime.InteropServices.DispId(3)]
        public pbResult CreateNoApp(String pAppKey)
        {
            pbResult oRet = pbResult.pbSuccess;
            try
            {
                log.Begin("SDK.PushbuttonPub.CreateNoApp()");
                this.m_bNativeAppIsChild = false;
                this.m_sAppKey = pAppKey;
                // The third argument asks for a plugin with no host application.
                this.m_oPlugin = APlugin.CreatePlugin(pAppKey, null, true);
                if (this.m_oPlugin == null)
                {
                    oRet = pbResult.pbCreateNativeAppPluginFailed;
                }
                else
                {
                    this.m_oGUITap = new GUITap(this.m_oPlugin);
                }
                PushbuttonPub.bbMsgBox = new BBMsgBox("Mirilix.SDK.GUIResource", Assembly.GetExecutingAssembly(), (this.m_oPlugin == null) ? null : this.m_oPlugin.GetHelpFile(), PushbuttonPub.APP_NAME, log);
            }
            catch (Exception e)
            {
                log.Err(e);
                oRet = pbResult.pbCreateNativeAppPluginFailed;
            }
            finally
            {
                log.End(oRet.ToString());
            }
            return oRet;
        }	

		/// <summary>
		/// This is the last function would be called to release the plugin. 
        /// </summary>
		/// 
		/// <returns>
		/// Return type of pbResult :
		/// <para>Success</para>	
		/// <para>The native app is not type of IAcad, or a release exception is hitted...</para>	
		/// </returns>
        [System.Runtime.InteropServices.DispId(4)]
		public pbResult ReleaseNativeApp()
		{
			pbResult oRet = pbResult.pbSuccess;
			try
			{
				log.Begin("SDK.PushbuttonPub.ReleaseNativeApp()");

				// Quits only an app this component started, never one supplied by the host.
				if (this.m_bNativeAppIsChild && this.m_oPlugin != null)
					this.m_oPlugin.QuitApp();

                this.m_oPlugin = null;
                this.m_oGUITap = null;

                // Forces collection and finalization so the released plugin's COM references are
                // freed before returning.
                GC.Collect();
                GC.WaitForPendingFinalizers();

				// Closes the shared static log. Logging for other instances in this process is
				// affected too.
				log.Close();			
			}
			catch (Exception e)
			{
				log.Err(e);
				oRet = pbResult.pbNativeAppTypeUnknown;
			}
			finally
			{
				log.End(oRet.ToString());
			}
			return oRet;
        }

        #endregion

        #region Properties

#region Public Read-Only Properties
        //Some components may want to call smaller components like Pdf Manipulator (NetPtMgrCLR)
        [System.Runtime.InteropServices.DispId(5)]
        public APlugin Plugin
        {
            get { return m_oPlugin; }
        }
        
        [System.Runtime.InteropServices.DispId(6)]
        public GUITap GUI
        {
            get { return m_oGUITap; }
        }

        [System.Runtime.InteropServices.DispId(7)]
        public String Version
        {
            get { return PushbuttonPub.GetVersion(); }
        }

        [System.Runtime.InteropServices.DispId(8)]
        public BatchCommandManager Batch
        {
            get { return m_oBatchCmdMan; }
        }
#endregion

        #endregion

        #region Commons

        public static String GetVersion()
        {
            try
            {
                using (RegistryKey oMasterKey = Registry.LocalMachine.OpenSubKey(PBPDF_REG_KEY))
                    // A missing key throws, and the catch returns the literal text "Exception". A
                    // missing value returns null.
                    return (String) oMasterKey.GetValue("Version");
            }	
            catch (Exception e)
            {
                return "Exception";
            }
        }
        #endregion
        


    }
}
