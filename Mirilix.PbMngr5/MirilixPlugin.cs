using System;
using System.Windows.Forms;
using System.IO;

namespace Mirilix.PbMngr5
{
	/// <summary>
	/// Base application plugin.  Derive new plugins from this class.
	/// This class prepares the plugin list and handles routines specific
	/// to this plugin object.
	/// </summary>
	public abstract class MirilixPlugin
	{
		/// <summary>Registry key path for this app.</summary>
		protected string	m_sRegKeyPath;
		/// <summary>The product name.</summary>
		/// <example>Autocad 2000</example>
		protected string	m_sProductName;
		/// <summary>A description of the product.</summary>
		protected string	m_sDescription;
		/// <summary>The AutoCAD install folder.</summary>
		protected string	m_sAppFolder;
		/// <summary>True if this plugin is selected for install.</summary>
		protected bool		m_bSelected;
		/// <summary>True if all install paths are valid.</summary>
		protected bool		m_bIsInitialized;
		/// <summary>Internally used to sync item state to UI.</summary>
		protected int		m_index;

		/// <summary>Constructor.</summary>
		public MirilixPlugin(string pRegKeyPath)
		{
			m_sRegKeyPath		= "";
			m_sProductName		= "";
			m_sAppFolder		= "";
			m_bSelected			= false;
			m_bIsInitialized	= false;
			m_index				= 0;

			m_sRegKeyPath		= pRegKeyPath;
			m_sDescription		= "";
		}

		/// <summary>True to install for this plugin.</summary>
		public bool IsSelected
		{
			get { return m_bSelected; }
		}

		/// <summary>True if all install paths are valid.</summary>
		public bool IsInitialized
		{
			get { return m_bIsInitialized; }
		}

		/// <summary>The product name.</summary>
		public string ProductName
		{
			get { return m_sProductName; }
			set { m_sProductName = value; }
		}

		/// <summary>A description of the product.</summary>
		public string Description
		{
			get { return m_sDescription; }
		}

		/// <summary>
		/// Gets the plugin ready to support the application.  Read the
		/// registry or any other configuration file.
		/// </summary>
		public abstract bool Init();

		/// <summary>Install menu files for this type of plugin.</summary>
		public abstract bool AddMenus();

		/// <summary>Delete menu and related files.</summary>
		public abstract bool DeleteMenus();

		/// <summary>
		/// Adds this plugin to a UI list object.
		/// The plugin determines what to display and when to show it as selected.
		/// </summary>
		public virtual void AddTo(CheckedListBox pList)
		{
			if ((pList != null) && (m_bIsInitialized))
			{
				// Remembers the list position; Update reads the checkbox at this index, so the
				// list order must not change afterwards.
				m_index = pList.Items.Add(m_sProductName);
				pList.SetItemChecked(m_index, m_bSelected);
			}
		}

		/// <summary>
		/// Updates this plugin selected state based on data from the UI list.
		/// </summary>
		public virtual bool Update(CheckedListBox pList)
		{
			try
			{
				FormPbMngr.log.Begin("MirilixPlugin.Update");
				bool selected = pList.GetItemChecked(m_index);

				// If selection state has changed, perform the action required.
				if (m_bSelected != selected)
				{
					m_bSelected = selected;

					if (selected)
					{
						return AddMenus();
					}
					else
					{
						return DeleteMenus();
					}
				}
			}
			catch (Exception e)
			{
				FormPbMngr.log.Err(null, null, e);
				return false;
			}
			finally
			{
				FormPbMngr.log.End(null);
			}
			return true;
		}

		/// <summary>
		/// Appends pSourceFile's full text to the end of pDestFile, creating pDestFile if absent; returns false
		/// on any IO error.
		/// </summary>
		public bool FileAppend(string pDestFile, string pSourceFile)
		{
			try
			{
				FormPbMngr.log.Begin("MirilixPlugin.FileAppend");
				using (StreamWriter streamWriter = File.AppendText(pDestFile))
				using (StreamReader streamReader = new StreamReader(File.OpenRead(pSourceFile)))
				{
					streamWriter.Write(streamReader.ReadToEnd());
				}
				return true;
			}
			catch (Exception e)
			{
				FormPbMngr.log.Err(null, null, e);
				return false;
			}
			finally
			{
				FormPbMngr.log.End(null);
			}
		}

		// This method retrieves the path of the Application Data folder
		// for the current user.
		public string GetCurrentUserAppDataPath()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
		}
	}
}
