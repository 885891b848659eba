/*
 * Abstract COM-visible base for a document opened in a host application: subclasses implement
 * opening, sheet navigation, plotting into a PubDoc, coordinate queries and native data access.
 * The base keeps the owning plugin and a page setup object. Through SelectedPageSetup it decides
 * whether the global setup or the page setup's own type applies. The page setup starts as null, so
 * a subclass must assign m_oPageSetup before PageSetup is used or SelectedPageSetup takes a
 * non-global path.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace Mirilix.SDK
{
	[Guid("10CC5607-2DE6-47f2-85FC-C5E3760C35BB")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    abstract public class ANativeDoc : INativeDoc
    {   
        /// <summary>
        /// Null after construction; SelectedPageSetup dereferences it for every non-global type.
        /// </summary>
        protected APageSetup m_oPageSetup;
        /// <summary>
        /// Starts at pbNorm and is available as backing state for the abstract WindowState
        /// property.
        /// </summary>
        protected PbWindowStateEnu m_eWindowState;
        protected APlugin m_oPlugin;
        /// <summary>
        /// Holds the last type assigned through SelectedPageSetup; the getter only compares it
        /// against pbGlobalPageSetup.
        /// </summary>
        protected pbPageSetupTypeEnu m_SelectedPageSetupType;

        [DispId(1)]
        public abstract bool Initialize(
            object pCadDoc);

        [DispId(2)]
        public abstract bool OpenDoc(
            ref object pNativeApp,
            string pFileName);

        [DispId(3)]
        public abstract bool GetDoc(
            ref object pNativeApp,
            ref object pDoc);

        [DispId(4)]
        public abstract AddToPubDocResultEnu PlotLayoutToPubDoc(
            ref PubDoc pubDoc,
            string pSheetName,
            string JobOptionsFile,
            int Resolution,
            bool Silent,
            bool PlotByView);

        /// <summary>
        /// Same operation as DispId 4 with an XmlTextWriter added; it has its own DispId 24 so COM
        /// clients can reach both overloads.
        /// </summary>
        [DispId(24)]
        public abstract AddToPubDocResultEnu PlotLayoutToPubDoc(
            ref PubDoc pubDoc,
            string pSheetName,
            string JobOptionsFile,
            int Resolution,
            bool Silent,
            bool PlotByView,
            XmlTextWriter pXw);

        [DispId(5)]
        public abstract bool CloseDoc(
            bool pSave);

        [DispId(6)]
        public abstract bool ReleaseDoc();

        [DispId(7)]
        public abstract bool ExeCmd(
            string pCmd,
            string pArgs);

        [DispId(8)]
        public abstract int SheetCount
        {
            get;
        }

        [DispId(9)]
        public abstract string GetSheetName(
            int pSheetNum);

        [DispId(10)]
        public abstract string CurrentSheetName
        {
            get;
            set;
        }

        [DispId(11)]
        public abstract string CurrentPageType
        {
            get;
        }

        [DispId(13)]
        public abstract PbWindowStateEnu WindowState
        {
            get; 
            set;
        }

        [DispId(14)]
        public abstract string FullName
        {
            get;
        }

        [DispId(15)]
        public abstract string Name
        {
            get;
        }

        [DispId(16)]
        public abstract bool IsActive
        {
            get;
        }

        [DispId(17)]
        public abstract bool Refresh();

        [DispId(19)]
        public abstract bool GetPoint(
            out double pXpos,
            out double pYpos);

        [DispId(20)]
        public abstract bool GetRectangle(
            out double pX1,
            out double pY1,
            out double pX2,
            out double pY2);

        [DispId(21)]
        public abstract string[] GetNativeData(
            string pKey);

        [DispId(22)]
        public abstract bool SetNativeData(
            string pKey,
            string[] pData);

        [DispId(23)]
        public abstract bool TranslateCoordinates(
            double pXpos,
            double pYpos,
            out double pX,
            out double pY);

        [DispId(12)]
        public APageSetup PageSetup
        {
            get
            {
                return m_oPageSetup;
            }
        }

        [DispId(18)]
        public pbPageSetupTypeEnu SelectedPageSetup
        {
            get
            {
                // With the global type selected, the getter reports it as is; otherwise it reports
                // the page setup object's own PageSetupType, which may differ from the value that
                // was assigned.
                if (m_SelectedPageSetupType == pbPageSetupTypeEnu.pbGlobalPageSetup )
                {
                    return pbPageSetupTypeEnu.pbGlobalPageSetup;
                }
                else
                {
                    return m_oPageSetup.PageSetupType;
                }
            }

            set
            {
                // The field is stored before Initialize runs, so the selection is kept even if
                // initialization throws; choosing the global type skips Initialize and leaves the
                // page setup untouched.
                m_SelectedPageSetupType = value;
                if (m_SelectedPageSetupType != pbPageSetupTypeEnu.pbGlobalPageSetup)
                {
                    m_oPageSetup.Initialize(this, m_SelectedPageSetupType);
                }
            }
        }

		public ANativeDoc(
            APlugin pPlugin)
        {
            // Logs construction at debug level before any state is set.
            PushbuttonPub.log.Debug("SDK.ANativeDoc.ANativeDoc()", "Constructor");
            m_oPlugin = pPlugin;

            m_oPageSetup = null;
            m_eWindowState = PbWindowStateEnu.pbNorm;
        }
    }
}
