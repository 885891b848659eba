using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

using Microsoft.Win32;

using Mirilix.Interop;
using Mirilix.PbPdf2.Order;

namespace Mirilix.SDK
{
    /// <summary>
    /// The Pushbutton PDF main plugin class
    /// </summary>
	[Guid("C03D3EE8-0A62-48fb-89F4-7E66510CD4F4")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    abstract public class APlugin : IPlugin
    {
        //
        // Allow Pushbutton Plugin DLLs to be dynamically loaded.
        //
        protected const string PBPDF_PLUGIN_REG_KEY = "Software\\Mirilix Software\\Pushbutton PDF\\Plugins";
        //
        // Define events that the user can hook into.
        //
        private event OnBeforeCreatePDFDelegate OnBeforeCreatePDFEvent;
        private event OnAfterCreatePDFDelegate OnAfterCreatePDFEvent;
        private event OnDocEventDelegate OnDocOpenEvent;
        private event OnDocEventDelegate OnDocSaveEvent;
        private event OnDocEventDelegate OnDocCloseEvent;

        protected ArrayList m_oNativeDocs;
        protected AConversionSettings m_oGlobalConversionSettings;
        protected Object m_oNativeApp;
        protected ANativeDoc m_oSubActiveDoc;
        private epbPluginMode m_ePluginMode;
        private WinWrapper m_Owner;             // Owner of all plugin windows and forms.

#region INITIALIZE
        /// <summary>
        /// The main initialization routine for Pushbutton PDF
        /// </summary>
        /// <param name="pAppKey">The key to search in the HKLM registry.</param>
        /// <param name="pNativeApp">A reference to the native calling app.</param>
        /// <param name="pNoApp">True if called from the command line.</param>
        /// <returns>A refernce to the APlugin subclass or null if something fails.</returns>
        internal static APlugin CreatePlugin(string pAppKey, Object pNativeApp, bool pNoApp)
        {
            // Loads the plugin assembly listed in the registry and instantiates its IPlugin type.
            // Null means no plugin was found or creation failed.
            APlugin returnValue = null;
            Assembly assembly;
            RegistryKey regKey = null;
            Type iPlugin;
            bool isOk;

            try
            {
                PushbuttonPub.log.Begin("SDK.APlugin.CreatePlugin()");

                assembly = null;

                // Search and load the assemply...
                regKey = Registry.LocalMachine.OpenSubKey(PBPDF_PLUGIN_REG_KEY);

                // Without the plugins key, no assembly is loaded and the result stays null.
                if (regKey != null)
                {
                    // The value named pAppKey holds the assembly path. If it is missing, the cast
                    // yields null and LoadFrom throws, which is caught below.
                    assembly = Assembly.LoadFrom((string)regKey.GetValue(pAppKey));
                }

                if (assembly != null)
                {
                    //
                    // Find the type in the assebly that supports the interface IPlugin.
                    // There is nothing in the API that will prevent more then one class 
                    // from being found in the assembly that supports the IPlugin interface.
                    // 
                    // While this may work, I would not suggest hacking the system that 
                    // much and only intend a single class in the assembly to support 
                    // the IPlugin interface ... :)
                    //  
                    // (One of our plugins returns a custom native doc class if a Pushbutton
                    // workspace is detected.)
                    //

                    foreach (Type type in assembly.GetTypes())
                    {
                        // break leaves only the interface loop, so scanning continues over the
                        // remaining types. With several matches, the one GetTypes lists last is
                        // kept. A matching type that does not derive from APlugin makes the cast
                        // throw.
                        foreach (Type iface in type.GetInterfaces())
                        {
                            iPlugin = typeof(IPlugin);

                            if (iface == iPlugin)
                            {
                                // Create the class
                                returnValue = (APlugin)Activator.CreateInstance(type);
                                break;
                            }
                        }
                    }
                }

                if (returnValue != null)
                {
                    // pNoApp selects stand-alone initialization, which has no host application
                    // object.
                    if (pNoApp == false)
                    {
                        // Standard Intialize
                        isOk = returnValue.Initialize(pNativeApp);
                    }
                    else
                    {
                        // Initialize for normal stand-alone behaviour.
                        isOk = returnValue.InitializeNoApp();
                    }

                    if (!isOk)
                        returnValue = null;
                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown, and no plugin is returned.
                PushbuttonPub.log.Err(null, null, ex);
                returnValue = null;
            }

            finally
            {
                if (regKey != null)
                    regKey.Close();

                // The log records only whether a plugin object exists.
                isOk = (returnValue != null);

                PushbuttonPub.log.End(isOk.ToString());
            }

            return returnValue;
        }

        /// <summary>
        /// Called when the plugin is created.
        /// </summary>
        public APlugin()
        {
            // There is no owner window until Hwnd is set, so IntPtr.Zero stands for no parent.
            m_Owner = new WinWrapper(IntPtr.Zero);
            m_oSubActiveDoc = null;
            m_ePluginMode = epbPluginMode.NORMAL;
            m_oNativeDocs = new ArrayList();
        }
#endregion INITIALIZE

#region PROPERTIES

        /// <summary>
        /// The current operation mode of the plugin.
        /// </summary>
        public epbPluginMode PluginMode
        {
            get
            {
                return m_ePluginMode;
            }

            set
            {
                m_ePluginMode = value;
            } 
        }

#endregion PROPERTIES

#region FUNCTIONS
        /// <summary>
        /// Open the file and create a document object.
        /// </summary>
        /// <param name="pFileName">The full path and name of the file to open.</param>
        /// <returns>A reference to the new document or null.</returns>
        [DispId(6)]
        public ANativeDoc OpenDoc(string pFileName)
        {
            // Null means the subclass creates no document or opening failed. This method does not
            // add the document to m_oNativeDocs.
            try
            {
                ANativeDoc Doc = CreateNativeDoc();

                if ((Doc != null) && (Doc.OpenDoc( ref m_oNativeApp, pFileName) == true))
                {
                    return Doc;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("SDK.APlugin.OpenDoc()", pFileName, ex);
            }

            return null;
        }

        /// <summary>
        /// Given a Cad doc, create a new document object.
        /// </summary>
        /// <param name="Doc">The native cad document object to "plugin".</param>
        /// <returns>A reference to the new document or null.</returns>
        [ DispId(7) ]
        public ANativeDoc GetDoc(ref Object Doc)
        {
            return null;
        }

        /// <summary>
        /// Given the file name, return the internal document object.
        /// </summary>
        /// <param name="pFileName">The full name and path of the file.</param>
        /// <returns>The native document object reference or null.</returns>
        [DispId(8)]
        public ANativeDoc GetDocByName(string pFileName)
        {
            try
            {
                // Names match by exact, case-sensitive string comparison, and the first match
                // wins. An entry that is not an ANativeDoc throws, and that is logged and yields
                // null.
                if (m_oNativeDocs != null)
                {
                    foreach (ANativeDoc Doc in m_oNativeDocs)
                    {
                        if (Doc.FullName == pFileName)
                        {
                            return Doc;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("SDK.APlugin.GetDocByName()", pFileName, ex);
            }
            
            return null;
        }

        /// <summary>
        /// Return the active document in Pushbutton PDF
        /// </summary>
        /// <returns>A reference to the native document or null</returns>
        [DispId(9)]
        public abstract ANativeDoc GetActiveDoc();

        /// <summary>
        /// Call this from an order routine when using either a lib or dll.
        /// </summary>
        /// <param name="pNativeDoc">Reference</param>
        [DispId(10)]
        public void SetSubActiveDoc(ANativeDoc pNativeDoc)
        {
            // Only the reference is stored, and null clears it.
            m_oSubActiveDoc = pNativeDoc;
        }

#endregion FUNCTIONS

#region METHODS
        /// <summary>
        /// Delete a document from the internal collection.
        /// </summary>
        /// <param name="pIndex">The index to delete from</param>
        internal void Delete(Int32 pIndex)
        {
            // pIndex must be within the list, or RemoveAt throws ArgumentOutOfRangeException.
            m_oNativeDocs.RemoveAt(pIndex);
        }
#endregion METHODS


#region PROPERTIES
        /// <summary>
        /// The global conversion settings stored in the application plugin.
        /// </summary>
        [ DispId(11) ]
        public AConversionSettings GlobalConversionSettings
        {
            get
            {
                return m_oGlobalConversionSettings;
            }
        }

        /// <summary>
        /// A reference to the native application object via the plugin if needed.
        /// </summary>
        [ DispId(13) ]
        public Object NativeApp
        {
            get
            {
                return m_oNativeApp;
            }
        }

        /// <summary>
        /// The internal collection of native documents.
        /// </summary>
        [ DispId(14) ]
        public Object NativeDocList
        {
            get
            {
                // This returns the live list, not a copy, so a caller's changes affect the
                // plugin's documents.
                return m_oNativeDocs;
            }
        }

        /// <summary>
        /// Return or set the handle for the main plugin Window.
        /// </summary>
        [DispId(18)]
        public IntPtr Hwnd
        {
            get
            {
                return m_Owner.Handle;
            }

            // Each assignment replaces the owner wrapper. Forms created later take the new handle
            // as their parent.
            set
            {
                m_Owner = new WinWrapper(value);
            }
        }

        /// <summary>
        /// The owner of all plugin windows and forms.
        /// </summary>
        internal WinWrapper Owner
        {
            get
            {
                return m_Owner;
            }

            set
            {
                m_Owner = value;
            }
        }
#endregion PROPERTIES

        /// <summary>
        /// Convert the active document and submit it as a print order.
        /// </summary>
        /// <param name="pHwnd">Parent Window Handle</param>
        /// <param name="pRegCode">Parent Application Registry Code</param>
        [DispId(20)]
        public void BluePrintPDF(int pHwnd, int pRegCode) 
		{ 
			BluePrintForm oBlueForm = null;
			try
			{
				// With no active document this throws, and the catch below only logs it.
				string DocFullPath = this.GetActiveDoc().FullName;

				// A path with no folder part is taken as a document that was never saved. The user
				// is told, and no order is started.
				if (Path.GetDirectoryName( DocFullPath).Length == 0)
				{
					PushbuttonPub.MsgBox( (IntPtr)pHwnd, "MSG_ERR_FILE_NOT_SAVED");
					return;
				}

                // Wrapping the raw handle lets the host window own the modal dialog.
                WinWrapper wrapper = new WinWrapper((IntPtr)pHwnd);
				oBlueForm = new BluePrintForm();

				if (oBlueForm.ShowDialog(wrapper) == DialogResult.OK)
				{
					// A null writer means the order could not be started.
					XmlTextWriter xw = oBlueForm.StartOrder(pHwnd, (int)BBFormTypeEnu.eBlue);

					if (xw != null)
					{
						// Files go to the order temp folder with no file name prompt, and the PS
						// file is deleted. ConvertToPDF returns nothing, so the only success
						// signal is PDF files in that folder.
						this.ConvertToPDF(pHwnd, pRegCode, xw, oBlueForm.OrderTempDir, false, oBlueForm.OpenInViewer, true);

						// Only submit files if the conversion process completed
						if (Directory.GetFiles( oBlueForm.OrderTempDir, "*.pdf" ).Length > 0)
						{
							oBlueForm.SubmitOrder(pHwnd);
						}
						else
						{
							oBlueForm.CancelOrder(pHwnd, false);
						}
					}
					else
					{
						oBlueForm.CancelOrder(pHwnd, true);
					}
				}
			}
			catch (Exception oEx)
			{
                // Every failure ends here, and nothing is reported back to the calling host.
                PushbuttonPub.log.Err("APlugin.OnlinePrintToPDF", null, oEx);
				// An order already started is cancelled, and the user is told.
				if (oBlueForm != null)
					oBlueForm.CancelOrder(pHwnd, true);
			}
			finally
			{
				if (oBlueForm != null)
					oBlueForm.Dispose();
			}
		}

#region METHODS
#region ABSTRACT_METHODS
        [DispId(1)]
        public abstract bool Initialize(
            Object pNativeApp);

        [DispId(2)]
        public abstract bool InitializeNoApp();

        [DispId(3)]
        public abstract void ConvertToPDF(
            int pHwnd,
            int pRegCode);
        
        /// <summary>
        /// This overload writes order entries to pXw and places output in pOutputPath. It has its
        /// own DispId because COM has no overloads.
        /// </summary>
        [DispId(19)]
        public abstract void ConvertToPDF(
            int pHwnd,                  // Parent Handle
            int pRegCode,               // Parent Reg Code
            XmlTextWriter pXw,          // Xml Orders
            string pOutputPath,         // Output Path for Created Files
            bool pPromtFileName,        // Prompt User for File Name
            bool pOpenInViewer,         // Open in Viewer
            bool pDeletePsFile);        // Delete PS File Afterwards

        [DispId(4)]
        public abstract string Version();

        [DispId(5)]
        public abstract void QuitApp();

        /// <summary>
        /// Create a native document object for the plugin to use.
        /// </summary>
        /// <returns>A reference to the ANativeDoc or null if not supported. (i.e. CopyCat)</returns>
        protected abstract ANativeDoc CreateNativeDoc();

        /// <summary>
        /// Load the help file for the running Pdf creator
        /// </summary>
        [ DispId(15)]
        public abstract string GetHelpFile();

        [DispId(16)]
        public abstract bool SetBatchEnabled();

        [DispId(17)]
        public abstract bool ResetBatchEnabled();
#endregion ABSTRACT_METHODS

#region EVENTS

        //
        // Define the Events
        //
        public event OnBeforeCreatePDFDelegate OnBeforeCreatePDF
        {
            // The public accessors only forward to private backing events. Subscribers can attach
            // and detach, but raising happens only through the Stub methods.
            add
            {
                OnBeforeCreatePDFEvent += value;
            }

            remove
            {
                OnBeforeCreatePDFEvent -= value;
            }
        }

        public event OnAfterCreatePDFDelegate OnAfterCreatePDF
        {
            add
            {
                OnAfterCreatePDFEvent += value;
            }

            remove
            {
                OnAfterCreatePDFEvent -= value;
            }
        }

        public event OnDocEventDelegate OnDocOpen
        {
            add
            {
                OnDocOpenEvent += value;
            }

            remove
            {
                OnDocOpenEvent -= value;
            }
        }

        public event OnDocEventDelegate OnDocSave
        {
            add
            {
                OnDocSaveEvent += value;
            }

            remove
            {
                OnDocSaveEvent -= value;
            }
        }

        public event OnDocEventDelegate OnDocClose
        {
            add
            {
                OnDocCloseEvent += value;
            }

            remove
            {
                OnDocCloseEvent -= value;
            }
        }

        /// <summary>
        /// Subclasses call these stubs to raise the events, and nothing happens when there are no
        /// subscribers. They are virtual so a subclass can add work around the raise.
        /// </summary>
        public virtual void OnBeforeCreatePDFStub(PubDoc pPubDoc, string pSheetName)
        {
            if (OnBeforeCreatePDFEvent != null)
            {
                OnBeforeCreatePDFEvent(pPubDoc, pSheetName); 
            }
        }

        public virtual void OnAfterCreatePDFStub(string pPdfFileName)
        {
            if (OnAfterCreatePDFEvent != null)
            {
                OnAfterCreatePDFEvent(pPdfFileName);
            }
        }

        public virtual void OnDocOpenStub(string pFileName)
        {
            if (OnDocOpenEvent != null)
            {
                OnDocOpenEvent(pFileName);
            }
        }

        public virtual void OnDocSaveStub(string pFileName)
        {
            if (OnDocSaveEvent != null)
            {
                OnDocSaveEvent(pFileName);
            }
        }

        public virtual void OnDocCloseStub(string pFileName)
        {
            if (OnDocCloseEvent != null)
            {
                OnDocCloseEvent(pFileName);
            }
        }
#endregion EVENTS
#endregion METHODS
    }
}
