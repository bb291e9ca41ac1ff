using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Configuration;
using System.Threading;
using System.Runtime.Serialization.Formatters.Soap;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO.Compression;
using Xml = System.Xml;
using callerel;
using callerel.Infrastructure.Shared;


namespace ClassLib
{
    /// <summary>
    /// Can happen that when serializing to xml and deserializing
    /// the schema of the datatypes may be changed (by adding members)
    /// this creates a problem as those values are set to default, but may be needed
    /// For an example of this, take a look at the TopBaseDepths datatype (used by the histogram)
    /// there is a member called ContainsDefinedDepths that may be false when describilized
    /// after reading the xml file it now needs after deserialize to be set to true
    /// so the RecurseAfterDeserialize iterates through all objects calling AfterDeserialize
    /// giving the object a chance to set default values, etc
    /// </summary>
    public class XmlVersioner : IXmlVersioner
    {
        private static BindingFlags bindingFlags = BindingFlags.Public | System.Reflection.BindingFlags.Instance;
        private Dictionary<object, bool> processed;
        #region IXmlVersioner Members

        public virtual void AfterDeserialize(object deserializedObject)
        {
            // A new map is built for each call, so an object handled in one call is visited again
            // in the next. Keys use each type's Equals and GetHashCode, so two distinct objects
            // that compare equal are treated as one and only the first is visited.
            processed = new Dictionary<object, bool>();// record objects processed to avoid infinite recursion of circular references
            this.RecurseAfterDeserialize(deserializedObject, processed);
        }

        private void RecurseAfterDeserialize(object obj, Dictionary<object, bool> processed)
        {
            if (obj == null)
                return;
            // The object is marked before its children are walked, so a cycle back to it ends here
            // instead of recursing forever.
            if (processed.TryGetValue(obj, out bool ignore)) // object already processed
                return;
            processed[obj] = true; // remember as processed

            // process obj itself
            if (obj is IXmlVersioned)
                (obj as IXmlVersioned).AfterDeserialze(this);


            // recurse children
            Type objectType = obj.GetType();

            // first recurse elements of an IEnumerable
            if (obj is IEnumerable && !(obj is string))
            {
                IEnumerable objAsEnumerable = obj as IEnumerable;
                // The elements of a collection are visited before its public fields and
                // properties.
                foreach (object o in objAsEnumerable)
                    this.RecurseAfterDeserialize(o, processed);
            }
            // now Fields
            foreach (FieldInfo fieldInfo in objectType.GetFields(bindingFlags))
            {
                Type fieldType = fieldInfo.FieldType; // fieldInfo.GetType() doesn't work

                object[] xmlIgnoredAttributes = fieldInfo.GetCustomAttributes(typeof(Xml.Serialization.XmlIgnoreAttribute), true);

                if (xmlIgnoredAttributes.Length > 0)
                    continue;   // pay attention to xml attribute of not processing this

                // Fields of value types, structs included, are skipped, so an IXmlVersioned struct
                // held by value is never reached.
                if (fieldType.IsClass)
                {
                    object child = fieldInfo.GetValue(obj);
                    this.RecurseAfterDeserialize(child, processed);
                }
            }
            // now Properties
            foreach (PropertyInfo propertyInfo in objectType.GetProperties(bindingFlags))
            {
                if (propertyInfo.CanRead)
                {
                    Type propertyType = propertyInfo.PropertyType; // fieldInfo.GetType() doesn't work

                    object[] xmlIgnoredAttributes = propertyInfo.GetCustomAttributes(typeof(Xml.Serialization.XmlIgnoreAttribute), true);

                    if (xmlIgnoredAttributes.Length > 0)
                        continue;   // pay attention to xml attribute, don't process this

                    if (propertyType.IsClass)
                    {
                        ParameterInfo[] indexParams = propertyInfo.GetIndexParameters();
                        // Indexers cannot be read without arguments, so they are skipped.
                        if (indexParams.GetLength(0) > 0) // index properties require a value when getting value
                            continue;
                        // Reading a property runs its getter, which may have side effects or
                        // throw. An exception ends the whole walk and is rethrown by
                        // AfterDeserialize.
                        object child = propertyInfo.GetValue(obj, null);
                        this.RecurseAfterDeserialize(child, processed);
                    }
                }
            }
        }

        #endregion
    }
    public class Utility
    {
        /// <summary>
        /// -9999 is the sentinel the C* converters return for null, DBNull or a failed conversion.
        /// It cannot be told apart from a real stored value of -9999.
        /// </summary>
        public static readonly decimal EMPTYDEC = new decimal(-9999); // empty for integer test
        public const int EMPTYINT = -9999; // empty for integer test
        public static DateTime EMPTYDATE = new DateTime(1900, 1, 1); // empty for date test

        public static string CStr(object ConvertObj)
        {
            // null and DBNull both give null rather than an empty string.
            string retValue = null;

            if (ConvertObj != null)
            {
                if (ConvertObj != DBNull.Value)
                {
                    retValue = Convert.ToString(ConvertObj);
                }
            }

            return retValue;
        }

        public static DateTime CDate(object ConvertObj)
        {
            // EMPTYDATE comes back for null, DBNull or any value Convert.ToDateTime rejects; the
            // exception is swallowed.
            var retValue = EMPTYDATE;
            try
            {
                if (ConvertObj != null)
                {
                    if (ConvertObj != DBNull.Value)
                        retValue = Convert.ToDateTime(ConvertObj);
                }
            }
            catch
            {
            }

            return retValue;
        }

        public static int CInt(object ConvertObj)
        {
            // Conversion errors are swallowed, so overflow (e.g. 3000000000L) and unparsable text
            // both return EMPTYINT. Convert.ToInt32 rounds doubles to even, so 2.5 gives 2 and 3.5
            // gives 4.
            int retValue = EMPTYINT;
            try
            {
                if (ConvertObj != null)
                {
                    if (ConvertObj != DBNull.Value)
                        retValue = Convert.ToInt32(ConvertObj);
                }
            }
            catch
            {
            }

            return retValue;
        }

        public static decimal CDec(object ConvertObj)
        {
            decimal retValue = EMPTYDEC;
            try
            {
                if (ConvertObj != null)
                {
                    if (ConvertObj != DBNull.Value)
                        retValue = Convert.ToDecimal(ConvertObj);
                }
            }
            catch
            {
            }

            return retValue;
        }

        public static bool CBool(object BoolObj)
        {
            bool retValue = false;
            // ToUpper uses the current culture, so the comparison below can depend on the
            // machine's locale. "A", "ON" and "1" also count as true; anything else, including "0"
            // and "", is false.
            string upObj = BoolObj == null ? "" : BoolObj.ToString().ToUpper();

            if (BoolObj != null)
            {
                if (!BoolObj.Equals(DBNull.Value))
                {
                    if (upObj == "YES" || upObj == "TRUE" || upObj == "Y" || upObj == "A" || upObj == "ON" || upObj == "1")
                    {
                        retValue = true;
                    }
                    else
                    {
                        retValue = false;
                    }

                    return retValue;
                }
            }

            return retValue;
        }

        /**
         * Checks to see if object is null, DBNull, or Empty, i.e.
         * dont make much sense to use in this class.
         */

        public static bool isEmpty(object CheckObj)
        {
            bool isStrEmpty = false;

            if (CheckObj == null || CheckObj == DBNull.Value)
            {
                isStrEmpty = true;
            }
            else
            {
                // Only a whitespace-only string or an Int32 equal to EMPTYINT counts as empty
                // among non-null values. A decimal -9999 or EMPTYDATE is not empty.
                if (CheckObj.GetType() == Type.GetType("System.String") && CheckObj.ToString().Trim().Length == 0)
                {
                    isStrEmpty = true;
                }
                if (CheckObj.GetType() == Type.GetType("System.Int32") && Convert.ToInt32(CheckObj) == EMPTYINT)
                {
                    isStrEmpty = true;
                }
            }

            return isStrEmpty;
        }

        /// <summary>
        /// Add quote characters around each member of comma delimited list
        /// </summary>
        /// <param name="CommaList"></param>
        /// <returns></returns>
        public static string QuoteDelimList(string CommaList)
        {
            // split the comma delim list
            string[] tokens = CommaList.Split(',');
            string NewString = "", elem;                            // initialize the new string, and the current elemen

            for (int i = 0; i < tokens.Length; i++)
            {
                elem = tokens[i].Trim();                            // get rid of extra spaces
                if (elem != "")
                {
                    if (NewString != "")
                    {
                        NewString = NewString + ",'" + elem + "'";  // add the items together
                    }
                    else
                    {
                        NewString = "'" + elem + "'";               // create a first in the new string
                    }
                }
            }
            return NewString;
        }

        /// <summary>
        /// Removed the extraneous spaces between items in delimited list
        /// </summary>
        /// <param name="CommaList"></param>
        /// <returns></returns>
        public static string CompressDelimList(string CommaList)
        {
            // split the comma delim list
            string[] tokens = CommaList.Split(',');
            string NewString = "", elem;                            // initialize the new string, and the current element

            for (int i = 0; i < tokens.Length; i++)
            {
                elem = tokens[i].Trim();                            // get rid of extra spaces
                if (elem != "")
                {
                    if (NewString != "")
                    {
                        NewString = NewString + "," + elem;         // add the items together
                    }
                    else
                    {
                        NewString = elem;                           // create a first in the new string
                    }
                }
            }
            return NewString;
        }

        /// <summary>
        /// Removes designated DataRelation from data passed by reference.  NOTE that the data.RemoveRelation
        /// method does the same thing adding Parents and Columns to the list to remove.  This method does NOT
        /// do the recursion and thus should not be used except for very special data requirements.  
        /// DO NOT USE UNLESS YOU ARE QUITE POSITIVE YOU KNOW WHAT YOU ARE DOING!!!
        /// </summary>
        /// <param name="data"></param>
        /// <param name="relation"></param>
        public static void RemoveRelation(DataSet data, string relation_name)
        {
            DataRelation relation = data.Relations[relation_name];

            if (relation != null)
            {
                // CanRemove is checked first so nothing is changed if the relation cannot go.
                if (!data.Relations.CanRemove(relation))
                {
                   throw new Exception("This relation cannot be removed");
                }
                ForeignKeyConstraint fk = relation.ChildKeyConstraint;
                UniqueConstraint unique = relation.ParentKeyConstraint;

                // The child's foreign key is removed before the parent's unique constraint,
                // because a unique constraint cannot be removed while a foreign key still depends
                // on it.
                relation.ChildTable.Constraints.Remove(fk);
                if (!unique.IsPrimaryKey)  // don't try to remove primary keys
                {
                    relation.ParentTable.Constraints.Remove(unique);
                }
                data.Relations.Remove(relation);
            }
        }

        public static int GetARGBFromOldRGB(int oldRGB)
        {
            //Convert rgb from EPF (crazy stuff)
            Color c;
            // Adding Black (0xFF000000) sets alpha to 255 when oldRGB has no high byte. The next
            // line swaps red and blue, turning 0x0000FF (low byte red) into opaque red.
            c = Color.FromArgb(Color.Black.ToArgb() + oldRGB);
            c = Color.FromArgb(c.A, c.B, c.G, c.R);
            return c.ToArgb();
        }

        public static int GetOldRGBFromColor(Color color)
        {
            //Convert color to old RGB
            Color oldColor = Color.FromArgb(0, color.B, color.G, color.R);
            return oldColor.ToArgb();
        }

        public static double GetOverlappedThicknessMD(double topA, double baseA, double topB, double baseB)
        {
            double result = double.NaN;
            // Only A's order is checked. If B is inverted, or the ranges do not touch, the
            // difference goes negative and NaN is returned. Touching ranges give 0. Example: A
            // 100–200, B 150–300 gives 50.
            if (!double.IsNaN(topA)
                && !double.IsNaN(baseA)
                && !double.IsNaN(topB)
                && !double.IsNaN(baseB)
                && baseA >= topA)
            {
                result = Math.Min(baseA, baseB) - Math.Max(topA, topB);
                //need postive number 
                if (result < 0)
                    result = double.NaN;
            }
            return result;
        }

        public static double GetOverlappedThicknessMD(double topA, double baseA, double topB, double baseB, bool zeroMarker)
        {
            double result = double.NaN;
            if (zeroMarker)
            {
                // As a zero-thickness marker, B overlaps only when topB lies inside A, bounds
                // included. baseB is ignored, and NaN comes back otherwise.
                if ((topB >= topA) && (topB <= baseA))
                    result = 0;
            }
            else
            {
                result = GetOverlappedThicknessMD(topA, baseA, topB, baseB);
            }
            return result;
        }
    }

    public class SQLGenerator
    {

	    /**Constants**/
	    public const string AndPrefix = " and ";

        //GU30096. Rather than switch these back to using brackets [ ] as delimiters, they have been switched to the more
        // appropriate quotes ". According to the ISO (standard), quotes should be used.
        // Reasons why this was chosen: Performance is better than using brackets and other databases support quotes to delimit the keywords.
        // source: http://en.wikipedia.org/wiki/Standard_SQL#History
        public static string ConstructInString(IEnumerable<string> values, string columnName, bool useBracketNotQuote)
	    {
		    // if empty column name, do nothing
		    if (string.IsNullOrEmpty(columnName))
			    return "";
            return ConstructColumnName(columnName, useBracketNotQuote) + ConstructInSuffix(values);
        }
        /// <summary>
        /// constructs a string with comma delimited string {string, string, string}
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string ConstructInSuffix(IEnumerable<string> values)
        {
            return ConstructInSuffix(ConstructInValues(values));
        }
        public static string ConstructInSuffix(string vals)
        {
            return " IN (" + vals + ")";
        }
        public static string ConstructInValues(IEnumerable<string> values)
        {
            string ans = "";
            // Each value is escaped by FixStringLiteral and then wrapped in single quotes. With no
            // values the result is " IN ()", which SQL rejects.
            foreach (string val in values)
            {
                if (!String.IsNullOrEmpty(ans))
                {
                    ans += " , ";
                }
                ans += "\'" + UtilString.FixStringLiteral(val) + "\'";
            }
            return ans;
        }
        public static string ConstructColumnName(string columnName, bool useBracketNotQuote)
        {
            string openQuote, closeQuote;
            GetQuotes(useBracketNotQuote, out openQuote, out closeQuote);
            // A close-quote character inside the name is doubled so it cannot end the identifier
            // early. For example, a"b becomes "a""b", and with brackets x]y becomes [x]]y].
            return openQuote + (columnName ?? "").Replace(closeQuote, closeQuote + closeQuote) + closeQuote;
        }
        public static string ConstructFilterStringMulti(string columnName, FilterOperation operation, IEnumerable<string> values, bool useBracketNotQuote)
	    {
		    string filter = SQLGenerator.ConstructColumnName(columnName, useBracketNotQuote);
		    // need quotes around value in where clause unless there is an enclosing quote in string
		    // Operations other than Equal and NotEqual append nothing, so the result is just the
		    // quoted column name.
		    switch (operation)
		    {
			    case FilterOperation.Equal:
				    filter += SQLGenerator.ConstructInSuffix(values);
				    break;
			    case FilterOperation.NotEqual:
				    filter += " NOT " + SQLGenerator.ConstructInSuffix(values);
				    break;
			    default:
				    break;
		    }
		    return filter;
	    }
	    public static string ConstructFilterString(string columnName, FilterOperation operation, string val, bool useBracketNotQuote)
	    {
		    string filter = SQLGenerator.ConstructColumnName(columnName, useBracketNotQuote);
		    // need quotes around value in where clause unless there is an enclosing quote in string
		    switch (operation)
		    {
			    case FilterOperation.Equal:
				    filter += " = " + "\'" + UtilString.FixStringLiteral(val) + "\'";
				    break;
			    case FilterOperation.NotEqual:
				    filter += " <> " + "\'" + UtilString.FixStringLiteral(val) + "\'";
				    break;
			    default:
				    break;
		    }
		    return filter;
	    }

	    public static void GetQuotes(bool useBracketNotQuote, out string open, out string close)
	    {
		    // ISO double quotes are the default; brackets are used only on request.
		    open = "\"";
            close = "\"";
            if (useBracketNotQuote)
            {
                open = "[";
                close = "]";
            }
	    }

	    #region members

	    public static readonly char[] TrimApostrophes = { '\'' };

	    #endregion
    }


    public class SecurityController
    {
        public enum LicenseOption
        {
            smartSECTION,

            smartSECTION_OW,

            SDE,

            smartSTRAT,

            smartSTRAT_OW,

            frameBuilder,

            frameBuilder_OW,
        };

        private const int FSI_SEC_RES_OK = 0;
        private const int FSI_SEC_RES_DEMO = 21445;

        private Dictionary<LicenseOption, string> _licenseOptions = new Dictionary<LicenseOption, string>();
        private Dictionary<string, bool> _licensed = new Dictionary<string, bool>();
        private Dictionary<string, bool> _licenseChecked = new Dictionary<string, bool>();
        private Dictionary<string, bool> _licenseFeature = new Dictionary<string, bool>();
        private Dictionary<string, bool> _licenseFeatureChecked = new Dictionary<string, bool>();

        public SecurityController()
        {
            _licenseOptions.Add(LicenseOption.smartSECTION, "CALLEREL_DSC_SMARTSECTION");
            _licenseOptions.Add(LicenseOption.smartSECTION_OW, "CALLEREL_DSC_SMARTSECTION_OW");
            _licenseOptions.Add(LicenseOption.SDE, "CALLEREL_DSC_SDE");
            _licenseOptions.Add(LicenseOption.smartSTRAT, "CALLEREL_DSC_SMARTSTRAT"); // geostructure
            _licenseOptions.Add(LicenseOption.smartSTRAT_OW, "CALLEREL_DSC_SMARTSTRAT_OW");
            _licenseOptions.Add(LicenseOption.frameBuilder, "CALLEREL_DSC_FRAMEBUILDER");
            _licenseOptions.Add(LicenseOption.frameBuilder_OW, "CALLEREL_DSC_FRAMEBUILDER_OW");
        }

        public bool InitializeSecurity(IntPtr handle)
        {
            try
            {
                InitializeSecurityWithExceptions(handle);
            }
            catch (Exception ex)
            {
                EventLogger.Logger.LogErrorEvent(ex);
                return false;
            }
            return true;
        }

        public void InitializeSecurityWithExceptions(IntPtr handle)
        {
            // Any result other than FSI_SEC_RES_OK throws; the boolean wrapper above logs it and
            // returns false.
            int iSecRes = ArchInterop.Security.Logon();
            if (iSecRes != FSI_SEC_RES_OK)
            {
                ArchInterop.Security.ReportLastError((int)handle);
                throw new Exception("Security Logon Error: " + SecurityController.GetLastError(iSecRes));
            }
        }

        /// <summary>
        /// Shuts down the security for GeoPassoEngine
        /// </summary>
        public void ShutdownSecurity(IntPtr handle)
        {
            try
            {
                int iSecRes = ArchInterop.Security.Logoff();
                if (iSecRes != FSI_SEC_RES_OK)
                {
                    ArchInterop.Security.ReportLastError((int)handle);
                    LogLastError("Security Logoff", iSecRes);
                }
            }
            catch (Exception ex)
            {
                EventLogger.Logger.LogErrorEvent(ex);
            }
        }

        public void OnIdle(IntPtr handle)
        {
            ArchInterop.Security.OnIdle((int)handle);
        }

		#region SmartSECTION

		public bool SmartSECTIONLicensed()
		{
			return this.IsLicensed(LicenseOption.smartSECTION);
		}
		public bool CheckOutSmartSECTION(IntPtr handle)
		{
			return this.CheckOut(LicenseOption.smartSECTION, handle, true, true);
		}
		public bool CheckInSmartSECTION(IntPtr handle)
		{
			return this.CheckIn(LicenseOption.smartSECTION, handle);
		}

		#endregion

		#region OpenWorks

		/// <summary>
		/// Checkout smartSECTION OpenWorks license
		/// </summary>
		/// <returns></returns>
		public bool OpenWorksLicensed()
		{
			// Wizard allowed, message flag 1, and demoOk false, so a demo license does not count.
			// This call also checks the license out, and the result is cached.
			return this.CheckOut(LicenseOption.smartSECTION_OW, true, true, (short)1, false);
		}

		/// <summary>
		/// Checkin the OpenWorks license
		/// </summary>
		public void CheckInOpenWorks()
		{
			this.CheckIn(LicenseOption.smartSECTION_OW);
		}

		#endregion

		#region FrameBuilder

		/// <summary>
		/// Returns whether the FrameBuilder licenses are verified.
		/// </summary>
		/// <param name="openWorks">
		/// Also tests for FrameBuilder OW license if set to true.
		/// </param>
		/// <returns>
		/// True if verified, false otherwise.
		/// </returns>
		public bool FrameworkLicensed(bool openWorks)
		{
			if (!openWorks)
				return this.IsLicensed(LicenseOption.frameBuilder);
			return (this.IsLicensed(LicenseOption.frameBuilder)
				&& this.IsLicensed(LicenseOption.frameBuilder_OW));
		}

		/// <summary>
		/// Returns whether the FrameBuilder licenses have been checked.
		/// </summary>
		/// <param name="openWorks">
		/// Also tests for FrameBuilder OW license if set to true.
		/// </param>
		/// <returns>
		/// True if licenses have been checked, false otherwise.
		/// </returns>
		public bool FrameworkLicenseChecked(bool openWorks)
		{
            if (!openWorks)
				return this.LicenseChecked(LicenseOption.frameBuilder);
            // With openWorks true, only the OW flag is tested; the base FrameBuilder flag is not
            // consulted.
            return this.LicenseChecked(LicenseOption.frameBuilder_OW);
		}

        /// <summary>
        /// Marks the FrameBuilder licenses as not checked if they are not verified,
        /// so that the next checkout tries again.
        /// </summary>
        /// <param name="openWorks">
        /// Also tests for FrameBuilder OW license if set to true.
        /// </param>
        public void ReCheckLicenseIfNecessary(bool openWorks)
        {
            // Both FrameBuilder flags are cleared, even when only the base license failed, so the
            // next cached CheckOut of either license calls the security library again.
            if (!FrameworkLicensed(openWorks))
            {
                SetLicenseChecked(LicenseOption.frameBuilder, false);
                SetLicenseChecked(LicenseOption.frameBuilder_OW, false);
            }
		}

        /// <summary>
        /// Returns whether FrameBuilder licenses exist.
        /// </summary>
        /// <param name="openWorks">
        /// Also tests for FrameBuilder OW license if set to true.
        /// </param>
		/// <returns>
		/// True if licenses exist, false otherwise.
		/// </returns>
		public bool AreThereAnyFrameworkLicenses(bool openWorks)
		{
			if (!this.AreThereAnyFrameworkLicenses())
				return false;
			if (openWorks && !this.AreThereAnyFrameworkOpenWorksLicenses())
				return false;
			return true;
		}

        /// <summary>
        /// Returns whether FrameBuilder licenses exist.
        /// </summary>
		/// <returns>
		/// True if licenses exist, false otherwise.
		/// </returns>
		private bool AreThereAnyFrameworkLicenses()
		{
            return this.AreThereAnyLicenses(LicenseOption.frameBuilder);
		}

        /// <summary>
        /// Returns whether FrameBuilder OpenWorks licenses exist.
        /// </summary>
        /// <returns>
        /// True if licenses exist, false otherwise.
        /// </returns>
		private bool AreThereAnyFrameworkOpenWorksLicenses()
		{
            return this.AreThereAnyLicenses(LicenseOption.frameBuilder_OW);
		}

        /// <summary>
        /// Checks out FrameBuilder licenses and throws an exception
        /// if the licenses were not checked out.
        /// </summary>
		/// <param name="openWorks">
		/// Also checks out FrameBuilder OW license if set to true.
		/// </param>
        public void CheckOutFrameworkWithException(bool openWorks)
        {
            // The base license is checked out before the OW license. If the OW checkout then
            // fails, the base license stays checked out, and the caller must check it in.
            bool found = this.CheckOutFramework();
            if (!found)
            {
                throw new CALLERELException("FrameBuilder license unavailable.");
			}
			// The throw above guarantees found is true here.
			if (found)
			{
				if (openWorks)
				{
					found = this.CheckOutFrameworkOpenWorks();
					if (!found)
					{
						throw new CALLERELException("FrameBuilder for OpenWorks license unavailable.");
					}
				}
            }
        }

        /// <summary>
        /// Checks out FrameBuilder license.
        /// </summary>
        /// <returns>
        /// True if checked out successfully, false otherwise.
        /// </returns>
		public bool CheckOutFramework()
		{
			return this.CheckOut(LicenseOption.frameBuilder);
		}

        /// <summary>
        /// Checks in FrameBuilder license.
        /// </summary>
		public void CheckInFramework()
		{
			this.CheckIn(LicenseOption.frameBuilder);
		}

        /// <summary>
        /// Checks out FrameBuilder OpenWorks license.
        /// </summary>
		/// <returns>
		/// True if checked out successfully, false otherwise.
		/// </returns>
		public bool CheckOutFrameworkOpenWorks()
		{
			return this.CheckOut(LicenseOption.frameBuilder_OW);
		}

        /// <summary>
        /// Checks in FrameBuilder OpenWorks license.
        /// </summary>
		public void CheckInFrameworkOpenWorks()
		{
			this.CheckIn(LicenseOption.frameBuilder_OW);
		}

		#endregion

		#region SDE

		public bool SDELicensed()
		{
			return this.IsLicensed(LicenseOption.SDE);
		}
		public bool CheckOutSDE(IntPtr handle)
		{
			return this.CheckOut(LicenseOption.SDE, handle);
		}
		public bool CheckInSDE(IntPtr handle)
		{
			return this.CheckIn(LicenseOption.SDE, handle);
		}

		#endregion

		private bool AreThereAnyLicenses(LicenseOption option)
        {
            string licenseString;

            if (!_licenseOptions.TryGetValue(option, out licenseString))
                return false;

            // Whether the feature exists is queried once per feature string and then cached for
            // the life of this instance. Nothing here resets that cache.
            if (!this.LicenseFeatureChecked(licenseString))
            {
                int iSecRes = ArchInterop.Security.FeatureExists(0, licenseString, (short)0);

                // Only a return value of exactly 1 counts as the feature existing.
                if (iSecRes != 1)
                {
                    _licenseFeature[licenseString] = false;
                }
                else
                {
                    _licenseFeature[licenseString] = true;
                }

                _licenseFeatureChecked[licenseString] = true;
            }

            return this.HasFeature(licenseString);
        }

		#region Testing

		public bool IsLicensed(LicenseOption option)
		{
			string licenseString;

			if (!_licenseOptions.TryGetValue(option, out licenseString))
				return false;

			return this.IsLicensed(licenseString);
		}

        private bool IsLicensed(string optionString)
        {
            if (!_licensed.TryGetValue(optionString, out bool result))
                return false;

            return result;
        }

		#endregion

		#region LicenseChecked

		private bool LicenseChecked(LicenseOption option)
        {
            string licenseString;

            if (!_licenseOptions.TryGetValue(option, out licenseString))
                return false;

            return this.LicenseChecked(licenseString);
        }

        private bool LicenseChecked(string optionString)
        {
            if (!_licenseChecked.TryGetValue(optionString, out bool result))
                return false;

            return result;
        }

        private void SetLicenseChecked(LicenseOption option, bool isChecked)
        {
			string licenseString;

			if (_licenseOptions.TryGetValue(option, out licenseString))
				_licenseChecked[licenseString] = isChecked;
        }

        private bool HasFeature(string optionString)
        {
            if (!_licenseFeature.TryGetValue(optionString, out bool result))
                return false;

            return result;
        }

        private bool LicenseFeatureChecked(string optionString)
        {
            if (!_licenseFeatureChecked.TryGetValue(optionString, out bool result))
                return false;

            return result;
        }

        #endregion

        #region CheckOut

		/// <summary>
        /// Just like the GeoPassoEngine.cs class, but because this is not GeoPassoEngine, we do not have access to those
        /// methods readily available for doing the license checkout, wizard checkout, etc.  This is why they have been
        /// replicated here.
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool CheckOut(LicenseOption option)
        {
			// No wizard, demo allowed, no message, and a demo result counts as licensed.
			return this.CheckOut(option, false, true, (short)0, true);
        }

        public bool CheckOut(LicenseOption option, bool allowWizard, bool allowDemo, short showmsg, bool demoOk)
        {
            string licenseString;

            if (!_licenseOptions.TryGetValue(option, out licenseString))
                return false;

            // A feature calls the security library at most once until CheckIn or
            // ReCheckLicenseIfNecessary clears its checked flag. Later calls return the cached
            // result, and a failed checkout is not retried.
            if (!LicenseChecked(licenseString))
            {
                int iSecRes = ArchInterop.Security.Checkout(0, licenseString, "5000.01", allowWizard, allowDemo, showmsg);

                // The feature is marked checked before the result is evaluated, so a failure is
                // cached just like a success.
                _licenseChecked[licenseString] = true;

                bool ok = (iSecRes == FSI_SEC_RES_OK);
                // FSI_SEC_RES_DEMO counts as licensed only when demoOk is true. OpenWorksLicensed
                // passes false, so a demo result leaves the OpenWorks license unlicensed.
                if (demoOk && iSecRes == FSI_SEC_RES_DEMO)
                    ok = true;

                if (!ok)
                {
                    LogLastError(false, licenseString, iSecRes);
                    _licensed[licenseString] = false;
                }
                else
                {
                    _licensed[licenseString] = true;
                }
            }

            return this.IsLicensed(licenseString);
        }

        #endregion

        #region CheckIn

        public void CheckIn(LicenseOption option)
        {
            string licenseString;

            if (!_licenseOptions.TryGetValue(option, out licenseString))
                return;

            if (!this.IsLicensed(licenseString))
                return;

            // Checkin runs only for a feature whose last CheckOut succeeded; the checked flag is
            // cleared even when Checkin fails, so the next CheckOut calls the security library
            // again.
            int iSecRes = ArchInterop.Security.Checkin(0, licenseString, (short)1);

            _licenseChecked[licenseString] = false;
            if (iSecRes != FSI_SEC_RES_OK)
            {
                ArchInterop.Security.ReportLastError(0);
                LogLastError(true, licenseString, iSecRes);
            }
            _licensed[licenseString] = false;
		}

		#endregion

        #region ICheckInOut members

        public bool CheckOut(LicenseOption option, IntPtr handle)
        {
            return this.CheckOut(option, handle, false, true);
        }

        public bool CheckOut(LicenseOption option, IntPtr handle, bool allowWizard, bool allowDemo)
        {
            string licenseString;

            if (!_licenseOptions.TryGetValue(option, out licenseString))
                return false;


            // Unlike the cached overload, this one calls Checkout on every call and never touches
            // _licenseChecked. A demo result always counts as licensed here.
            int iSecRes = ArchInterop.Security.Checkout((int)handle, licenseString, "5000.01", allowWizard, allowDemo, (short)1);
			switch (iSecRes)
			{
				case FSI_SEC_RES_OK:
				case FSI_SEC_RES_DEMO:
					_licensed[licenseString] = true;
					return true;
				// Failure logs the error but does not set _licensed to false, so IsLicensed keeps
				// whatever an earlier call recorded.
				default:
					LogLastError(false, licenseString, iSecRes);
					return false;
            }
        }

        public bool CheckIn(LicenseOption option, IntPtr handle)
        {
            string licenseString;

            if (!_licenseOptions.TryGetValue(option, out licenseString))
                return false;

            // This overload calls Checkin even if the feature was never checked out. _licensed
            // stays true when Checkin fails.
            int iSecRes = ArchInterop.Security.Checkin((int)handle, licenseString, (short)1);

            if (iSecRes != FSI_SEC_RES_OK)
            {
                LogLastError(true, licenseString, iSecRes);
                return false;
            }

            // After a successful check-in, IsLicensed reports false for the feature.
            // _licenseChecked is left as is, so the cached CheckOut overload still returns the
            // stored result without calling Checkout.
            _licensed[licenseString] = false;
            return true;
        }

        #endregion

		private static void LogLastError(bool checkInNotCheckOut, string featureString, int iSecRes)
		{
			LogLastError(checkInNotCheckOut ? "Checkin" : "Checkout", featureString, iSecRes);
		}
		private static void LogLastError(string message, string featureString, int iSecRes)
		{
			string msg = "Security";
			msg += " " + message;
			if (!string.IsNullOrEmpty(featureString))
				msg += " (" + featureString + ")";
			LogLastError(msg, iSecRes);
		}
		private static void LogLastError(string message, int iSecRes)
		{
			EventLogger.Logger.LogErrorEvent(Thread.CurrentThread.Name, message + " Error: " + GetLastError(iSecRes));
		}
		public static string GetLastError(int iSecRes)
		{
			StringBuilder source = new StringBuilder();
			StringBuilder szMsg = new StringBuilder();
			// iSecRes is passed by ref, so the library may replace the code. The message text
			// comes from the two buffers it fills.
			ArchInterop.Security.GetLastError(source, ref iSecRes, szMsg);

			return (szMsg.ToString() + " in " + source.ToString());
		}
	}

    public class MVCCore
    {
        private static IMainAppController mainAppController;
        private static DefaultMainAppController defaultMainAppController;

        private MVCCore()
        {
        }

        public static IMainAppController MainAppController
        {
            get
            {
                // A missing controller is never reported: until one is assigned, callers get a
                // do-nothing default that is created once and kept. Setting null goes back to that
                // default.
                if (mainAppController == null)
                {
                    if (defaultMainAppController == null)
                        defaultMainAppController = new DefaultMainAppController();
                    return defaultMainAppController;
                }
                else
                {
                    return mainAppController;
                }
            }
            set { mainAppController = value; }
        }

        #region class DefaultMainAppController : IMainAppController

        private class DefaultMainAppController : IMainAppController
        {
            #region IMainAppController Members
            private SecurityController securityController;
            private DefaultMainAppView defaultMainAppView;
            private TimeLog _defaultTimeLog;

            public bool DisplayDepthUnitMetric
            {
                // The default always reports metric depth units.
                get { return true; }
            }
            public IMainAppView MainAppView
            {
                get
                {
                    if (defaultMainAppView == null)
                        defaultMainAppView = new DefaultMainAppView();
                    return defaultMainAppView;
                }
            }
            public TimeLog TimeLog
            {
                get
                {
                    if (_defaultTimeLog == null)
                    {
                        _defaultTimeLog = new TimeLog("Default");
                    }
                    return _defaultTimeLog;
                }
            }
            public SecurityController SecurityController
            {
                get
                {
                    if (securityController == null)
                        securityController = new SecurityController();
                    return securityController;
                }
            }

            #endregion
            #region class DefaultMainAppView : IMainAppView

            private class DefaultMainAppView : IMainAppView, System.Windows.Forms.IWin32Window
            {
                #region IMainAppView Members

                private DefaultStatusBar defaultStatusBar;

                public System.ComponentModel.IContainer Components
                {
                    get { return null; }
                }
                public IStatusBar StatusBar
                {
                    get
                    {
                        if (defaultStatusBar == null)
                            defaultStatusBar = new DefaultStatusBar();
                        return defaultStatusBar;
                    }
                }
                public void UpdateCommandUI()
                {
                }
                public void SetWaitState()
                {
                }

                #endregion
                #region IWin32Window Members

                public IntPtr Handle
                {
                    // A zero handle makes this window stand for no owner window.
                    get { return System.IntPtr.Zero; }
                }

                #endregion
                #region class DefaultStatusBar : IStatusBar
                private class DefaultStatusBar : IStatusBar
                {

                    #region IStatusBar Members

                    public bool TimedUpdateMode
                    {
                        get
                        {
                            return false;
                        }
                        set
                        {
                        }
                    }
                    public void Initialize(string statusText, int minVal, int maxVal, int step)
                    {
                    }
                    public void SetProgressValue(int value)
                    {
                    }
                    public void SetStatusText(string statusText)
                    {
                    }
                    public void StepProgress()
                    {
                    }
                    public void ClearProgressValue()
                    {
                    }

                    #endregion
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }


    /// <summary>
    /// Writes error, warning and information entries to the Windows event log
    /// </summary>
    public class EventLogger : MarshalByRefObject
    {
        private const string DEFAULTLOG = "ValmeVia";
        private const string DEFAULTSOURCE = "EventLogger";

        private string mEventLogSource = DEFAULTSOURCE;
        private string mEventLogName = DEFAULTLOG;
        private EventLog mEventLogger;

        private static EventLogger m_eventLogger;
        private bool mDebug;


        public EventLogger()
        {

            try
            {
                //Web applications have a problem with using the
                //assembly name. To resolve this, we created a new appSetting
                //in the Web.Config to host this information
                mEventLogSource = ConfigurationManager.AppSettings["EventLogSource"];
            }
            catch { }

            try
            {
                mEventLogName = ConfigurationManager.AppSettings["EventLogName"];
            }
            catch { }

            // A missing or empty appSetting falls back to the product name as the source and to
            // DEFAULTLOG as the log name.
            if (string.IsNullOrEmpty(mEventLogSource))
                mEventLogSource = Application.ProductName;
            if (string.IsNullOrEmpty(mEventLogName))
                mEventLogName = DEFAULTLOG;

            InitializeEventLog();
        }
        public EventLogger(string EventLogSource, string EventLogName)
        {
            mEventLogSource = EventLogSource;
            mEventLogName = EventLogName;
            InitializeEventLog();
        }

        public static EventLogger Logger
        {
            get
            {
                // Lazy creation is not locked, so two threads racing here can each build a logger.
                if (m_eventLogger == null)
                    m_eventLogger = new EventLogger();
                return m_eventLogger;
            }
        }

        internal void InitializeEventLog()
        {
            try
            {
                // Creating an event source needs administrative rights. If that or anything else
                // fails, mEventLogger stays null and every later write is silently dropped.
                if (!EventLog.SourceExists(mEventLogSource))
                {
                    EventLog.CreateEventSource(mEventLogSource, mEventLogName);
                }
                mEventLogger = new EventLog(mEventLogName);
                if (mEventLogger != null)
                    mEventLogger.Source = mEventLogSource;
            }
            catch (Exception)
            {
                mEventLogger = null;
            }
        }

        /// <summary>
        /// A number of events can cause an error. Some we dont want to
        /// record because it would fill up the log to quickly and would
        /// add little added value such as SQL syntax errors
        /// </summary>
        /// <param name="process"></param>
        /// <param name="e"></param>
        public void LogErrorEvent(string process, Exception e)
        {
            WriteEvent(" Error in: " + process + Environment.NewLine + ExceptionHelper.GetAllExceptionDetails(e), EventLogEntryType.Error, 0);
        }
        public void LogErrorEvent(Exception e)
        {
            LogErrorEvent(Thread.CurrentThread.Name, e);
        }
        public void LogErrorEvent(string process, System.Net.WebException e)
        {
            // Event ID 1 sets these entries apart from the ID 0 used by the general exception
            // overload.
            LogErrorEvent(process, e, 1);

            // GU2587.  Problem is that if you wait for the string to include the e.Stack trace, if that trace is actually a busy server thread
            // dump, then you'll flood your app server with many servlets winding their way thru uninformative calls.  Changed to forgoe the e.StackTrace,
            // but included e.Status and e.Message
        }
        public void LogErrorEvent(string process, System.Net.WebException e, int eventID)
        {
            WriteEvent(string.Format(" Error in: '{0}'\n Status: {1}\n Message: {2}\n Stack Trace: {3}\n",
                process, e.Status, e.Message, e.StackTrace), EventLogEntryType.Error, eventID);

            // GU2587, Include the original exception information if any
            if (e.InnerException != null)
                LogErrorEvent("InnerException of last exception", e.InnerException, eventID);
        }

        /// <summary>
        /// A number of events can cause an error
        /// </summary>
        /// <param name="process"></param>
        /// <param name="e"></param>
        public void LogErrorEvent(string process, string msg)
        {
            WriteEvent(" Error in: " + process + "\n\n" + msg, EventLogEntryType.Error, 0);
        }
        public void LogErrorEvent(string msg)
        {
            WriteEvent(" Error in: " + Thread.CurrentThread.Name + "\n\n" + msg, EventLogEntryType.Error, 0);
        }
        public void LogErrorEvent(string process, string msg, int eventID)
        {
            WriteEvent("Error in: " + process + " " + msg, EventLogEntryType.Error, eventID);
        }
        public void LogErrorEvent(string msg, int eventID)
        {
            var process = System.Threading.Thread.CurrentThread.Name;
            LogErrorEvent(process, msg, eventID);
        }
        /// <summary>
        /// overload with 3rd argument as eventID for capturing other events like fatal events, etc
        /// </summary>
        /// <param name="process"></param>
        /// <param name="e"></param>
        /// <param name="eventID"></param>
        public void LogErrorEvent(string process, Exception e, int eventID)
        {
            WriteEvent("Error in: " + process + " " + e.Message + "\n\nStack Trace: " + e.StackTrace, EventLogEntryType.Error, eventID);

            // GU2587, Include the original exception information if any
            if (e.InnerException != null)
                LogErrorEvent("InnerException of last exception", e.InnerException, eventID);
        }
        public void LogErrorEvent(Exception e, int eventID)
        {
            var process = System.Threading.Thread.CurrentThread.Name;
            LogErrorEvent(process, e, eventID);
        }
        /// <summary>
        /// We do not want to stop a process when a warning exists
        /// and we will not count the warning as an error in our
        /// counting of errors produced by WebServices. Warnings are
        /// therefore a way to deal with non critical errors and yet
        /// still provide feedback that it may not work
        /// </summary>
        /// <param name="process"></param>
        /// <param name="e"></param>
        public void LogWarningEvent(string process, Exception e)
        {
            WriteEvent(" Warning in: " + process + "\n\n" + e.Message + "\n\nStack Trace: " + e.StackTrace, EventLogEntryType.Warning, 0);
        }
        public void LogWarningEvent(string process, string msg)
        {
            WriteEvent(" Warning in: " + process + "\n\n" + msg, EventLogEntryType.Warning, 0);
        }
        public void LogWarningEvent(string process, string msg, int eventID)
        {
            WriteEvent("Warning in: " + process + " " + msg, EventLogEntryType.Warning, eventID);
        }
        public void LogWarningEvent(string msg, int eventID)
        {
            var process = System.Threading.Thread.CurrentThread.Name;
            LogWarningEvent(process, msg, eventID);
        }
        /// <summary>
        /// overload with 3rd argument as eventID for capturing other events like fatal events, etc
        /// </summary>
        /// <param name="process"></param>
        /// <param name="e"></param>
        /// <param name="eventID"></param>
        public void LogWarningEvent(string process, Exception e, int eventID)
        {
            WriteEvent("Warning in: " + process + " " + e.Message + "\n\nStack Trace: " + e.StackTrace, EventLogEntryType.Warning, eventID);
        }

        public void LogInformationEvent(string process, System.Exception e)
        {
            LogInformationEvent(process, e, 0);
        }
        public void LogInformationEvent(string process, System.Exception e, int eventID)
        {
            WriteEvent(process + "\n\n" + e.Message + "\n\n" + e.StackTrace, EventLogEntryType.Information, eventID);
        }
        public void LogInformationEvent(string process, string msg)
        {
            WriteEvent(process + "\n\n" + msg, EventLogEntryType.Information, 0);
        }
        public void LogInformationEvent(string process, string msg, int eventID)
        {
            WriteEvent(process + " " + msg, EventLogEntryType.Information, eventID);
        }
        public void LogInformationEvent(string msg, int eventID)
        {
            var process = System.Threading.Thread.CurrentThread.Name;
            LogInformationEvent(process, msg, eventID);
        }

        /// <summary>
        /// Create an event san error. Log the SQL statement
        /// </summary>
        /// <param name="process"></param>
        /// <param name="SQL"></param>
        /// <param name="e"></param>
        public void LogSQLErrorEvent(string process, string SQL, Exception e)
        {
            WriteEvent(" Error in: " + process + "\n\n" + e.Message + " SQL: " + SQL
                       + " StackTrace: " + e.StackTrace, EventLogEntryType.Error, 0);

            // GU2587, Include the original exception information if any
            if (e.InnerException != null)
                LogErrorEvent("InnerException of last exception", e.InnerException);
        }

        public void LogEvent(string process, string Message)
        {
            WriteEvent(process + "\n\n" + Message, EventLogEntryType.Information, 1);
        }

        /// <summary>
        /// Events that characterize the internals of a process
        /// we place these events in the log so a log can indicate
        /// where the log was before it crashed  
        /// </summary>
        /// <param name="process"></param>
        /// <param name="Message"></param>
        public void TraceEvent(string process, string Message)
        {
            // Trace entries, event ID 2, are written only while Debug is true; it starts false.
            if (mDebug)
                WriteEvent(process + "\n\n" + Message, EventLogEntryType.Information, 2);
        }

        protected void WriteEvent(string Message, EventLogEntryType EventType, int EventID)
        {
            // Logging must never throw into the caller, so write failures, such as a full log or a
            // message too long, are swallowed.
            try
            {
                if (mEventLogger != null)
                    mEventLogger.WriteEntry(Message, EventType, EventID);
            }
            catch (Exception)
            {
            }
        }

        private void ClearLog()
        {
            try
            {
                if (mEventLogger != null)
                    mEventLogger.Clear();
            }
            catch (Exception)
            {
            }
        }

        public bool Debug
        {
            get
            {
                return mDebug;
            }
            set
            {
                mDebug = value;
            }
        }


    }

    public class DoubleHelper
    {
        //http://msdn.microsoft.com/en-us/library/system.double.epsilon.aspx
        //2.2250738585072015E-308 might be good... this was determined by doing some computations and then going through the I/O
        // in which parser fail.

        //5E-324 is hardware limit, 4.94065645841247E-324 is also hardware limit
        private const double zero = 5E-323;
        public static bool IsZero(double d)
        {
            // The threshold is 10 times double.Epsilon, so only subnormal values at the very
            // bottom of the range count as zero. Sums like 0.1 + 0.2 - 0.3, about 5.5E-17, are not
            // zero.
            return Math.Abs(d) < zero;
        }
        public static bool Equal(double a, double b)
        {
            // Subtracting means values of large magnitude are equal only when bit-identical; there
            // is no relative tolerance.
            return IsZero(a - b);
        }
    }

}
