/*
 * Declares the minimal set of MSHTML COM interfaces the links window needs to run script in a
 * browser page: the document is cast to IHTMLDocument2, its parentWindow is read, and execScript
 * is called on it. The interfaces declare only the members used and are marked for type
 * equivalence, so they match the COM types by GUID. The dispatch-based ones resolve each call by
 * DispId, so those ids and GUIDs must stay exactly as declared.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("626FC520-A41E-11CF-A731-00A0C9082637")]
    [TypeIdentifier]
    public interface IHTMLDocument
    {
    }

    [ComImport]
    [Guid("332C4425-26CB-11D0-B483-00C04FD90119")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2 : IHTMLDocument
    {
        [DispId(1034)]
        IHTMLWindow2 parentWindow { [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(1034)]
        get; }
    }

    [Guid("332C4426-26CB-11D0-B483-00C04FD90119")]
    [ComImport]
    [TypeIdentifier]
    [DefaultMember("item")]
    public interface IHTMLFramesCollection2
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object item([In][MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);
    }

    [DefaultMember("item")]
    [TypeIdentifier]
    [Guid("332C4427-26CB-11D0-B483-00C04FD90119")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLWindow2 : IHTMLFramesCollection2
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(0)]
        new object item([In][MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);

        /// <summary>
        /// Runs the code string in the page's window. The language defaults to JScript, which
        /// SetZoom also passes explicitly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1165)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object execScript([In][MarshalAs(UnmanagedType.BStr)] string code, [In][MarshalAs(UnmanagedType.BStr)] string language = "JScript");
    }
}
