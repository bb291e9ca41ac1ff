/*
 * Holds the style values used to draw text, backgrounds, lines and symbols, and moves them to and
 * from XML. The WriteXML overloads emit one child element per field inside a wrapper element:
 * colors as ARGB integers, sizes through XmlConvert and enums by name. The ReadXML overloads walk
 * the same layout and overwrite only the fields whose elements they find, so any value missing
 * from the XML keeps what the object already held. The public fields and the properties share the
 * same storage, and Clone copies every field.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace ClassLib
{
	/// <summary>
	/// Every field is a value type or a string, so the memberwise copy made in Clone shares no
	/// mutable state with its source.
	/// </summary>
	public class DrawingAttributes : ICloneable
	{
        // for text
		public string	m_fontFamilyName = "Times New Roman";
		public float	m_fontEMSize = 10;
		public Color	m_fontColor = Color.Black;
		/// <summary>
		/// This field starts at the enum's zero value, Regular, until it is set or read from XML;
		/// in the same way m_stringAlignment starts as Near and m_dashStyle as Solid.
		/// </summary>
		public FontStyle m_fontStyle;
		public StringAlignment m_stringAlignment;

		// for backgrounds
		public Color	m_backColor = Color.White;

		// for lines
        public Color    m_lineColor = Color.Black;
		public float	m_lineWidth = 1f;
		public DashStyle m_dashStyle;

		// for symbols
		public Color	m_symbolColor = Color.Black;

		#region Constructor

		public DrawingAttributes()
		{
			// Default
		}

        /// <summary>
        /// The wrapper element is named DrawingAttributes, which is the only name the one-argument
        /// ReadXML accepts. Returns false for a null writer or if any write throws; in the second
        /// case part of the element may already be in the output, because nothing is rolled back.
        /// </summary>
        public bool WriteXML(System.Xml.XmlTextWriter xmlwriter)
        {
            if(xmlwriter != null)
            {
                try
                {
                    xmlwriter.WriteStartElement("DrawingAttributes");
                    xmlwriter.WriteElementString("Font",m_fontFamilyName.ToString());
                    // XmlConvert writes culture-invariant numbers, which the XmlConvert calls in
                    // ReadXML can parse on any locale.
                    xmlwriter.WriteElementString("FontSize",XmlConvert.ToString(m_fontEMSize));
                    // ToArgb packs alpha, red, green and blue into one signed int, so opaque
                    // colors come out negative; Color.Black, for example, is written as -16777216.
                    xmlwriter.WriteElementString("FontColor",XmlConvert.ToString(m_fontColor.ToArgb()));
                    // Enum names are written rather than numbers; a combined FontStyle such as
                    // Bold with Italic is written as "Bold, Italic", and Enum.Parse in ReadXML
                    // accepts that form back.
                    xmlwriter.WriteElementString("FontStyle",m_fontStyle.ToString());
                    xmlwriter.WriteElementString("Alignment",m_stringAlignment.ToString());
                    xmlwriter.WriteElementString("BackColor",XmlConvert.ToString(m_backColor.ToArgb()));
                    xmlwriter.WriteElementString("LineColor",XmlConvert.ToString(m_lineColor.ToArgb()));
                    xmlwriter.WriteElementString("LineWidth",XmlConvert.ToString(m_lineWidth));
                    xmlwriter.WriteElementString("LineDashStyle",m_dashStyle.ToString());
                    xmlwriter.WriteElementString("SymbolColor",XmlConvert.ToString(m_symbolColor.ToArgb()));
                    // Closes the wrapper. The children above are always written in this fixed
                    // order, but ReadXML matches them by name and does not depend on that order.
                    xmlwriter.WriteEndElement();
                }
                catch(Exception)
                {
                    // Any exception thrown by the writer ends up here, such as one from a writer
                    // whose output is already closed.
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the same layout as the other overload but under a wrapper name chosen by the
        /// caller; reading it back needs ReadXML with that same name.
        /// </summary>
        public bool WriteXML(System.Xml.XmlTextWriter xmlwriter, string startElement)
        {
            if(xmlwriter != null)
            {
                try
                {
                    xmlwriter.WriteStartElement(startElement);
                    xmlwriter.WriteElementString("Font",m_fontFamilyName.ToString());
                    xmlwriter.WriteElementString("FontSize",XmlConvert.ToString(m_fontEMSize));
                    xmlwriter.WriteElementString("FontColor",XmlConvert.ToString(m_fontColor.ToArgb()));
                    xmlwriter.WriteElementString("FontStyle",m_fontStyle.ToString());
                    xmlwriter.WriteElementString("Alignment",m_stringAlignment.ToString());
                    xmlwriter.WriteElementString("BackColor",XmlConvert.ToString(m_backColor.ToArgb()));
                    xmlwriter.WriteElementString("LineColor",XmlConvert.ToString(m_lineColor.ToArgb()));
                    xmlwriter.WriteElementString("LineWidth",XmlConvert.ToString(m_lineWidth));
                    xmlwriter.WriteElementString("LineDashStyle",m_dashStyle.ToString());
                    xmlwriter.WriteElementString("SymbolColor",XmlConvert.ToString(m_symbolColor.ToArgb()));
                    xmlwriter.WriteEndElement();
                }
                catch(Exception)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Expects the reader on, or just before, the DrawingAttributes start element, because
        /// IsStartElement first moves to content. Returns true once the matching end tag or the end
        /// of input is reached. Returns false for a null reader, a different start element or a
        /// reader error.
        /// </summary>
        public bool ReadXML(System.Xml.XmlTextReader xmlreader)
        {
            if(xmlreader != null)
            {
                string currentElement = "";
                try
                {
                    if(xmlreader.IsStartElement("DrawingAttributes"))
                    {
                        // Each pass reads one node: the start of an element records its name, and
                        // the text node that follows it supplies the value for that name.
                        while(!xmlreader.EOF)
                        {
                            // Move to the next node
                            try { xmlreader.Read(); }
                            catch { return false; }

                            // If we're in the end tag, done
                            if(xmlreader.NodeType == XmlNodeType.EndElement && xmlreader.Name == "DrawingAttributes")
                                break;

                            // If we're at a tag, save off and continue
                            if(xmlreader.NodeType == XmlNodeType.Element)
                            {
                                // An empty element such as <FontSize/> does not take the continue
                                // below, so it reaches the switch with an empty Value; the numeric
                                // and enum parses then throw, and the field keeps its old value.
                                currentElement = xmlreader.Name;

                                // Loop again to get the text
                                if(!xmlreader.IsEmptyElement)
                                    continue;
                            }

                            // Got the element, text, so try to capture
                            try
                            {
                                // Names not listed here fall to default and are ignored, so
                                // unknown children and their text are skipped. A value that fails
                                // to parse is also skipped, leaving its field unchanged, and
                                // reading carries on with the rest of the element.
                                switch(currentElement)
                                {
                                    case "Font":
                                        m_fontFamilyName = xmlreader.Value.ToString();
                                        break;
                                    case "FontSize":
                                        // XmlConvert parses culture-invariant text, which matches
                                        // what WriteXML writes.
                                        m_fontEMSize = XmlConvert.ToSingle(xmlreader.Value);
                                        break;
                                    case "FontColor":
                                        // The rebuilt color has the same ARGB value but is not a
                                        // named color, so Color's == compares it unequal to
                                        // Color.Black even though it draws the same.
                                        m_fontColor = Color.FromArgb(XmlConvert.ToInt32(xmlreader.Value));
                                        break;
                                    case "FontStyle":
                                        // Parsing ignores case, so "bold" and "Bold" both give
                                        // FontStyle.Bold.
                                        m_fontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), xmlreader.Value, true);
                                        break;
                                    case "Alignment":
                                        m_stringAlignment = (StringAlignment)Enum.Parse(typeof(StringAlignment), xmlreader.Value, true);
                                        break;
                                    case "BackColor":
                                        m_backColor = Color.FromArgb(XmlConvert.ToInt32(xmlreader.Value));
                                        break;
                                    case "LineColor":
                                        m_lineColor = Color.FromArgb(XmlConvert.ToInt32(xmlreader.Value));
                                        break;
                                    case "LineWidth":
                                        m_lineWidth = XmlConvert.ToSingle(xmlreader.Value);
                                        break;
                                    case "LineDashStyle":
                                        m_dashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), xmlreader.Value, true);
                                        break;
                                    case "SymbolColor":
                                        m_symbolColor = Color.FromArgb(XmlConvert.ToInt32(xmlreader.Value));
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch(Exception)
                            {
                                // Ignore
                                continue;
                            }

                            // Blank it out when done
                            currentElement = "";
                        }
                    }
                    else // Wasn't correct tag
                    {
                        return false;
                    }
                }
                catch
                {
                    // Reached when IsStartElement itself throws, for example on malformed XML that
                    // comes before the wrapper.
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Works like the one-argument overload, but the wrapper name comes from the caller and is
        /// matched against both the start tag and the end tag that stops the loop.
        /// </summary>
        public bool ReadXML(System.Xml.XmlTextReader xmlreader, string startElement)
        {
            if(xmlreader != null)
            {
                string currentElement = "";
                try
                {
                    if(xmlreader.IsStartElement(startElement))
                    {
                        while(!xmlreader.EOF)
                        {
                            // Move to the next node
                            try { xmlreader.Read(); }
                            catch { return false; }

                            // If we're in the end tag, done
                            if(xmlreader.NodeType == XmlNodeType.EndElement && xmlreader.Name == startElement)
                                break;

                            // If we're at a tag, save off and continue
                            if(xmlreader.NodeType == XmlNodeType.Element)
                            {
                                currentElement = xmlreader.Name;

                                // Loop again to get the text
                                if(!xmlreader.IsEmptyElement)
                                    continue;
                            }

                            // Got the element, text, so try to capture
                            try
                            {
                                switch(currentElement)
                                {
                                    case "Font":
                                        m_fontFamilyName = xmlreader.Value.ToString();
                                        break;
                                    case "FontSize":
                                        m_fontEMSize = XmlConvert.ToSingle(xmlreader.Value);
                                        break;
                                    case "FontColor":
                                        m_fontColor = Color.FromArgb(XmlConvert.ToInt32(xmlreader.Value));
                                        break;
                                    case "FontStyle":
                                        m_fontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), xmlreader.Value, true);
                                        break;
                                    case "Alignment":
                                        m_stringAlignment = (StringAlignment)Enum.Parse(typeof(StringAlignment), xmlreader.Value, true);
                                        break;
                                    case "BackColor":
                                        m_backColor = Color.FromArgb(XmlConvert.ToInt32(xmlreader.Value));
                                        break;
                                    case "LineColor":
                                        m_lineColor = Color.FromArgb(XmlConvert.ToInt32(xmlreader.Value));
                                        break;
                                    case "LineWidth":
                                        m_lineWidth = XmlConvert.ToSingle(xmlreader.Value);
                                        break;
                                    case "LineDashStyle":
                                        m_dashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), xmlreader.Value, true);
                                        break;
                                    case "SymbolColor":
                                        m_symbolColor = Color.FromArgb(XmlConvert.ToInt32(xmlreader.Value));
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch(Exception)
                            {
                                // Ignore
                                continue;
                            }

                            // Blank it out when done
                            currentElement = "";
                        }
                    }
                    else // Wasn't correct tag
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }

                return true;
            }
            return false;
        }

		#endregion

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone copies every field; since all of them are value types or immutable
        /// strings, changing the copy never changes the original.
        /// </summary>
        public object Clone()
        {
            DrawingAttributes newAttr = (DrawingAttributes)this.MemberwiseClone();

            return newAttr;
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Each property only reads or writes its public field, so a change made through one shows
        /// through the other, with no validation or change notification.
        /// </summary>
        public string FontFamilyName
		{
			get
			{
				return m_fontFamilyName;
			}
			set
			{
				m_fontFamilyName = value;
			}
		}

		public float FontEMSize
		{
			get
			{
				return m_fontEMSize;
			}
			set
			{
				m_fontEMSize = value;
			}
		}

		public Color FontColor
		{
			get
			{
				return m_fontColor;
			}
			set
			{
				m_fontColor = value;
			}
		}

		public FontStyle FontStyleA
		{
			get
			{
				return m_fontStyle;
			}
			set
			{
				m_fontStyle = value;
			}
		}

		public StringAlignment TextAlignment
		{
			get
			{
				return m_stringAlignment;
			}
			set
			{
				m_stringAlignment = value;
			}
		}

        public Color BackgroundColor
		{
			get
			{
				return m_backColor;
			}
			set
			{
				m_backColor = value;
			}
		}

		public float LineWidth
		{
			get
			{
				return m_lineWidth;
			}
			set
			{
				m_lineWidth = value;
			}
		}

		public Color LineColor
		{
			get
			{
				return m_lineColor;
			}
			set
			{
				m_lineColor = value;
			}
		}

		public DashStyle LineStyle
		{
			get
			{
				return m_dashStyle;
			}
			set
			{
				m_dashStyle = value;
			}
		}

		public Color SymbolColor
		{
			get
			{
				return m_symbolColor;
			}
			set
			{
				m_symbolColor = value;
			}
		}

		#endregion
	}
}
