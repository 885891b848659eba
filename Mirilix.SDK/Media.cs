/*
 * Describes one paper size and stores it under a per-media subkey of the current user's registry.
 * An instance comes either from explicit values or from a subkey named after the media name. In
 * both cases init stores the values and derives FormName, FormType and Units from the local name.
 * Save writes LocalName, Width, Height and Display back in the format the loading constructor
 * reads, and CompareTo gives a sort order for lists of sizes.
 */
namespace Mirilix.SDK
{
	using System;
	using System.Runtime.InteropServices;
	using Microsoft.Win32;
	/// <summary>
	/// Media describes a media size. It contains the local name, physical size, display, etc.
	/// </summary>
	[GuidAttribute("D3DAA80C-5DD2-4815-865E-678CF1319980")]
	public sealed class Media : IComparable
	{
		//Registry Keys
		public const String REG_KEY_MEDIA =             @"Software\Mirilix Software\Pushbutton PDF\AutoCAD\Media";

		//Member Variables
		private String m_sLocalName;
		private String m_sMediaName;
		private String m_sFormName;
		private String m_sFormType;
		private double m_dWidth;
		private double m_dHeight;
		private bool m_bDisplay;
		private MediaUnits m_eUnits;

		//Constructor
		public Media(String pMediaName, String pLocalName, double pWidth, double pHeight, bool pDisplay)
		{
			init(pMediaName, pLocalName, pWidth, pHeight, pDisplay);
		}
		/// <summary>
		/// When the subkey is missing or a value fails to parse, init is not reached and the fields
		/// keep their defaults: null names, zero sizes and a false Display.
		/// </summary>
		public Media(String pMediaName)
		{
			RegistryKey oMediaNameKey = null;
			try
			{
				oMediaNameKey = Registry.CurrentUser.OpenSubKey(Media.REG_KEY_MEDIA + "\\" + pMediaName);
				if (oMediaNameKey != null)
				{
					String sLocalName = (String) oMediaNameKey.GetValue("LocalName");
					// Width and Height are stored as strings and parsed with the en-US number
					// format, so "8.5" reads the same under any machine culture.
					double dWidth = Double.Parse((String) oMediaNameKey.GetValue("Width"), PushbuttonPub.NFI);
					double dHeight = Double.Parse((String) oMediaNameKey.GetValue("Height"), PushbuttonPub.NFI);
					// A missing Display value counts as "1", so a size is shown unless it was
					// saved as hidden.
					bool bDisplay = ((String) oMediaNameKey.GetValue("Display", "1") == "1") ? true : false;
					init(pMediaName, sLocalName, dWidth, dHeight, bDisplay);
				}
			}
			catch (Exception e)
			{
				//No Media, or key corrupted missing value...
			}
			finally
			{
				if (oMediaNameKey != null)
					oMediaNameKey.Close();
			}
		}

		//Member Functions
		private void init(String pMediaName, String pLocalName, double pWidth, double pHeight, bool pDisplay)
		{
			m_bDisplay = pDisplay;
			m_sLocalName = pLocalName;
			m_sMediaName = pMediaName;
			m_dWidth = pWidth;
			m_dHeight = pHeight;
			m_sFormName = null;
			m_eUnits = MediaUnits.Unknown;
			try
			{
				if (m_sLocalName.Length > 0)
				{
					// Example: "Letter (8.5 x 11 Inches)" has '(' at index 7, giving FormName
					// "LETTER " with its trailing space; "A4" has no '(' and keeps its original
					// case.
					int iStart = m_sLocalName.IndexOf('(');
					if (iStart > 0)
						m_sFormName = m_sLocalName.Substring(0, iStart).ToUpper();
					else
						m_sFormName = m_sLocalName;
					// With the same name the first space is at index 6, so FormType is "LETTER"; a
					// name with no space, or one starting with a space, gets an empty FormType.
					iStart = m_sLocalName.IndexOf(' ');
					if (iStart > 0)
						m_sFormType = m_sLocalName.Substring(0, iStart).ToUpper();	
					else
						m_sFormType = "";//We don't need to give user warning.
				}

				// "Inches" is checked first and both checks are case-sensitive, so a name
				// containing only "mm" leaves Units as Unknown.
				if (m_sLocalName.IndexOf("Inches", 0) > -1)  
					m_eUnits = MediaUnits.Inches;
				else if (m_sLocalName.IndexOf("MM", 0) > -1)
					m_eUnits = MediaUnits.Millimeters;
				
			}
			catch (Exception e)
			{
				// Reached when LocalName is null, so FormName also ends up null.
				m_sFormName = m_sLocalName;
			}
		}
		/// <summary>
		/// Orders by FormName, then Width, then Height, and finally MediaName. A null name sorts
		/// before any name.
		/// </summary>
		public int CompareTo(Object o)
		{
			if (o == null) return 1;
			if (o.GetType() != this.GetType()) throw new ArgumentException();
			Media m = (Media)o;
			int ret = String.Compare(FormName, m.FormName);
			if (ret != 0) return ret;
			if (Width < m.Width) return -1;
			if (Width > m.Width) return 1;
			if (Height < m.Height) return -1;
			if (Height > m.Height) return 1;
			return String.Compare(MediaName, m.MediaName);
		}
		public void Save()
		{
			RegistryKey oMediaNameKey = null;
			try
			{
				oMediaNameKey = Registry.CurrentUser.CreateSubKey(Media.REG_KEY_MEDIA + "\\" + m_sMediaName);
				if (oMediaNameKey != null)
				{
					//Save values
					oMediaNameKey.SetValue("LocalName", m_sLocalName);
					oMediaNameKey.SetValue("Width", m_dWidth.ToString(PushbuttonPub.NFI));
					oMediaNameKey.SetValue("Height", m_dHeight.ToString(PushbuttonPub.NFI));
					oMediaNameKey.SetValue("Display", m_bDisplay ? "1" : "0");
				}
			}
			catch (Exception e)
			{
				//No Media, or key corrupted missing value...
			}	
			finally
			{
				if (oMediaNameKey != null)
					oMediaNameKey.Close();
			}
		}

		//Properties
		public String LocalName
		{
			get{return m_sLocalName;}
		}
		public String FormName
		{
			get{return m_sFormName;}
		}
		public String FormType
		{
			get{return m_sFormType;}
		}
		public String MediaName
		{
			get{return m_sMediaName;}
		}
		public double Width
		{
			get{return m_dWidth;}
		}
		public double Height
		{
			get{return m_dHeight;}
		}
		public bool Display
		{
			get{return m_bDisplay;}
			set{m_bDisplay = value;}
		}
		public MediaUnits Units
		{
			get{return m_eUnits;}
		}

		public override String ToString()
		{
			return m_sLocalName;
		}
	}
}
