// Stand-in for Grasshopper's kernel (part of the Rhino host, not rebuilt here): what a component and
// the host that loads it call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Display;

namespace Grasshopper.Kernel
{
    public enum GH_RuntimeMessageLevel { Remark, Warning, Error }

    public enum GH_ParamAccess { item, list }

    public enum GH_Exposure { primary }

    public abstract class GH_AssemblyInfo
    {
        public virtual string Name { get { return null; } }
        public virtual Bitmap Icon { get { return null; } }
        public virtual string Description { get { return null; } }
        public virtual Guid Id { get { return Guid.Empty; } }
        public virtual string AuthorName { get { return null; } }
        public virtual string AuthorContact { get { return null; } }
    }

    public class GH_Param
    {
        public string Name { get; internal set; }
        public string NickName { get; internal set; }
        public string Description { get; internal set; }
        public GH_ParamAccess Access { get; internal set; }
        public object PersistentData { get; internal set; }
        public List<object> VolatileData { get; internal set; } = new List<object>();

        public void SetPersistentData(object data)
        {
            PersistentData = data;
        }
    }

    /// <summary>
    /// The component's params, and the data access that its solve reads and fills them through.
    /// </summary>
    public class GH_ComponentParamServer : IGH_DataAccess
    {
        public List<GH_Param> Input { get; } = new List<GH_Param>();
        public List<GH_Param> Output { get; } = new List<GH_Param>();

        /// <summary>
        /// A stored value of another type makes the cast throw InvalidCastException in this stub,
        /// whereas Grasshopper's GetData returns false instead.
        /// </summary>
        public bool GetData<T>(int index, ref T destination)
        {
            object data = Input[index].PersistentData;
            if (data == null)
            {
                return false;
            }
            destination = (T)data;
            return true;
        }

        public bool SetDataList(int index, IEnumerable data)
        {
            Output[index].VolatileData = data.Cast<object>().ToList();
            return true;
        }
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool SetDataList(int index, IEnumerable data);
    }

    public interface IGH_PreviewArgs
    {
        DisplayPipeline Display { get; }
    }

    public class GH_PreviewArgs : IGH_PreviewArgs
    {
        public GH_PreviewArgs(DisplayPipeline display)
        {
            Display = display;
        }

        public DisplayPipeline Display { get; }
    }

    public abstract class GH_Component
    {
        readonly List<Tuple<GH_RuntimeMessageLevel, string>> messages = new List<Tuple<GH_RuntimeMessageLevel, string>>();

        /// <summary>
        /// Keeps the five names and registers the params, as Grasshopper does when it creates a component.
        /// </summary>
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
            RegisterInputParams(new GH_InputParamManager { list = Params.Input });
            RegisterOutputParams(new GH_OutputParamManager { list = Params.Output });
        }

        public string Name { get; }
        public string NickName { get; }
        public string Description { get; }
        public string Category { get; }
        public string SubCategory { get; }
        public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();
        public abstract Guid ComponentGuid { get; }
        public virtual GH_Exposure Exposure { get { return GH_Exposure.primary; } }
        protected virtual Bitmap Icon { get { return null; } }
        public Bitmap Icon_24x24 { get { return Icon; } }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);

        public virtual void DrawViewportWires(IGH_PreviewArgs args)
        {
        }

        /// <summary>
        /// Clears the runtime messages and outputs, then solves over the params.
        /// </summary>
        public void ComputeData()
        {
            messages.Clear();
            Params.Output.ForEach(p => p.VolatileData = new List<object>());
            // This stub solves once over each input's persistent data, whereas Grasshopper first
            // collects data from sources and calls SolveInstance once per iteration over the
            // inputs' data trees.
            SolveInstance(Params);
        }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            messages.Add(Tuple.Create(level, text));
        }

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level)
        {
            return messages.Where(m => m.Item1 == level).Select(m => m.Item2).ToList();
        }

        public abstract class GH_ParamManager
        {
            internal List<GH_Param> list;

            protected void Add(string name, string nickname, string description, GH_ParamAccess access, object data)
            {
                list.Add(new GH_Param { Name = name, NickName = nickname, Description = description, Access = access, PersistentData = data });
            }
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            public void AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access)
            {
                Add(name, nickname, description, access, null);
            }

            public void AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default)
            {
                Add(name, nickname, description, access, @default);
            }

            public void AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default)
            {
                Add(name, nickname, description, access, @default);
            }
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            public void AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access)
            {
                Add(name, nickname, description, access, null);
            }

            public void AddTextParameter(string name, string nickname, string description, GH_ParamAccess access)
            {
                Add(name, nickname, description, access, null);
            }
        }
    }
}
