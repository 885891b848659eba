/*
 * Tests PubDoc the way SDK callers use it. Pages are PostScript files written under names from
 * GetTempPsFileName and added with optional size overrides. They are decorated with stamps, links,
 * attachments and custom info, then converted by SaveAs into one PDF whose raw text is searched.
 * Every file a test creates is recorded in m_oFiles and deleted in Dispose, which xUnit calls
 * after each test.
 */
namespace Mirilix.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using Xunit;

    using Mirilix.SDK;

    /// <summary>
    /// PubDoc as SDK callers use it, converting through the PDF engine stand-in (Ghostscript).
    /// </summary>
    [Collection("Registry")]
    public class PubDocTests : IDisposable
    {
        /// <summary>
        /// Includes page files that SaveAs may already have removed; File.Delete does not throw for
        /// a missing file, so Dispose still works then.
        /// </summary>
        private List<string> m_oFiles = new List<string>();

        public void Dispose()
        {
            foreach (string sFile in m_oFiles)
                File.Delete(sFile);
        }

        private string WritePs(PubDoc pDoc, string pBody)
        {
            string sFile = pDoc.GetTempPsFileName();
            m_oFiles.Add(sFile);
            // Wraps the body in a minimal PostScript program, a header, the body and then
            // showpage, so even an empty body gives one page.
            File.WriteAllText(sFile, "%!PS\n" + pBody + "\nshowpage\n");
            return sFile;
        }

        private string Target()
        {
            // A unique temp PDF path, tracked for deletion even if SaveAs never writes it.
            string sFile = Path.Combine(Path.GetTempPath(), "pubdoc-" + Guid.NewGuid().ToString("N") + ".pdf");
            m_oFiles.Add(sFile);
            return sFile;
        }

        [Fact]
        public void SaveAsWritesPagesAnnotationsAndInfo()
        {
            Assert.NotNull(TestSetup.Target);
            PubDoc oDoc = new PubDoc();
            string sPage1 = WritePs(oDoc, "<< /PageSize [612 792] >> setpagedevice 72 72 moveto 500 700 lineto stroke");
            string sPage2 = WritePs(oDoc, "<< /PageSize [612 792] >> setpagedevice 72 72 200 100 rectfill");
            // AddPage returns the new page index; -1 width and height keep the size the PostScript
            // sets, while 842 x 595 overrides it, as the MediaBox checks below show.
            Assert.Equal(0, oDoc.AddPage(sPage1, -1, -1, -1, 0, "Standard"));
            Assert.Equal(1, oDoc.AddPage(sPage2, 842, 595, -1, 0, "Standard"));
            oDoc.AddTextStamp(0, 300, 400, "APPROVED", "Helvetica", 36, unchecked((int)0xFFFF0000), 1);
            oDoc.AddHyperLink(1, 72, 72, 272, 172, "https://www.example.com");
            oDoc.AddCustomInfo("Project", "P-17");
            string sTarget = Target();

            Assert.Equal(pbSaveAsResultEnu.SaveAsSuccessful, oDoc.SaveAs(0, sTarget, pbColorDepthEnu.c24BitColor, -1, false, true, true));

            // Code page 28591 maps every byte to one char, so binary stream data cannot break the
            // text search.
            string sPdf = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(sTarget));
            Assert.StartsWith("%PDF-1.4", sPdf);
            Assert.Contains("/Count 2", sPdf);
            Assert.Contains("/MediaBox [0 0 612 792]", sPdf);
            Assert.Contains("/MediaBox [0 0 842 595]", sPdf);
            // Two annotations are expected: the text stamp on page 0 and the link on page 1.
            Assert.Equal(2, Regex.Matches(sPdf, @"/Type/Annot\b").Count);
            Assert.Contains("/Subtype/FreeText", sPdf);
            Assert.Contains("/URI(https://www.example.com)", sPdf);
            Assert.Contains("/Project(P-17)", sPdf);
            // A successful save deletes the page PostScript files.
            Assert.False(File.Exists(sPage1) || File.Exists(sPage2));
        }

        [Fact]
        public void SaveAsReportsNoPagesAndConverterErrors()
        {
            PubDoc oDoc = new PubDoc();
            string sTarget = Target();
            // With no pages added, SaveAs returns NoPsFiles.
            Assert.Equal(pbSaveAsResultEnu.NoPsFiles, oDoc.SaveAs(0, sTarget, pbColorDepthEnu.c24BitColor, -1, false, false, true));

            string sBad = WritePs(oDoc, "1 2 nosuchoperator");
            oDoc.AddPage(sBad, -1, -1, -1, 0, "");
            // The unknown operator makes the converter fail; its message is kept in
            // ConverterErrorDescription, no PDF is written and the page file is kept.
            Assert.Equal(pbSaveAsResultEnu.ConverterFailed, oDoc.SaveAs(0, sTarget, pbColorDepthEnu.c24BitColor, -1, false, true, true));
            Assert.Contains("undefined in nosuchoperator", oDoc.ConverterErrorDescription);
            Assert.False(File.Exists(sTarget));
            Assert.True(File.Exists(sBad));
        }

        [Fact]
        public void FileAttachmentNeedsAnExistingFile()
        {
            PubDoc oDoc = new PubDoc();
            string sPage = WritePs(oDoc, "");
            oDoc.AddPage(sPage, 200, 200, -1, 0, "");
            // An attachment to a path that does not exist is refused and not counted.
            Assert.False(oDoc.AddFileAttach(0, 10, 10, sPage + ".missing"));
            Assert.True(oDoc.AddFileAttach(0, 10, 10, sPage));
            Assert.Equal(1, oDoc.AnnotationCount);
        }

        [Fact]
        public void PagesAreFoundByIndexAndByFileName()
        {
            PubDoc oDoc = new PubDoc();
            string sOwnSize = WritePs(oDoc, "<< /PageSize [300 200] >> setpagedevice");
            string sSized = WritePs(oDoc, "");
            oDoc.AddPage(sOwnSize, -1, -1, -1, 0, "");
            oDoc.AddPage(sSized, 842, 595, -1, 0, "");

            Assert.Equal(2, oDoc.GetPageCount());
            // Page 0 takes 300 x 200 from its own setpagedevice, and page 1 uses the given 842
            // width.
            Assert.Equal(300, oDoc.GetPageWidth(0));
            Assert.Equal(200, oDoc.GetPageHeight(0));
            Assert.Equal(842, oDoc.GetPageWidth(1));
            Assert.Equal(sSized, oDoc.GetPsFileName(1));
            Assert.Equal(1, oDoc.GetPageNumber(sSized));
            // Out-of-range indexes give null or 0 and an unknown file name gives -1, instead of
            // throwing.
            Assert.Null(oDoc.GetPsFileName(2));
            Assert.Equal(0, oDoc.GetPageWidth(-1));
            Assert.Equal(-1, oDoc.GetPageNumber(sSized + ".other"));
        }
    }
}
