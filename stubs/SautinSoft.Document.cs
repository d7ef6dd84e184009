// Stand-in for SautinSoft.Document (a commercial document converter, not served): the members that
// MainForm, MyConvert and MyTesseract name. Loading a document for conversion (PDF to PDF/A, DOCX or RTF
// to PDF, rasterizing pages, OCR) is nothing that a served package does, so Load refuses with an
// exception that names this stand-in; SetLicense only keeps the key.
using System;
using System.Collections.Generic;
using System.IO;
using SautinSoft.Document.Drawing;
using SkiaSharp;

namespace SautinSoft.Document
{
    public enum PropertyState { False, True, Enabled }

    public enum PdfCompliance { PDF_A3b, Pdf_A_2a }

    public enum PdfConversionMode { Native }

    public enum OCRMode { Always }

    public enum ElementType { Run }

    public enum HeaderFooterType { HeaderDefault }

    public enum LengthUnit { Point }

    public struct Color
    {
        /// <summary>
        /// White and Black are the same default value here, whereas the library's colours are
        /// distinct.
        /// </summary>
        public static readonly Color White = new Color();
        public static readonly Color Black = new Color();
    }

    public class DocumentCore
    {
        internal static string LicenseKey;

        private DocumentCore()
        {
        }

        public static void SetLicense(string key)
        {
            LicenseKey = key;
        }

        public static DocumentCore Load(string fileName) => Load(fileName, null);

        public static DocumentCore Load(string fileName, LoadOptions options)
        {
            // The library reads and parses the document, but every Load overload throws, so no
            // DocumentCore is ever made here.
            throw new NotSupportedException("SautinSoft.Document stand-in: cannot convert '" + fileName + "'.");
        }

        public static DocumentCore Load(Stream stream, LoadOptions options)
        {
            throw new NotSupportedException("SautinSoft.Document stand-in: cannot convert a document stream.");
        }

        public IEnumerable<Section> Sections { get; } = new List<Section>();

        public IEnumerable<Element> GetChildElements(bool deep, params ElementType[] filter) => new List<Element>();

        public DocumentPaginator GetPaginator() => GetPaginator(new PaginatorOptions());

        public DocumentPaginator GetPaginator(PaginatorOptions options) => new DocumentPaginator();

        public void Save(string fileName) => Save(fileName, null);

        public void Save(string fileName, SaveOptions options)
        {
        }

        public void Save(Stream stream, SaveOptions options)
        {
        }
    }

    public abstract class LoadOptions
    {
    }

    public class PdfLoadOptions : LoadOptions
    {
        public bool RasterizeVectorGraphics { get; set; }
        public bool DetectTables { get; set; }
        public PropertyState PreserveEmbeddedFonts { get; set; }
        public bool ShowInvisibleText { get; set; }
        public PdfConversionMode ConversionMode { get; set; }
        public OCROptions OCROptions { get; } = new OCROptions();
    }

    public class DocxLoadOptions : LoadOptions
    {
    }

    public class OCROptions
    {
        public OCRMode OCRMode { get; set; }
        public Func<byte[], byte[]> Method { get; set; }
    }

    public abstract class SaveOptions
    {
    }

    public class PdfSaveOptions : SaveOptions
    {
        public PdfCompliance Compliance { get; set; }
    }

    public class DocxSaveOptions : SaveOptions
    {
    }

    public class ImageSaveOptions : SaveOptions
    {
        public float DpiX { get; set; }
        public float DpiY { get; set; }
    }

    public class PaginatorOptions
    {
    }

    public class DocumentPaginator
    {
        public IList<DocumentPage> Pages { get; } = new List<DocumentPage>();
    }

    public class DocumentPage
    {
        /// <summary>
        /// This always throws instead of rendering the page to a bitmap.
        /// </summary>
        public SKBitmap Rasterize(ImageSaveOptions options, Color backColor) => throw new NotSupportedException("SautinSoft.Document stand-in: cannot rasterize.");
    }

    public abstract class Element
    {
    }

    public abstract class Inline : Element
    {
    }

    public abstract class Block : Element
    {
    }

    public class CharacterFormat
    {
        public Color FontColor { get; set; }
        public double Scaling { get; set; }
        public double Spacing { get; set; }
        public double Size { get; set; }
        public string FontName { get; set; }
    }

    public class Run : Inline
    {
        /// <summary>
        /// The text is dropped and only the format is kept.
        /// </summary>
        public Run(DocumentCore document, string text, CharacterFormat format)
        {
            CharacterFormat = format;
        }

        public CharacterFormat CharacterFormat { get; }
    }

    public class Paragraph : Block
    {
        public Paragraph(DocumentCore document, params Inline[] inlines)
        {
        }
    }

    public class BlockCollection : List<Block>
    {
    }

    public class Content
    {
        public ContentPosition End { get; } = new ContentPosition();
    }

    public class ContentPosition
    {
        /// <summary>
        /// Insert does nothing, whereas the library puts the content at this position.
        /// </summary>
        public void Insert(Content content)
        {
        }
    }

    public class HeaderFooter
    {
        public HeaderFooter(DocumentCore document, HeaderFooterType type)
        {
        }

        public Content Content { get; } = new Content();
    }

    public class HeaderFooterCollection
    {
        private readonly Dictionary<HeaderFooterType, HeaderFooter> items = new Dictionary<HeaderFooterType, HeaderFooter>();

        public HeaderFooter this[HeaderFooterType type] => items.TryGetValue(type, out var item) ? item : null;

        /// <summary>
        /// Add keeps nothing, so the indexer always gives null, whereas the library's collection
        /// holds the added header or footer.
        /// </summary>
        public void Add(HeaderFooter item)
        {
        }
    }

    public class Section
    {
        public HeaderFooterCollection HeadersFooters { get; } = new HeaderFooterCollection();
    }
}

namespace SautinSoft.Document.Drawing
{
    public enum HorizontalPositionAnchor { Page }

    public enum VerticalPositionAnchor { Page }

    public enum WrappingStyle { BehindText }

    public struct Size
    {
        public Size(double width, double height, LengthUnit unit)
        {
        }
    }

    public class HorizontalPosition
    {
        public HorizontalPosition(double value, LengthUnit unit, HorizontalPositionAnchor anchor)
        {
        }
    }

    public class VerticalPosition
    {
        public VerticalPosition(double value, LengthUnit unit, VerticalPositionAnchor anchor)
        {
        }
    }

    public abstract class Layout
    {
    }

    public class FloatingLayout : Layout
    {
        public FloatingLayout(HorizontalPosition horizontal, VerticalPosition vertical, Size size)
        {
        }

        public WrappingStyle WrappingStyle { get; set; }
    }

    public class Fill
    {
        public void SetEmpty()
        {
        }
    }

    public class Outline
    {
        public Fill Fill { get; } = new Fill();
    }

    public class TextBoxContent
    {
        public BlockCollection Blocks { get; } = new BlockCollection();
    }

    public class Shape
    {
        public Shape(DocumentCore document, Layout layout)
        {
            Layout = layout;
        }

        public Layout Layout { get; }
        public float Rotation { get; set; }
        public TextBoxContent Text { get; } = new TextBoxContent();
        public Outline Outline { get; } = new Outline();
        public Content Content { get; } = new Content();
    }
}
