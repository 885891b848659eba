// Stand-in for the AutoCAD ActiveX/COM drawing objects (AutoCAD 2004 type library, namespace AutoCAD):
// AcadDocument, layouts, named views, blocks and entities, hyperlinks, attributes, summary info, plot and
// utility objects, as plain classes with only the members the Pushbutton PDF plug-in calls.
namespace AutoCAD
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.IO;

    public class AcadDocument
    {
        internal AcadApplication App;
        internal string m_sFullName;           // "" while the drawing was never saved
        internal string m_sName;
        internal OrderedDictionary Variables = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
        internal AcadLayouts m_oLayouts;
        internal AcadViews m_oViews = new AcadViews();
        internal AcadSummaryInfo m_oSummaryInfo = new AcadSummaryInfo();
        private AcadLayout m_oActiveLayout;
        private AcWindowState m_eWindowState = AcWindowState.acMax;

        public event _DAcadDocumentEvents_BeginCloseEventHandler BeginClose;

        internal AcadDocument(AcadApplication pApp, string pFullName, string pName)
        {
            App = pApp;
            m_sFullName = pFullName;
            m_sName = pName;
            m_oLayouts = new AcadLayouts(this);
        }

        public AcadApplication Application { get { return App; } }
        public string Name { get { return m_sName; } }
        public string FullName { get { return m_sFullName; } }
        public string Path { get { return (m_sFullName.Length == 0) ? "" : System.IO.Path.GetDirectoryName(m_sFullName); } }
        /// <summary>The window the drawing is shown in: the application's main window.</summary>
        public int HWND { get { return App.HWND; } }
        public bool Active { get { return App.ActiveDocument == this; } }
        public AcadLayouts Layouts { get { return m_oLayouts; } }
        public AcadViews Views { get { return m_oViews; } }
        public AcadSummaryInfo SummaryInfo { get { return m_oSummaryInfo; } }
        public AcadPlot Plot { get { return new AcadPlot(this); } }
        public AcadUtility Utility { get { return new AcadUtility(); } }
        public AcadBlock ModelSpace { get { return m_oLayouts.Item("Model").Block; } }

        public AcWindowState WindowState
        {
            get { return m_eWindowState; }
            set { m_eWindowState = value; }
        }

        public AcadLayout ActiveLayout
        {
            get { return m_oActiveLayout; }
            set
            {
                if (value == null || value.Document != this)
                    throw new ArgumentException("The layout does not belong to " + m_sName);
                m_oActiveLayout = value;
            }
        }

        public void Activate()
        {
            App.ActiveDocument = this;
        }

        /// <summary>System variables of the drawing; EXTMIN / EXTMAX are the model-space extents.</summary>
        public object GetVariable(string Name)
        {
            if (string.Compare(Name, "EXTMIN", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(Name, "EXTMAX", StringComparison.OrdinalIgnoreCase) == 0)
            {
                double[] aExt = PlotDevice.Extents(ModelSpace);
                return (Name.ToUpperInvariant() == "EXTMIN") ? new double[] { aExt[0], aExt[1], 0 } : new double[] { aExt[2], aExt[3], 0 };
            }
            if (!Variables.Contains(Name))
                throw new ArgumentException("Unknown system variable " + Name);
            return Variables[Name];
        }

        /// <summary>
        /// Any name and value are stored without checks in this stub, while AutoCAD rejects unknown
        /// or read-only system variables; EXTMIN and EXTMAX set here are still computed by
        /// GetVariable, never read back.
        /// </summary>
        public void SetVariable(string Name, object Value)
        {
            Variables[Name] = Value;
        }

        /// <summary>No display exists in the stand-in, so there is nothing to regenerate.</summary>
        public void Regen(AcRegenType WhichViewports)
        {
        }

        /// <summary>
        /// Checks the layout tab order (model tab 0, paper layouts 1..n without gaps or repeats) and, with
        /// FixErr, numbers the paper layouts again in their present order.
        /// </summary>
        public int AuditInfo(bool FixErr)
        {
            // Only layout tab order is audited here; AutoCAD's AuditInfo checks the whole drawing
            // database and returns no error count.
            ArrayList aLayouts = m_oLayouts.InTabOrder();
            int iErrors = 0;
            for (int i = 0; i < aLayouts.Count; i++)
            {
                AcadLayout oLayout = (AcadLayout)aLayouts[i];
                int iWanted = oLayout.ModelType ? 0 : ((i == 0) ? 1 : i);
                if (oLayout.TabOrder != iWanted)
                {
                    iErrors++;
                    if (FixErr)
                        oLayout.TabOrder = iWanted;
                }
            }
            return iErrors;
        }

        public void Save()
        {
            if (m_sFullName.Length == 0)
                throw new InvalidOperationException(m_sName + " was never saved; use SaveAs");
            App.RaiseBeginSave(m_sFullName);
            DrawingFile.Save(this, m_sFullName);
        }

        public void SaveAs(string FullFileName)
        {
            string sFull = System.IO.Path.GetFullPath(FullFileName);
            App.RaiseBeginSave(sFull);
            DrawingFile.Save(this, sFull);
            m_sFullName = sFull;
            m_sName = System.IO.Path.GetFileName(sFull);
        }

        public void Close(bool SaveChanges, string FileName)
        {
            if (BeginClose != null)
                BeginClose();
            if (SaveChanges)
            {
                if (FileName != null && FileName.Length > 0)
                    SaveAs(FileName);
                else if (m_sFullName.Length > 0)
                    Save();
            }
            App.Documents.Remove(this);
        }
    }

    public class AcadLayouts : IEnumerable
    {
        private AcadDocument m_oDoc;
        internal ArrayList List = new ArrayList();

        internal AcadLayouts(AcadDocument pDoc) { m_oDoc = pDoc; }

        public int Count { get { return List.Count; } }
        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }

        public AcadLayout Item(object Index)
        {
            if (Index is string)
            {
                foreach (AcadLayout oLayout in List)
                    if (string.Compare(oLayout.Name, (string)Index, StringComparison.OrdinalIgnoreCase) == 0)
                        return oLayout;
                throw new ArgumentException("Layout not found: " + Index);
            }
            return (AcadLayout)List[Convert.ToInt32(Index)];
        }

        internal ArrayList InTabOrder()
        {
            ArrayList aSorted = new ArrayList(List);
            aSorted.Sort(new TabOrderComparer());
            return aSorted;
        }

        private class TabOrderComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                return ((AcadLayout)x).TabOrder.CompareTo(((AcadLayout)y).TabOrder);
            }
        }
    }

    /// <summary>
    /// A layout (Model or a paper layout) with its plot settings. The plot device is a .pc3 file found in
    /// the PrinterConfigPath folder, or "None" for the paper stored in the drawing.
    /// </summary>
    public class AcadLayout
    {
        internal AcadDocument Document;
        private string m_sName;
        private string m_sConfigName = "None";
        private string m_sCanonicalMediaName;
        internal double PaperWidth;             // mm, the paper stored in the drawing
        internal double PaperHeight;
        private string m_sViewToPlot = "";
        private AcadBlock m_oBlock = new AcadBlock();

        internal AcadLayout(AcadDocument pDoc, string pName)
        {
            Document = pDoc;
            m_sName = pName;
            PlotType = AcPlotType.acLayout;
        }

        public string Name { get { return m_sName; } }
        public int TabOrder { get; set; }
        public bool ModelType { get { return string.Compare(m_sName, "Model", StringComparison.OrdinalIgnoreCase) == 0; } }
        public AcadBlock Block { get { return m_oBlock; } }
        public AcPlotType PlotType { get; set; }

        /// <summary>The plot device; a name other than "None" must be a .pc3 file in the PrinterConfigPath folder.</summary>
        public string ConfigName
        {
            get { return m_sConfigName; }
            set
            {
                if (value != "None")
                    PlotDevice.Load(Document.App, value);
                m_sConfigName = value;
            }
        }

        /// <summary>The paper; with a .pc3 device it must be one of the device's paper sizes.</summary>
        public string CanonicalMediaName
        {
            get { return m_sCanonicalMediaName; }
            set
            {
                if (m_sConfigName != "None" && PlotDevice.Load(Document.App, m_sConfigName).Find(value) == null)
                    throw new ArgumentException("Invalid media name " + value + " for " + m_sConfigName);
                m_sCanonicalMediaName = value;
            }
        }

        /// <summary>Named view plotted when PlotType is acView.</summary>
        public string ViewToPlot
        {
            get { return m_sViewToPlot; }
            set
            {
                Document.Views.Item(value);
                m_sViewToPlot = value;
            }
        }

        /// <summary>Size of the current paper in millimetres.</summary>
        public void GetPaperSize(out double Width, out double Height)
        {
            PaperSize oSize = CurrentPaper();
            Width = oSize.Width;
            Height = oSize.Height;
        }

        public object GetCanonicalMediaNames()
        {
            if (m_sConfigName == "None")
                return new string[] { m_sCanonicalMediaName };
            ArrayList aNames = new ArrayList();
            foreach (PaperSize oSize in PlotDevice.Load(Document.App, m_sConfigName).Papers)
                aNames.Add(oSize.CanonicalName);
            return aNames.ToArray(typeof(string));
        }

        public string GetLocaleMediaName(string Name)
        {
            if (m_sConfigName != "None")
            {
                PaperSize oSize = PlotDevice.Load(Document.App, m_sConfigName).Find(Name);
                if (oSize != null)
                    return oSize.LocalName;
            }
            return Name.Replace('_', ' ');
        }

        /// <summary>The device file is read again on every use, so there is nothing cached to refresh.</summary>
        public void RefreshPlotDeviceInfo()
        {
        }

        internal PaperSize CurrentPaper()
        {
            if (m_sConfigName != "None")
            {
                PaperSize oSize = PlotDevice.Load(Document.App, m_sConfigName).Find(m_sCanonicalMediaName);
                if (oSize != null)
                    return oSize;
            }
            return new PaperSize(m_sCanonicalMediaName, m_sCanonicalMediaName.Replace('_', ' '), PaperWidth, PaperHeight);
        }
    }

    public class AcadViews : IEnumerable
    {
        internal ArrayList List = new ArrayList();

        public int Count { get { return List.Count; } }
        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }

        public AcadView Item(object Index)
        {
            if (Index is string)
            {
                foreach (AcadView oView in List)
                    if (string.Compare(oView.Name, (string)Index, StringComparison.OrdinalIgnoreCase) == 0)
                        return oView;
                throw new ArgumentException("View not found: " + Index);
            }
            return (AcadView)List[Convert.ToInt32(Index)];
        }
    }

    /// <summary>A named model-space window.</summary>
    public class AcadView
    {
        internal AcadView(string pName, double[] pCenter, double pWidth, double pHeight)
        {
            Name = pName;
            Center = pCenter;
            Width = pWidth;
            Height = pHeight;
        }

        public string Name { get; private set; }
        public object Center { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }
    }

    public class AcadBlock : IEnumerable
    {
        internal ArrayList List = new ArrayList();

        public int Count { get { return List.Count; } }
        public AcadEntity Item(object Index) { return (AcadEntity)List[Convert.ToInt32(Index)]; }
        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }
    }

    /// <summary>A drawing entity: its kind, extents (x1,y1)-(x2,y2) in drawing units and hyperlinks.</summary>
    public class AcadEntity
    {
        internal string Kind;
        internal double X1, Y1, X2, Y2;
        internal AcadHyperlinks m_oHyperlinks = new AcadHyperlinks();

        public string ObjectName
        {
            get
            {
                switch (Kind)
                {
                    case "text": return "AcDbText";
                    case "line": return "AcDbLine";
                    case "rect": return "AcDbPolyline";
                    case "circle": return "AcDbCircle";
                    case "viewport": return "AcDbViewport";
                    default: return "AcDbBlockReference";
                }
            }
        }

        public AcadHyperlinks Hyperlinks { get { return m_oHyperlinks; } }

        public void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            MinPoint = new double[] { Math.Min(X1, X2), Math.Min(Y1, Y2), 0 };
            MaxPoint = new double[] { Math.Max(X1, X2), Math.Max(Y1, Y2), 0 };
        }
    }

    public class AcadText : AcadEntity
    {
        public string TextString { get; set; }
    }

    public class AcadPViewport : AcadEntity
    {
    }

    public class AcadBlockReference : AcadEntity
    {
        internal ArrayList Attributes = new ArrayList();

        public string Name { get; internal set; }
        public bool HasAttributes { get { return Attributes.Count > 0; } }

        public object GetAttributes()
        {
            return Attributes.ToArray(typeof(AcadAttributeReference));
        }
    }

    public class AcadExternalReference : AcadBlockReference
    {
        public string Path { get; internal set; }
    }

    public class AcadAttributeReference
    {
        public string TagString { get; set; }
        public string TextString { get; set; }
    }

    public class AcadHyperlinks : IEnumerable
    {
        internal ArrayList List = new ArrayList();

        public int Count { get { return List.Count; } }
        public AcadHyperlink Item(object Index) { return (AcadHyperlink)List[Convert.ToInt32(Index)]; }
        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }

        /// <summary>
        /// Takes only the URL here; AutoCAD's Add also accepts an optional description and named
        /// location, which stay null on links made this way.
        /// </summary>
        public AcadHyperlink Add(string Name)
        {
            AcadHyperlink oLink = new AcadHyperlink();
            oLink.URL = Name;
            List.Add(oLink);
            return oLink;
        }
    }

    public class AcadHyperlink
    {
        public string URL { get; set; }
        public string URLDescription { get; set; }
        public string URLNamedLocation { get; set; }
    }

    /// <summary>Custom drawing properties (DWGPROPS).</summary>
    public class AcadSummaryInfo
    {
        internal OrderedDictionary Custom = new OrderedDictionary();

        public int NumCustomInfo() { return Custom.Count; }

        public void AddCustomInfo(string key, string Value)
        {
            if (Custom.Contains(key))
                throw new ArgumentException("Custom property exists: " + key);
            Custom.Add(key, Value);
        }

        public void GetCustomByKey(string bstrName, out string pbstrValue)
        {
            if (!Custom.Contains(bstrName))
                throw new ArgumentException("No custom property " + bstrName);
            pbstrValue = (string)Custom[bstrName];
        }

        public void SetCustomByKey(string bstrName, string bstrValue)
        {
            if (!Custom.Contains(bstrName))
                throw new ArgumentException("No custom property " + bstrName);
            Custom[bstrName] = bstrValue;
        }
    }

    public class AcadPlot
    {
        private AcadDocument m_oDoc;

        internal AcadPlot(AcadDocument pDoc) { m_oDoc = pDoc; }

        /// <summary>Plots the active layout (its view when PlotType is acView) to a PostScript file with the given .pc3 device (or the layout's).</summary>
        public bool PlotToFile(string plotFile, object plotConfig)
        {
            AcadLayout oLayout = m_oDoc.ActiveLayout;
            string sDevice = (plotConfig as string) ?? oLayout.ConfigName;
            PlotDevice.Load(m_oDoc.App, sDevice).Plot(m_oDoc, oLayout, plotFile);
            // The result is fixed at true here, whereas AutoCAD's PlotToFile reports whether the
            // plot succeeded.
            return true;
        }
    }

    /// <summary>Point input: the stand-in's command line is the console (a line "x,y").</summary>
    public class AcadUtility
    {
        public object GetPoint(object Point, object Prompt)
        {
            // The base point is ignored in this stub; AutoCAD draws a rubber-band line from it
            // while the user picks.
            return ReadPoint(Prompt);
        }

        public object GetCorner(object Point, object Prompt)
        {
            // The base point is ignored in this stub; AutoCAD drags a rectangle from it to the
            // picked corner.
            return ReadPoint(Prompt);
        }

        private static double[] ReadPoint(object pPrompt)
        {
            Console.Write((pPrompt as string) ?? "Specify point: ");
            string sLine = Console.ReadLine();
            if (sLine == null || sLine.Trim().Length == 0)
                throw new InvalidOperationException("Point input cancelled");
            string[] aParts = sLine.Split(',');
            return new double[] {
                double.Parse(aParts[0].Trim(), CultureInfo.InvariantCulture),
                double.Parse(aParts[1].Trim(), CultureInfo.InvariantCulture), 0 };
        }
    }
}
