/*
 * Converts a native string into a managed string by reading the UTF-16 buffer returned by
 * AstStringCStr.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ASObjectsAPI;

namespace Autodesk.AdvanceSteel.InteropServices
{
    public static class ASInteropServices
    {
        unsafe public static  String ManagedString(AstString* strToConvert)
        {
            return Marshal.PtrToStringUni((System.IntPtr)(void*)ObjectsApiEntry.AstStringCStr(strToConvert));
        }
    }
}
