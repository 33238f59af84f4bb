using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace CMS2
{
    /// <summary>
    /// The events of the system's web browser control that the main window handles: the members
    /// of its COM event interface DWebBrowserEvents2 that it needs, by their dispatch IDs.
    /// </summary>
    [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    internal interface DWebBrowserEvents2
    {
        [DispId(251)]
        void NewWindow2([MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, ref bool Cancel);

        [DispId(270)]
        void FileDownload(bool ActiveDocument, ref bool Cancel);
    }

    /// <summary>
    /// Hands the web browser control's download and new-window events to the main window's
    /// handlers.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class WebBrowserEvents : DWebBrowserEvents2
    {
        internal delegate void FileDownloadHandler(bool ActiveDocument, ref bool Cancel);

        internal delegate void NewWindowHandler(ref object ppDisp, ref bool Cancel);

        /// <summary>
        /// The service and interface IDs of the browser behind a loaded document.
        /// </summary>
        private static readonly Guid SID_SWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
        private static readonly Guid IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E");

        private readonly FileDownloadHandler fileDownload;
        private readonly NewWindowHandler newWindow;

        private WebBrowserEvents(FileDownloadHandler fileDownload, NewWindowHandler newWindow)
        {
            this.fileDownload = fileDownload;
            this.newWindow = newWindow;
        }

        /// <summary>
        /// Connects the handlers to the browser that shows the document (the WebBrowser's
        /// Document, once it loaded one).
        /// </summary>
        internal static WebBrowserEvents Connect(object document, FileDownloadHandler fileDownload, NewWindowHandler newWindow)
        {
            var sid = SID_SWebBrowserApp;
            var iid = IID_IWebBrowser2;
            var browser = ((MainWindow.IServiceProvider)document).QueryService(ref sid, ref iid);
            var events = typeof(DWebBrowserEvents2).GUID;
            ((IConnectionPointContainer)browser).FindConnectionPoint(ref events, out IConnectionPoint connectionPoint);
            var sink = new WebBrowserEvents(fileDownload, newWindow);
            connectionPoint.Advise(sink, out _);
            return sink;
        }

        public void NewWindow2(ref object ppDisp, ref bool Cancel) => newWindow(ref ppDisp, ref Cancel);

        public void FileDownload(bool ActiveDocument, ref bool Cancel) => fileDownload(ActiveDocument, ref Cancel);
    }
}
