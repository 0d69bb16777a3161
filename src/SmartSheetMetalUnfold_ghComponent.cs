/*
 * Unfolds a sheet metal brep by handing it to a native library and turns the results into
 * Grasshopper outputs and viewport labels. SolveInstance reads six inputs by index, clamps the K
 * factor and calls SUnrollMain_gh. It then wraps the returned native curve pointers as Rhino
 * curves and copies the native label arrays into textList and locationList. DrawViewportWires
 * later reads those two lists, so they are the only state shared between solving and drawing.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Runtime.InteropServices;
using Rhino.Runtime.InteropWrappers;
using Rhino.Runtime.InProcess;
using Rhino.Runtime;
namespace SmartSheetMetalUnfold_gh
{
    public class SmartSheetMetalUnfold_ghComponent : GH_Component
    {
        /// <summary>
        /// Parallel lists: entry i of textList is drawn at entry i of locationList, so both must
        /// always grow together, since the draw loop indexes locationList by textList's count.
        /// </summary>
        List<string> textList;
        List<Point3d> locationList; 
        public SmartSheetMetalUnfold_ghComponent()
          : base("SUNROLL For Sheet Metal Model", "SUnfold",
              "Unfold a sheet metal model only. The input for SM should be a brep representing a sheet metal model!",
              "Surface", "Util")
        {
            // Created once and reused; each solve clears them rather than allocating new ones.
            textList = new List<string>();
            locationList = new List<Point3d>();
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // SolveInstance reads inputs by position, so this registration order (0 to 5) must
            // match the GetData indices.
            pManager.AddBrepParameter("Brep", "SM", "Sheet Metal Model", GH_ParamAccess.item);
            // The 0.75 default applies when nothing is connected; out-of-range values are clamped
            // in SolveInstance rather than rejected.
            pManager.AddNumberParameter("K Factor", "KFactor", "K Factor, it should be between 0.0 and 1.0.", GH_ParamAccess.item,0.75);
            pManager.AddBooleanParameter("Bending Lines", "BLine", 
                "Show the Bending Lines", GH_ParamAccess.item,true);
            pManager.AddBooleanParameter("Fold Lines", "FLine",
                "Show the Fold Lines", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Bending Direction", "BDir",
                "Show the Bending Direction", GH_ParamAccess.item,false);
            pManager.AddBooleanParameter("Flip Bending Direction", "FBDir",
                "Flip the Bending Direction", GH_ParamAccess.item, false);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Output positions 0, 1 and 2 are filled by the SetDataList calls in SolveInstance in
            // this order.
            pManager.AddCurveParameter("Unfolded Contours", "Cs","Sheet Metal Model unfolded contours",GH_ParamAccess.item);
            pManager.AddCurveParameter("OutBoundary Contours", "OuterBCs", "Sheet Metal Model unfolded outermost border of unfolded sheet", GH_ParamAccess.item);

            // Only the label text is output; the label positions are used just for the viewport
            // preview.
            pManager.AddTextParameter("Bending Direction", "BD", "Bending Direction",GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Cleared first so that an early return leaves no labels from the previous solve for
            // DrawViewportWires to draw.
            textList.Clear();
            locationList.Clear();
            Brep brep = new Brep();
            // The brep is the only required input; without it the component stops before any
            // native call.
            if(!DA.GetData(0,ref brep))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No sheet metal model for unfolding.");
                return;
            }

            double kfactor = 0.75;
            bool show_bendingLine = true;
            bool show_fold_line = true;
            bool show_bending_dir = false;
            bool flip_bending_dir = false;
            
            // Each fallback repeats the default registered for that input.
            if(!DA.GetData(1, ref kfactor))
            {
                kfactor = 0.75;
            }

            if(!DA.GetData(2, ref show_bendingLine))
            {
                show_bendingLine = true;
            }

            if (!DA.GetData(3, ref show_fold_line))
            {
                show_fold_line = true;
            }

            if(!DA.GetData(4, ref show_bending_dir))
            {
                show_bending_dir = false;
            }

            if(!DA.GetData(5,ref flip_bending_dir))
            {
                flip_bending_dir = false;
            }
            //END READ user input parameters


            if (kfactor < 0)
            {
                // Out-of-range values are clamped with a warning, e.g. -0.2 becomes 0.0 and 1.3
                // becomes 1.0.
                kfactor = 0.0;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "K Factor should be between 0.0 and 1.0. k factor is set to 0.0 ");
            }
            else if(kfactor > 1.0)
            {
                kfactor = 1.0;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "K Factor should be between 0.0 and 1.0, k factor is setup to 1.0 ");
            }

              
            // Passes the native geometry behind the managed brep to the library as a read-only
            // pointer.
            IntPtr ptrBrep = Rhino.Runtime.Interop.NativeGeometryConstPointer(brep);
            IntPtr crvArray = IntPtr.Zero;
            bool is_licensed = false;
            IntPtr xLoc = IntPtr.Zero;
            IntPtr yLoc = IntPtr.Zero;
            IntPtr bendingDirStr = IntPtr.Zero;
            int arrLen = 0;
            int numCrvs = 0;


            // numCrvs counts only the contour curves; the array holds numCrvs + 1 pointers, the extra
            // one being the outer boundary.
            UnsafeNativeMethods.SUnrollMain_gh(ptrBrep, kfactor, show_bendingLine, show_fold_line, show_bending_dir,flip_bending_dir, out is_licensed,out crvArray, out numCrvs,out xLoc,out yLoc,out bendingDirStr,out arrLen);
            // With no contours the component warns and returns, leaving all outputs unset and no
            // labels to draw.
            if(numCrvs == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No 2D contour is generated, please check your model!");
                return;
            }
          
            List<Curve> listOfCrvs = new List<Curve>();

            //convert c++ curves into list of curve 
            for (int i = 0; i < numCrvs; i++)
            {
                // Reads the i-th pointer from the unmanaged pointer array at byte offset i *
                // IntPtr.Size (e.g. i = 2 on 64-bit reads offset 16) and wraps it as a managed
                // Curve; a pointer that is not a curve yields null.
                Curve curve  = Rhino.Runtime.Interop.CreateFromNativePointer(Marshal.ReadIntPtr(crvArray, i * IntPtr.Size)) as Curve;
                listOfCrvs.Add(curve);
            }
            //END
            if (!DA.SetDataList(0, listOfCrvs))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No 2D contour is generated!");
            }

            //set the outermost border of unfolded panel 
            //The memory structure of the returned curves is 
            //[curve1->curve2->curve3->.....->curven->outermostborder]

            Curve curveOuter = Rhino.Runtime.Interop.CreateFromNativePointer(Marshal.ReadIntPtr(crvArray, numCrvs * IntPtr.Size)) as Curve;
            // The outer boundary sits in the extra slot after the contours, e.g. with numCrvs = 3
            // it is read from offset 3 * IntPtr.Size, the fourth pointer.
            List<Curve> listOfOuterCrvs = new List<Curve>();
            listOfOuterCrvs.Add(curveOuter);
            DA.SetDataList(1, listOfOuterCrvs);

            //Set bending direction text 
                
            //A DOUBLE ARRAY STORE THE LOCATION OF TEXT 

            if (arrLen > 0)
            {
                // The library returns three parallel arrays of arrLen entries: X coordinates, Y
                // coordinates and pointers to text, which are copied into managed arrays before
                // reading.
                double[] doubleArrX = new double[arrLen];
                double[] doubleArrY = new double[arrLen];
                IntPtr[] strArr = new IntPtr[arrLen];
                Marshal.Copy(xLoc, doubleArrX, 0, arrLen);
                Marshal.Copy(yLoc, doubleArrY, 0, arrLen);
                Marshal.Copy(bendingDirStr, strArr, 0, arrLen);

                for (int i = 0; i < arrLen; i++)
                {
                    // Each pointer is read as null-terminated ANSI text, and its label is placed
                    // on the XY plane at z = 0.
                    string strText = Marshal.PtrToStringAnsi(strArr[i]);
                    Point3d location = new Point3d(doubleArrX[i], doubleArrY[i],0.0);
                    locationList.Add(location);
                    textList.Add(strText);
                }
            }
            // Set even when arrLen is 0, which gives an empty list.
            DA.SetDataList(2, textList);
         
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            // The base call draws the normal wire preview, and the labels are drawn on top of it.
            base.DrawViewportWires(args);
            for (int i = 0; i < textList.Count;i++)
            {
                string txt = textList[i];
                Point3d location = locationList[i];
                // The location is in world coordinates, false means the text is not centred on
                // that point, and 12 is the text height.
                args.Display.Draw2dText(txt, System.Drawing.Color.Black, location, false,12);
            }
        }
        /// <summary>
        /// Primary exposure places the component in the first section of its panel.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.sheet_metal;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Builds the same fixed value on every call, so the component keeps one identity.
            get { return new Guid("7e597f2c-f7d5-43e7-a056-b391a2f8574d"); }
        }
    }
}
