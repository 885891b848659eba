using System;
using System.Runtime.InteropServices;

namespace Mirilix.SDK
{
	/// <summary>
	/// Page setup values live in the DataHash table. New objects default to the native page setup
	/// type and are not yet initialized.
	/// </summary>
	[Guid("C8925027-90EF-4284-B7E0-C2A1AAF310D3")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    abstract public class APageSetup : DataHash, IPageSetup
    {
        protected pbPageSetupTypeEnu m_epbPageSetupType;
        protected bool m_bIsInitialed;    // Initalize the native page setup at most once per object creation.

        public APageSetup()
        {
            m_bIsInitialed = false;
            m_epbPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
        }

        [DispId(1)]
        public abstract bool Initialize(
            ANativeDoc pNativeDoc);

        [DispId(2)]
        public abstract bool Initialize(
            ANativeDoc pNativeDoc,
            pbPageSetupTypeEnu pPageSetupType);

        [DispId(3)]
        public abstract bool Update(
            ANativeDoc pNativeDoc);

        /// <summary>
        /// Restores the pagesetup to the state it had when it was last initialized.
        /// </summary>
        [DispId(4)]
        public abstract void Restore();

        /// <summary>
        /// Set the wrapper pagesetup media (paper size) from a Mirilix Media class.
        /// </summary>
        /// <param name="pMedia">The Mirilix wrapper object for a populated media list.</param>
        [DispId(5)]
        public abstract void SetMedia(Media pMedia);

        [DispId(6)]
        public pbPageSetupTypeEnu PageSetupType
        {
            set
            {
                m_epbPageSetupType = value;
            }
            get
            {
                return m_epbPageSetupType;
            }   
        }

        /// <summary>
        /// Only subclasses set m_bIsInitialed. This base class never sets it to true.
        /// </summary>
        [DispId(7)]
        public bool IsInitiallized
        {
            get
            {
                return m_bIsInitialed;
            }
        }
    }
}
