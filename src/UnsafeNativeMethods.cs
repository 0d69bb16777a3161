/*
 * Declares the cdecl entry points of the native unfolding library. SUnrollMain_gh does the
 * unfolding and returns curves, label coordinates and label strings through out parameters, while
 * the release functions take a pointer, and a count where needed, to free such arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace SmartSheetMetalUnfold_gh
{
    class UnsafeNativeMethods
    {
        private const string DLL_NAME = "SheetMetalFlatten_v7.dll";

        /// <summary>
        /// The bool parameters use default marshalling, so each crosses as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "SUnrollMain_gh", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]

        internal static extern void SUnrollMain_gh(IntPtr brep,double kfactor,bool show_bendingLine,bool show_fold_line,bool show_bending_dir,
            bool flip_bending_dir,out bool is_licensed,out IntPtr curves,out int no_crvs,out IntPtr text_locX, out IntPtr text_locY, out IntPtr bendingDirStr, out int arr_length);


        [DllImport(DLL_NAME, EntryPoint = "releaseDoubleArray", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void releaseDoubleArray(IntPtr dptr);

        [DllImport(DLL_NAME, EntryPoint = "releaseStringArray", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void releaseStringArray(IntPtr dptr,int arrlen);

        [DllImport(DLL_NAME, EntryPoint = "releaseCurvesArray", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void releaseCurvesArray(IntPtr dptr, int num);

    }
}
