// Stands in for Syncfusion.Pdf.PdfDocument: the rendered PDF (a PdfSharpCore document) with its
// document information, saved to a stream.
using System;
using System.IO;

namespace Syncfusion.Pdf
{
    public class PdfDocument : IDisposable
    {
        private readonly PdfSharpCore.Pdf.PdfDocument _document;

        internal PdfDocument(PdfSharpCore.Pdf.PdfDocument document)
        {
            _document = document;
            DocumentInformation = new PdfDocumentInformation(document.Info);
        }

        public PdfDocumentInformation DocumentInformation { get; }
        public bool EnableMemoryOptimization { get; set; }

        /// <summary>Writes the PDF to the stream and leaves the stream open.</summary>
        public void Save(Stream stream) => _document.Save(stream, false);

        public void Dispose() => _document.Dispose();
    }

    public class PdfDocumentInformation
    {
        private readonly PdfSharpCore.Pdf.PdfDocumentInformation _info;

        internal PdfDocumentInformation(PdfSharpCore.Pdf.PdfDocumentInformation info) => _info = info;

        public string Author { get => _info.Author; set => _info.Author = value ?? ""; }
        public string Title { get => _info.Title; set => _info.Title = value ?? ""; }
        public string Subject { get => _info.Subject; set => _info.Subject = value ?? ""; }
        public string Keywords { get => _info.Keywords; set => _info.Keywords = value ?? ""; }
    }
}
