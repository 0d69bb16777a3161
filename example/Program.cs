/*
 * Stands in for Grasshopper as host. LoadComponent pulls the assembly info and the component out
 * of the .gha beside the executable. Main puts a U-channel into the first input and any
 * command-line values into the next ones, solves, then prints the runtime messages and every
 * output item. Inputs must be set before ComputeData, which clears the old messages and outputs.
 * The final draw call passes each label the component draws to the display pipeline.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Rhino.Display;
using Rhino.Geometry;

namespace SmartSheetMetalUnfold_example
{
    /// <summary>
    /// Does Grasshopper's part: loads the .gha, unfolds a U-channel and prints the outputs.
    /// Arguments: [K] [BLine] [FLine] [BDir] [FBDir]; one left out keeps its default.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Loads the plug-in as Grasshopper does, creating its library info and component.
        /// </summary>
        public static GH_Component LoadComponent(out GH_AssemblyInfo info)
        {
            Type[] types = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SmartSheetMetalUnfold_gh.gha")).GetTypes();
            // First takes the earliest matching type and throws if none matches; CreateInstance
            // needs a public parameterless constructor.
            info = (GH_AssemblyInfo)Activator.CreateInstance(types.First(typeof(GH_AssemblyInfo).IsAssignableFrom));
            return (GH_Component)Activator.CreateInstance(types.First(typeof(GH_Component).IsAssignableFrom));
        }

        /// <summary>
        /// A base 100 by 40 and two walls 30 high, joined, then offset 2 as a solid.
        /// </summary>
        public static Brep UChannel()
        {
            Brep[] faces =
            {
                Brep.CreateFromCornerPoints(new Point3d(0, 0, 0), new Point3d(100, 0, 0), new Point3d(100, 40, 0), new Point3d(0, 40, 0), 0.01),
                Brep.CreateFromCornerPoints(new Point3d(0, 0, 0), new Point3d(100, 0, 0), new Point3d(100, 0, 30), new Point3d(0, 0, 30), 0.01),
                Brep.CreateFromCornerPoints(new Point3d(100, 40, 0), new Point3d(0, 40, 0), new Point3d(0, 40, 30), new Point3d(100, 40, 30), 0.01),
            };
            Brep[] blends, walls;
            // The [0] picks the first joined brep and the first offset result; blends and walls
            // are required out arguments and are not read again.
            return Brep.CreateOffsetBrep(Brep.JoinBreps(faces, 0.01)[0], 2, true, true, 0.01, out blends, out walls)[0];
        }

        public static void Main(string[] args)
        {
            GH_AssemblyInfo info;
            GH_Component component = LoadComponent(out info);
            Console.WriteLine("{0} {1}\n{2} ({3}), {4} > {5}", info.Name, info.Id, component.Name, component.NickName, component.Category, component.SubCategory);
            component.Params.Input[0].SetPersistentData(UChannel());
            for (int i = 0; i < args.Length; i++)
            {
                // The first argument is the K factor, parsed with the invariant culture so "0.5"
                // reads the same under any locale; the rest go to the boolean inputs through
                // bool.Parse, which throws on any text other than true or false in any letter
                // case.
                component.Params.Input[i + 1].SetPersistentData(i == 0 ? (object)double.Parse(args[i], CultureInfo.InvariantCulture) : bool.Parse(args[i]));
            }
            component.ComputeData();
            foreach (GH_RuntimeMessageLevel level in Enum.GetValues(typeof(GH_RuntimeMessageLevel)))
            {
                component.RuntimeMessages(level).ToList().ForEach(m => Console.WriteLine("{0}: {1}", level, m));
            }
            foreach (GH_Param output in component.Params.Output)
            {
                foreach (object item in output.VolatileData)
                {
                    Curve curve = item as Curve;
                    // Text outputs print as they are; a curve prints as, for example, "closed,
                    // length 409.425".
                    Console.WriteLine(output.NickName + ": " + (curve == null ? item
                        : FormattableString.Invariant($"{(curve.IsClosed ? "closed" : "open")}, length {curve.GetLength():0.###}")));
                }
            }
            component.DrawViewportWires(new GH_PreviewArgs(new DisplayPipeline()));
        }
    }
}
