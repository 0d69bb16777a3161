// Stand-in for RhinoCommon's runtime and display (Rhino is a CAD host, not rebuilt here).
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Rhino.Geometry;

namespace Rhino.Runtime
{
    public static class Interop
    {
        public static IntPtr NativeGeometryConstPointer(GeometryBase geometry)
        {
            return ((Brep)geometry).ConstPointer();
        }

        /// <summary>
        /// Reads a native curve, [pointCount, then x, y, z of each point], as a polyline.
        /// </summary>
        public static GeometryBase CreateFromNativePointer(IntPtr pGeometry)
        {
            double[] count = new double[1];
            Marshal.Copy(pGeometry, count, 0, 1);
            double[] block = new double[1 + 3 * (int)count[0]];
            Marshal.Copy(pGeometry, block, 0, block.Length);
            Point3d[] points = new Point3d[(int)count[0]];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = new Point3d(block[1 + 3 * i], block[2 + 3 * i], block[3 + 3 * i]);
            }
            return new Curve { points = points };
        }
    }
}

// Rhino.Runtime.InteropWrappers and Rhino.Runtime.InProcess are named by the component's usings only.
namespace Rhino.Runtime.InteropWrappers
{
    public class StringWrapper
    {
    }
}

namespace Rhino.Runtime.InProcess
{
    public class RhinoCore
    {
    }
}

namespace Rhino.Display
{
    /// <summary>
    /// The renderer's stand-in: each text drawn is one line on standard output.
    /// </summary>
    public class DisplayPipeline
    {
        public void Draw2dText(string text, Color color, Point3d worldPosition, bool middleJustified, int height)
        {
            Console.WriteLine(FormattableString.Invariant($"{text} at ({worldPosition.X:0.###}, {worldPosition.Y:0.###}, {worldPosition.Z:0.###})"));
        }
    }
}
