/*
 * Loads a fresh component for each test through the example's loader, fills its inputs in order
 * and solves. The tests check names and defaults, curve lengths and closedness, runtime messages,
 * the BD texts and the labels drawn in the viewport. The one test that draws swaps Console.Out,
 * which the whole process shares, and puts it back before asserting.
 */
using System;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Display;
using Rhino.Geometry;
using SmartSheetMetalUnfold_example;
using Xunit;

namespace SmartSheetMetalUnfold_gh.Tests
{
    /// <summary>
    /// Drives the component loaded from the .gha, as the example does in Grasshopper's place.
    /// </summary>
    public class ComponentTests
    {
        /// <summary>
        /// Solves for brep with K, BLine, FLine, BDir, FBDir in turn; those left out keep their defaults.
        /// </summary>
        static GH_Component Solve(Brep brep, params object[] inputs)
        {
            GH_AssemblyInfo info;
            GH_Component component = Program.LoadComponent(out info);
            // i runs to inputs.Length inclusive because input 0 takes the brep and input i takes
            // inputs[i - 1]; Solve(brep, 0.75, false) sets three inputs and leaves the rest at
            // their defaults.
            for (int i = 0; i <= inputs.Length; i++)
            {
                component.Params.Input[i].SetPersistentData(i == 0 ? brep : inputs[i - 1]);
            }
            component.ComputeData();
            return component;
        }

        /// <summary>
        /// Each curve of an output as its length to 3 places, negative where it is open.
        /// </summary>
        static double[] Lengths(GH_Component component, int index)
        {
            // Rounding comes before the sign, so a closed curve of 409.4248 gives 409.425 and an
            // open line of 100 gives -100.
            return component.Params.Output[index].VolatileData.Cast<Curve>().Select(c => Math.Round(c.GetLength(), 3) * (c.IsClosed ? 1 : -1)).ToArray();
        }

        [Fact]
        public void LibraryLoadsAsGrasshopperLoadsIt()
        {
            GH_AssemblyInfo info;
            GH_Component component = Program.LoadComponent(out info);

            Assert.Equal("SmartSheetMetalUnfold_gh", info.Name);
            Assert.Equal(new Guid("c3f86a05-3f73-4570-b611-23b365bceb81"), info.Id);
            Assert.Equal(new[] { "SUNROLL For Sheet Metal Model", "SUnfold", "Surface", "Util" },
                new[] { component.Name, component.NickName, component.Category, component.SubCategory });
            Assert.Equal(new[] { "SM", "KFactor", "BLine", "FLine", "BDir", "FBDir" }, component.Params.Input.Select(p => p.NickName));
            Assert.Equal(new object[] { null, 0.75, true, true, false, false }, component.Params.Input.Select(p => p.PersistentData));
            Assert.Equal(new[] { "Cs", "OuterBCs", "BD" }, component.Params.Output.Select(p => p.NickName));
            Assert.Equal(new[] { 24, 24 }, new[] { component.Icon_24x24.Width, component.Icon_24x24.Height });
        }

        [Fact]
        public void SolveWithoutBrepFailsWithNoOutput()
        {
            GH_Component component = Solve(null);

            Assert.Equal(new[] { "No sheet metal model for unfolding." }, component.RuntimeMessages(GH_RuntimeMessageLevel.Error));
            Assert.All(component.Params.Output, p => Assert.Empty(p.VolatileData));
        }

        [Fact]
        public void UChannelUnfoldsToOutlineBendingAndFoldLines()
        {
            GH_Component component = Solve(Program.UChannel());

            // The expected values fit a flat width of 30 + 40 + 30 plus, for each of the two
            // 90-degree bends, π/2 × 0.75 × 2 = 2.356. That gives 104.712 and an outline of 2 ×
            // 100 + 2 × 104.712 = 409.425; the six open curves are 100 long, the channel's length.
            Assert.Equal(new[] { 409.425, -100, -100, -100, -100, -100, -100 }, Lengths(component, 0));
            Assert.Equal(new[] { 409.425 }, Lengths(component, 1));
            Assert.Empty(component.Params.Output[2].VolatileData);
            Assert.Empty(component.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void LineAndDirectionOptionsShapeTheOutputs()
        {
            // Arguments run K, BLine, FLine, BDir, so component leaves out both kinds of line and
            // keeps FBDir false, while flipped sets FBDir true, which turns UP into DOWN.
            GH_Component component = Solve(Program.UChannel(), 0.75, false, false, true);
            GH_Component flipped = Solve(Program.UChannel(), 0.75, true, true, true, true);

            Assert.Equal(new[] { 409.425 }, Lengths(component, 0));
            Assert.Equal(new[] { "UP 90.0", "UP 90.0" }, component.Params.Output[2].VolatileData);
            Assert.Equal(7, Lengths(flipped, 0).Length);
            Assert.Equal(new[] { "DOWN 90.0", "DOWN 90.0" }, flipped.Params.Output[2].VolatileData);
        }

        [Fact]
        public void KFactorOutOfRangeIsClamped()
        {
            GH_Component high = Solve(Program.UChannel(), 1.3);
            GH_Component low = Solve(Program.UChannel(), -0.2);

            Assert.Equal(new[] { "K Factor should be between 0.0 and 1.0, k factor is setup to 1.0 " }, high.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            // With K clamped to 1 each bend adds π/2 × 1 × 2 = 3.142, so 2 × 100 + 2 × 106.283 =
            // 412.566; with K clamped to 0 nothing is added and the outline is 2 × (100 + 100) =
            // 400.
            Assert.Equal(new[] { 412.566 }, Lengths(high, 1));
            Assert.Single(low.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            Assert.Equal(new[] { 400.0 }, Lengths(low, 1));
        }

        [Fact]
        public void EmptyBrepWarnsOfNoContour()
        {
            GH_Component component = Solve(new Brep());

            Assert.Equal(new[] { "No 2D contour is generated, please check your model!" }, component.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            Assert.All(component.Params.Output, p => Assert.Empty(p.VolatileData));
        }

        [Fact]
        public void ViewportDrawsEachLabelAtItsLocation()
        {
            GH_Component component = Solve(Program.UChannel(), 0.75, true, true, true);
            TextWriter console = Console.Out;
            StringWriter drawn = new StringWriter();
            Console.SetOut(drawn);
            component.DrawViewportWires(new GH_PreviewArgs(new DisplayPipeline()));
            // Re-solving with an empty brep and drawing again prints nothing more, so the expected
            // text holds only the first draw's labels.
            component.Params.Input[0].SetPersistentData(new Brep());
            component.ComputeData();
            component.DrawViewportWires(new GH_PreviewArgs(new DisplayPipeline()));
            Console.SetOut(console);

            // The positions fit the middle of each bend zone: x 50 is half the length, and 1.178
            // is half of the 2.356 bend width beyond the base edges at y 0 and 40.
            Assert.Equal("UP 90.0 at (50, -1.178, 0)\nUP 90.0 at (50, 41.178, 0)\n", drawn.ToString());
        }
    }
}
