namespace ClassLib
{
    using System.Drawing;

    /// <summary>
    /// Font details held as plain public fields so the struct can be serialized; ToFont rebuilds
    /// the Font.
    /// </summary>
    public struct XmlFont
    {
        public string FontFamily;
        public GraphicsUnit GraphicsUnit;
        public float Size;
        public FontStyle Style;
        public XmlFont(Font f)
        {
            // A null font is replaced with a 10-point default so the fields are always filled;
            // that default is disposed once they are read.
            Font defaultFont = null;
            if (f == null)
            {
                f = defaultFont = new Font("Times New Roman", 10f);
            }
            FontFamily = f.FontFamily.Name;
            GraphicsUnit = f.Unit;
            Size = f.Size;
            Style = f.Style;
            if (defaultFont != null)
                defaultFont.Dispose();
        }

        public Font ToFont()
        {
            return new Font(FontFamily, Size, Style, GraphicsUnit);
        }
    }
}
