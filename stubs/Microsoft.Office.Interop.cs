// Stand-in for Microsoft.Office.Interop.Word and .Excel (Microsoft Office, a host program that is not
// here): the members MainForm names. Creating an Application refuses, as there is no Office to start.
using System;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat { wdFormatPDF = 17 }

    public interface _Application
    {
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public class Application : _Application
    {
        public Application()
        {
            // The interop class starts Word over COM, but constructing this one always throws, so
            // Documents, Open and SaveAs2 are never reached.
            throw new NotSupportedException("Word stand-in: Microsoft Word is not installed.");
        }

        public Documents Documents { get; }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
        }
    }

    public interface Documents
    {
        Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform);
    }

    public interface _Document
    {
        void SaveAs2(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks,
            ref object CompatibilityMode);

        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface Document : _Document
    {
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFixedFormatType { xlTypePDF = 0 }

    public class Application
    {
        public Application()
        {
            // The Excel Application throws in the same way instead of starting Excel.
            throw new NotSupportedException("Excel stand-in: Microsoft Excel is not installed.");
        }

        public Workbooks Workbooks { get; }

        public void Quit()
        {
        }
    }

    public interface Workbooks
    {
        Workbook Open(string Filename);
    }

    public interface _Workbook
    {
        void Close(object SaveChanges, object Filename);
    }

    public interface Workbook : _Workbook
    {
        void ExportAsFixedFormat(XlFixedFormatType Type, object Filename);
    }
}
