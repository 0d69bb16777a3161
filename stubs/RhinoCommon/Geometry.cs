// Stand-in for RhinoCommon's geometry (Rhino is a CAD host, not rebuilt here): a brep is a list of
// planar faces, each its outer loop of points, and a sheet thickness; a curve is a polyline.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Rhino.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        internal double DistanceTo(Point3d other)
        {
            return Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y) + (Z - other.Z) * (Z - other.Z));
        }
    }

    public abstract class GeometryBase
    {
    }

    public class Brep : GeometryBase
    {
        internal List<Point3d[]> faces = new List<Point3d[]>();
        internal double thickness;
        IntPtr native;

        ~Brep()
        {
            Marshal.FreeHGlobal(native);
        }

        public static Brep CreateFromCornerPoints(Point3d a, Point3d b, Point3d c, Point3d d, double tolerance)
        {
            Brep brep = new Brep();
            brep.faces.Add(new[] { a, b, c, d });
            return brep;
        }

        /// <summary>
        /// One brep holding all the faces, in order.
        /// </summary>
        public static Brep[] JoinBreps(IEnumerable<Brep> brepsToJoin, double tolerance)
        {
            Brep brep = new Brep();
            brep.faces.AddRange(brepsToJoin.SelectMany(b => b.faces));
            return new[] { brep };
        }

        /// <summary>
        /// Builds no offset: the same faces, with |distance| as the sheet's thickness.
        /// </summary>
        public static Brep[] CreateOffsetBrep(Brep brep, double distance, bool solid, bool extend, double tolerance, out Brep[] outBlends, out Brep[] outWalls)
        {
            outBlends = new Brep[0];
            outWalls = new Brep[0];
            return new[] { new Brep { faces = brep.faces, thickness = Math.Abs(distance) } };
        }

        /// <summary>
        /// [thickness, faceCount, then per face pointCount and x, y, z of each point], all doubles,
        /// valid while this brep lives.
        /// </summary>
        internal IntPtr ConstPointer()
        {
            if (native == IntPtr.Zero)
            {
                List<double> block = new List<double> { thickness, faces.Count };
                foreach (Point3d[] face in faces)
                {
                    block.Add(face.Length);
                    block.AddRange(face.SelectMany(p => new[] { p.X, p.Y, p.Z }));
                }
                native = Marshal.AllocHGlobal(block.Count * sizeof(double));
                Marshal.Copy(block.ToArray(), 0, native, block.Count);
            }
            return native;
        }
    }

    public class Curve : GeometryBase
    {
        internal Point3d[] points;

        public bool IsClosed
        {
            get { return points.Length > 2 && points[0].DistanceTo(points[points.Length - 1]) < 1e-9; }
        }

        public double GetLength()
        {
            double length = 0;
            for (int i = 1; i < points.Length; i++)
            {
                length += points[i - 1].DistanceTo(points[i]);
            }
            return length;
        }
    }
}
