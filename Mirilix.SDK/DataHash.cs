using System;
using System.Collections;
using System.Runtime.InteropServices;
//
// Extent the data hash system used in Common to not just save
// preferences, but to also hold page setup and conversion settings.
//
namespace Mirilix.SDK
{
    /// <summary>
    /// Loosely typed key/value store. Values may be strings read from XML config or native boxed
    /// values. The typed getters coerce between them and return 0, false or "" for missing keys.
    /// </summary>
    [Guid("D3DAA80C-5DD2-4815-865E-678CF1319999")]
    [ComVisible(false)]
    public class DataHash
    {
        protected Hashtable m_oSettings;

        private Hashtable m_oBackupSettings;

        public DataHash()
        {
            m_oSettings = new Hashtable();
        }

        /// <summary>
        /// Retrieve a value from the hash table.
        /// </summary>
        /// <param name="key">The key to look up.</param>
        /// <returns>The value or null if not found.</returns>
        public Object Get(string key)
        {
            return m_oSettings[key];
        }

        /// <summary>
        /// A string counts as true unless it is exactly "0", so "false" or "" read as true. A
        /// nonzero int is true. Other types are cast, and a failed cast is logged and yields false.
        /// </summary>
        public bool GetBool(string key)
        {
            
            Object
                obj = m_oSettings[key];
            
            bool
                returnValue = false;

            if (obj == null)
            {
                return false;
            }
            
            // Need to convert from string to bool
            // because the data hash could have values loading in 
            // from the config file (these values are stored in XML
            // as strings.)

            try
            {
                if (obj.GetType() == typeof(System.String))
                {
                    returnValue = ((string)obj == "0") ? false : true;
                }
                else if (obj.GetType() == typeof(int))
                {
                    returnValue = ((int)obj == 0) ? false : true;
                }
                else
                {
                    returnValue = (bool)obj;
                }
            }
            catch (Exception ex)
            {
                // Log any conversion problems...
                PushbuttonPub.log.Err("SDK.DataHash.GetBool()", "key = " + key, ex);
            }

            return returnValue;
        }

        /// <summary>
        /// An unparseable string is logged and yields 0, and a bool gives 1 or 0. Any other type is
        /// unboxed as int outside the try, so a stored double or long throws to the caller.
        /// </summary>
        public int GetInt(string key)
        {
            Object
                obj = m_oSettings[key];

            int
                returnValue = 0;

            if (obj == null)
            {
                return 0; 
            }

            if (obj.GetType() == typeof(System.String))
            {
                try
                {
                    returnValue = Int32.Parse((string)obj);
                }
                catch (Exception ex)
                {
                    // Log any conversion problems...
                    PushbuttonPub.log.Err("SDK.DataHash.GetInt()", "key = " + key, ex);
                    returnValue = 0;
                }
            }
            else if (obj.GetType() == typeof(bool))
            {
                returnValue = ((bool)obj == true) ? 1 : 0;
            }
            else
            {
                returnValue = (int)obj;
            }

            return returnValue;
        }

        /// <summary>
        /// A boxed int is not converted here. Only double, bool and numeric strings are read, and a
        /// parse failure is logged and yields 0.0.
        /// </summary>
        public double GetDouble(string key)
        {

            Object
                obj = m_oSettings[key];

            double
                returnValue = 0.0;

            if (obj == null)
            {
                return 0.0; 
            }

            if (obj.GetType() == typeof(System.String))
            {
                try
                {
                    returnValue = Double.Parse((string)obj);
                }
                catch (Exception ex)
                {
                    // Log any conversion problems...
                    PushbuttonPub.log.Err("SDK.DataHash.GetDouble()", "key = " + key, ex);
                }
            }
            else if (obj.GetType() == typeof(bool))
            {
                returnValue = ((bool)obj == true) ? 1.0 : 0.0;
            }
            else
            {
                returnValue = (double)obj;
            }

            return returnValue;
        }

        public string GetString(string key)
        {

            Object
                obj = m_oSettings[key];

            if (obj == null)
            {
                return "";
            }

            // Bools become "1" or "0", which is the form GetBool and GetInt read back.
            if (obj.GetType() == typeof(bool))
            {
                return ((bool)obj == true) ? "1" : "0";
            }
            else
            {
                return obj.ToString();
            }
        }

        /// <summary>
        /// Set a value in the hash table.
        /// </summary>
        /// <param name="key">The key to save.</param>
        /// <param name="o">The value of the key.</param>
        public void Set(string key, Object o)
        {
            // Null never clears a key. The earlier value stays.
            if (o == null)
            {
                return;    // Bail out for null objects
            }
            else
            {
                m_oSettings[key] = o;
            }
        }

        /// <summary>
        /// Set a value in the hash table as a string.
        /// </summary>
        /// <param name="key">The key to save.</param>
        /// <param name="o">The value of the key.</param>
        public void SetString(string key, Object o)
        {
            if (o == null)
            {
                return;    // Bail out for null objects
            }
            
            // Bools are stored as "1" or "0" so they round-trip like values loaded from config.
            if (o.GetType() == typeof(System.Boolean))
            {
                bool value = (bool)o;
                m_oSettings[key] = (value == false) ? "0" : "1";
            }
            else
            {
                m_oSettings[key] = o.ToString();
            }
        }

        /// <summary>
        /// This takes a shallow snapshot. Stored objects are shared with the live table, and only
        /// the key set and references are copied.
        /// </summary>
        protected void UpdateSettings()
        {
            try
            {
                m_oBackupSettings = ((Hashtable)(m_oSettings.Clone()));
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("SDK.DataHash.UpdateSettings()", "", ex);
            }
        }

        /// <summary>
        /// Restoring copies the snapshot, so it stays reusable for later restores. Before any
        /// UpdateSettings there is no snapshot, and the error is logged with the settings left
        /// unchanged.
        /// </summary>
        protected void RestoreSettings()
        {
            try
            {
                m_oSettings = ((Hashtable)(m_oBackupSettings.Clone()));
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("SDK.DataHash.RestoreSettings()", "", ex);
            }
        }
    }
}
