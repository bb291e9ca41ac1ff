using System;
using Microsoft.Win32;

namespace ClassLib
{
    /// <summary>
    /// Common routines for accessing the registry.
    /// </summary>
    public class Registry
    {
        /// <summary>
        /// Every key path below is built by appending to this one, and all reads and writes go to
        /// HKEY_LOCAL_MACHINE under it.
        /// </summary>
        private static string m_strBaseKey = @"Software\DORRORIA Technologies\smartSECTION 5.0\";

        public Registry()
        {
        }
		
        /// <summary>
        /// Function to load registered listing items .
        /// signature is     EntryName0 = \p1\p2
        /// , EntryName1 =..... EntryNameN as \pm\pn
        /// </summary>
        /// <param name="aItem1">First Part of the mask EnttryName without Index for eg. for aboveEntryName</param>
        /// <param name="aItem2">Second Part of the Entry Name which comes after sub key (for above case it will be null</param>
        /// <param name="aValues">String[] where listings have to be stored</param>
        /// <returns></returns>
        /// aItem1 = "EntryName"
        /// aItem2= null
        public static int LoadListItems(string aItem1, string aItem2, ref string[] aValues)
        {
            int nNoOfItems = 0;
            try
            {
                int nIndex = 0;	
                string strExtKey = null;
                string strItem;
                // Indices are probed in order from 0; the first index whose value is absent ends
                // the scan, so a gap hides every later entry.
                while(true)
                {
                    strItem = aItem1 + nIndex.ToString();
                    // With aItem2 set, each index gets its own subkey (for example "\Recent3")
                    // holding a value named aItem2; otherwise the values sit directly under the
                    // base key as aItem1 + index.
                    if (aItem2 != null)
                    {
                        strExtKey = "\\" + aItem1 + nIndex.ToString();
                        strItem = aItem2;
                    }
                    if(KeyExists(strExtKey, strItem))
                    {
                        string strKeyToLoad = GetValueFromRegistry(strExtKey, strItem, "");
                        // An empty string marks a deleted slot; it is skipped without using a
                        // place in aValues.
                        if (strKeyToLoad == "")
                            nIndex++;
                        else
                        {
                            aValues[nNoOfItems++] = strKeyToLoad;
                            // Reading stops after 256 items, matching the 256-slot arrays used by
                            // SaveListItem and DeleteListItem.
                            if (nNoOfItems > 255)
                                break;
                            nIndex++;
                        }
                    }
                    else
                        break;
                }
            }
            catch 
            {
                return -1;
            }
            return nNoOfItems;
        }

        /// <summary>
        /// Function that Checks if the key exists above the the current key in registry
        /// </summary>
        /// <param name="aExtKey"></param>
        /// <param name="aKey"></param>
        /// <returns></returns>
        public static bool KeyExists(string aExtKey, string aKey)
        {
            RegistryKey regSmartSection = Microsoft.Win32.Registry.LocalMachine;
            
            try
            {
                RegistryKey key;
                if (aExtKey == null)
                {
                    key = regSmartSection.OpenSubKey(m_strBaseKey);
                }
                else
                {
                    key = regSmartSection.OpenSubKey(m_strBaseKey + aExtKey);
                }

                // Not found if key is null or has no such value
                if (key != null)
                {
                    using (key)
                        if (key.GetValue(aKey) == null)
                            return false;
                }
                else
                {
                    return false;
                }
            }
            catch(Exception e)
            {
                throw new Exception( "Registry error: " + e.Message );
            }

            return true;
        }//function KeyExists

        /// <summary>
        /// Function that Returns string from registry
        /// </summary>
        /// <param name="aExtKey"></param>
        /// <param name="aKey">Registry key to get value</param>
        /// <param name="aResult">Result string (if aKey is not found)</param>
        /// <returns></returns>
        public static string GetValueFromRegistry(string aExtKey, string aKey, string aResult)
        {
            // Open key s1:smartSECTION.s2:5.0.aExtKey
            RegistryKey regSmartSection = Microsoft.Win32.Registry.LocalMachine;

            try
            {
                RegistryKey key;
                if (aExtKey == null)
                {
                    key = regSmartSection.OpenSubKey(m_strBaseKey);
                }
                else
                {
                    key = regSmartSection.OpenSubKey(m_strBaseKey + aExtKey);
                }

                if (key == null)
                    return aResult;

                object val;
                using (key)
                    val = key.GetValue(aKey);

                if (val == null)
                {
                    return aResult;
                }

                return val.ToString();
            }
            catch (Exception exp)
            {
                throw new Exception("Registry error: " + exp.Message);
            }
            finally
            {
                regSmartSection.Close();
            }
        }//function GetValueFromRegistry

        /// <summary>
        /// Function to delete entries from registry
        /// </summary>
        /// <param name="aItem"></param>
        /// <param name="aValue"></param>
        /// <returns></returns>
        public static bool DeleteListItem(string aItem, string aValue)
        {
            try
            {
                // Limit number of stored entries to 255
                string [] strItems = new string[256];
                int nIndex    = 0;
                int nItemIndx = 0;
                bool bDeleted = false;
                string strItem;

                // Save items to be saved
                while(true)
                {
                    strItem = aItem + nIndex.ToString();

                    if (!KeyExists(null, strItem))
                        break;

                    // Get registered item
                    string str = GetValueFromRegistry(null, strItem, "");

                    if( (aValue == null) || (str == aValue) )
                    {
                        nIndex++;
                        bDeleted = true;
                        // The matching slot is blanked at once, before the write-back below, so a
                        // failure partway leaves it empty rather than still holding the deleted
                        // value.
                        SetValueToRegistry(null, strItem, "");
                        continue;
                    }
                    else
                    {
                        // Check if result of this API was to delete entry from registry with null for aRegPath
                        if (str == "")
                        {
                            nIndex++;
                            continue;
                        }

                        strItems[nItemIndx++] = str;
                        if (nItemIndx > 255)
                            break;
                        nIndex++;
                    }                
                }//while

                if( !bDeleted )
                    return bDeleted;

                // Write back items
                for(int i=0; i<nIndex; i++)
                {
                    strItem = aItem + i.ToString();

                    if(i >= nItemIndx)
                    {
                        SetValueToRegistry( null, strItem, "");
                    }
                    else
                    {
                        SetValueToRegistry( null, strItem, strItems[i]);
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }//function DeleteListItem

        /// <summary>
        /// Function to add an entry to the registry
        /// </summary>
        /// <param name="aExtKey"></param>
        /// <param name="aKey"></param>
        /// <param name="aValue"></param>
        /// <returns></returns>
        public static bool SetValueToRegistry(string aExtKey, string aKey, string aValue)
        {
            RegistryKey regSmartSection = Microsoft.Win32.Registry.LocalMachine;

            try
            {
                RegistryKey key;
                if (aExtKey == null)
                {
                    key = regSmartSection.CreateSubKey(m_strBaseKey);
                }
                else
                {
                    key = regSmartSection.CreateSubKey(m_strBaseKey + aExtKey);
                }
                using (key)
                    key.SetValue(aKey, aValue);
            }
            catch (Exception e)
            {
                throw new Exception("Registry error: " + e.Message);
            }
            finally
            {
                regSmartSection.Close();
            }
            return true;
        }//function SetValueToRegistry

        /// <summary>
        /// Function to save registry values
        /// </summary>
        /// <param name="aItem"></param>
        /// <param name="aValue"></param>
        /// <param name="aToLower"></param>
        /// <returns></returns>
        public static bool SaveListItem(string aItem, string aValue, bool aToLower)
        {
            try
            {
                if (aToLower)
                    aValue = aValue.ToLower();

                // Limit number of stored entries to 255
                string[] strItems = new string[256];
                int nIndex = 0;
                string strItem = "";
                int nItemIndx = 0;

                // Save items to be saved
                while(true)
                {
                    strItem = aItem + nIndex.ToString();

                    if (!KeyExists(null, strItem))
                        break;

                    // Get registered item
                    string str = GetValueFromRegistry(null, strItem, "");
                    // The comparison is exact and case-sensitive; it runs after the optional
                    // lowercasing.
                    if (str == aValue)
                        return true;

                    // Check if result of this API was to delete entry from registry with null for aRegPath
                    if (str == "")
                    {
                        nIndex++;
                        continue;
                    }

                    strItems[nItemIndx++] = str;                
                    // At most 255 old entries are kept, so with the new value the list never
                    // passes 256.
                    if (nItemIndx > 254)
                        break;
                    nIndex++;
                }//while

                // Save shifted items
                strItem = aItem + "0";
                SetValueToRegistry( null, strItem, aValue);
                for(int i=1; i<=nItemIndx; i++)
                {
                    strItem = aItem + i.ToString();
                    SetValueToRegistry( null, strItem, strItems[i-1]);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }//function SaveListItem
    }
}
