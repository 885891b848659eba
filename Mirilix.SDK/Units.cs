/*
 * Holds a current measurement unit and converts lengths among inches, millimeters and pixels by
 * going through inches. String helpers parse input and format text boxes. The current unit is the
 * base for ConvertFromBaseUnit and ConvertToBaseUnit, and changing it raises OnUnitsChanged.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.SDK
{
	/// <summary>
	/// Units Class
	/// </summary>
    [System.Runtime.InteropServices.GuidAttribute("D3DAA80C-5DD2-4815-865E-678CF1319006")]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Units
    {
        #region CLASS MEMBERS
        /// <summary>
        /// Measurement Units in parsable format
        /// </summary>
        public enum BbUnits
        {
            Inches,
            Millimeters,
            Pixels
        }

        /// <summary>
        /// Raised by the Unit setter only when the value actually changes, and before the field is
        /// updated.
        /// </summary>
        public event OnUnitsChangedDelegate OnUnitsChanged;
        #endregion

        #region CONSTANTS
        /// <summary>
        /// Each factor is the number of units per inch; Convert divides by the source factor and
        /// multiplies by the target one.
        /// </summary>
        private const double InchesConvert = 1.0;
        private const double MillimetersConvert = 25.4;
        private const double PixelsConvert = 72.0;
        #endregion

        #region LOCAL VARIABLES
        private BbUnits m_eUnit;
        #endregion

        #region CONSTRUCTOR
        public Units(BbUnits pUnits)
        {
            m_eUnit = pUnits;
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Current unit
        /// </summary>
        public BbUnits Unit
        {
            get
            {
                return m_eUnit;
            }
            // Handlers receive the new unit as an argument but still read the old one from Unit,
            // because the field is assigned after the event fires.
            set
            {
                if (m_eUnit != value)
                {
                    if (OnUnitsChanged != null)
                    {
                        OnUnitsChanged(value);
                    }
                    m_eUnit = value;
                }
            }
        }
        #endregion

        #region METHODS
        public string UnitText(BbUnits pUnit)
        {
            switch (pUnit)
            {
                case BbUnits.Inches:
                    return "Inches";
                case BbUnits.Millimeters:
                    return "mm";
                case BbUnits.Pixels:
                    return "Pixels";
                // Values outside the enum give an empty label.
                default:
                    return "";
            }
        }

        public void FormatTextBox(ref TextBox pTextBox, BbUnits pUnit)
        {
            // Empty text is left alone; any other text goes through Double.Parse, which throws on
            // non-numeric input, so callers must validate first.
            if (pTextBox.Text != "")
            {
                switch (pUnit)
                {
                    case BbUnits.Inches:
                        pTextBox.Text = String.Format("{0:0.00}", Double.Parse(pTextBox.Text));
                        break;
                    case BbUnits.Millimeters:
                        // Millimeters keep one decimal, e.g. "3.14159" becomes "3.1", where inches
                        // and pixels keep two ("3.14").
                        pTextBox.Text = String.Format("{0:0.0}", Double.Parse(pTextBox.Text));
                        break;
                    case BbUnits.Pixels:
                        pTextBox.Text = String.Format("{0:0.00}", Double.Parse(pTextBox.Text));
                        break;
                    default:
                        break;
                }
            }
        }

        public void FormatTextBox(ref TextBox pTextBox)
        {
            FormatTextBox(ref pTextBox, m_eUnit);
        }

        /// <summary>
        /// Normalizes to inches, then scales out: 50.8 mm becomes 50.8 / 25.4 = 2 inches, then 2 *
        /// 72 = 144 pixels. An enum value outside the three cases leaves the result at 0.0.
        /// </summary>
        public double Convert(double pInput, BbUnits pBaseUnit, BbUnits pTargetUnit)
        {
            double dInches = 0.0;
            double Target = 0.0;

            switch (pBaseUnit)
            {
                case BbUnits.Inches:
                    dInches = pInput;
                    break;
                case BbUnits.Millimeters:
                    dInches = pInput / MillimetersConvert;
                    break;
                case BbUnits.Pixels:
                    dInches = pInput / PixelsConvert;
                    break;
            }

            switch (pTargetUnit)
            {
                case BbUnits.Inches:
                    Target = dInches;
                    break;
                case BbUnits.Millimeters:
                    Target = dInches * MillimetersConvert;
                    break;
                case BbUnits.Pixels:
                    Target = dInches * PixelsConvert;
                    break;
            }

            return Target;
        }

        /// <summary>
        /// Converts from the current unit to pUnit; with Inches current, 2 becomes 50.8 for
        /// Millimeters.
        /// </summary>
        public double ConvertFromBaseUnit(double pInput, BbUnits pUnit)
        {
            return Convert(pInput, m_eUnit, pUnit);
        }

        public String ConvertFromBaseUnit(string pInput, BbUnits pUnit)
        {
            double dUnit;
            try
            {
                dUnit = Double.Parse(pInput);
            }
            catch (Exception)
            {
                // Unparsable input yields an empty string instead of throwing.
                return "";
            }

            return ConvertFromBaseUnit(dUnit, pUnit).ToString();
        }

        /// <summary>
        /// The reverse direction: pUnit is the source and the current unit the target.
        /// </summary>
        public double ConvertToBaseUnit(double pInput, BbUnits pUnit)
        {
            return Convert(pInput, pUnit, m_eUnit);
        }

        public String ConvertToBaseUnit(string pInput, BbUnits pUnit)
        {
            double dUnit;
            try
            {
                dUnit = Double.Parse(pInput);
            }
            catch (Exception)
            {
                return "";
            }

            return ConvertToBaseUnit(dUnit, pUnit).ToString();
        }

        #endregion

    }
}
