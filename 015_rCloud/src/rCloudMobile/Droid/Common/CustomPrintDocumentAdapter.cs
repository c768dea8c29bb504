/*
 * Feeds an existing PDF file to the Android print framework. The framework first calls OnLayout,
 * which reports a single document named after the file. It then calls OnWrite, which streams the
 * file's bytes unchanged into the destination descriptor the framework provides. The path is fixed
 * at construction and must point to a readable file by the time OnWrite runs.
 */
using System.IO;
using Android.OS;
using Android.Print;
using Java.IO;

namespace rCloudMobile.Droid.Common
{
    internal class CustomPrintDocumentAdapter : PrintDocumentAdapter
    {
        /// <summary>
        /// Full path of the PDF; only its file-name part becomes the print document's name.
        /// </summary>
        private string PdfFilePathName { get; set; }

        internal CustomPrintDocumentAdapter(string pdfFilePathName)
        {
            this.PdfFilePathName = pdfFilePathName;
        }

        /// <summary>
        /// Does no page measuring: no page count is set, and the same document info is returned for
        /// any attributes.
        /// </summary>
        public override void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras)
        {
            // A cancelled layout must be reported through OnLayoutCancelled alone, so the method
            // returns straight away.
            if (cancellationSignal.IsCanceled)
            {
                callback.OnLayoutCancelled();
                return;
            }

            var pdi = new PrintDocumentInfo.Builder(Path.GetFileName(this.PdfFilePathName))
                .SetContentType(PrintContentType.Document).Build();

            // The true flag tells the framework the layout changed, so it goes on to request
            // content through OnWrite.
            callback.OnLayoutFinished(pdi, true); // IN ORDER TO BE GOOD FOR ON WRITE, LAYOUT FINISHED MUST BE BEFORE ON WRITE
        }

        /// <summary>
        /// Copies the whole file whatever page ranges are requested, and reports success as all
        /// pages.
        /// </summary>
        public override void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, WriteResultCallback callback)
        {
            InputStream input = null;
            OutputStream output = null;
            try
            {
                input = new FileInputStream(this.PdfFilePathName);
                output = new FileOutputStream(destination.FileDescriptor);

                // Read returns -1 at end of stream, so the loop copies 1 KB chunks until then; a
                // 2,500-byte file takes passes of 1024, 1024 and 452 bytes.
                var buf = new byte[1024];
                int bytesRead;

                while ((bytesRead = input.Read(buf)) > 0)
                {
                    output.Write(buf, 0, bytesRead);
                }
                callback.OnWriteFinished(new PageRange[] { PageRange.AllPages });
            }
            catch (Java.IO.FileNotFoundException ex)
            {
                App.LogDebugMessage(this.Class.Name +".OnWrite() - EXCEPTION CAUGHT: " + ex.Message);
                // On any failure OnWriteFinished is never called; the callback's failure
                // method is called instead.
                callback.OnWriteFailed(ex.Message);
                return;
            }
            catch (System.Exception ex)
            {
                // Any other failure, such as an I/O error mid-copy, is logged and reported the
                // same way.
                App.LogDebugMessage(this.Class.Name +".OnWrite() - EXCEPTION CAUGHT: " + ex.Message);
                callback.OnWriteFailed(ex.Message);
            }
            finally
            {
                // Streams are closed on every path; either may still be null if opening failed.
                try
                {
                    input?.Close();
                    output?.Close();
                }
                catch (Java.IO.IOException e)
                {
                    e.PrintStackTrace();
                }
            }
        }
    }
}
