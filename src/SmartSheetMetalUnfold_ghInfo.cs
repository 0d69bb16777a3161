using System;
using Grasshopper.Kernel;

namespace SmartSheetMetalUnfold_gh
{
    /// <summary>
    /// Assembly metadata Grasshopper reads when loading this library.
    /// </summary>
    public class SmartSheetMetalUnfold_ghInfo : GH_AssemblyInfo
    {
        public override string Name
        {
            get
            {
                return "SmartSheetMetalUnfold_gh";
            }
        }
        /// <summary>
        /// Returning null means the library is shown without its own icon.
        /// </summary>
        public override System.Drawing.Bitmap Icon
        {
            get
            {
                //Return a 24x24 pixel bitmap to represent this GHA library.
                return null;
            }
        }
        public override string Description
        {
            get
            {
                //Return a short string describing the purpose of this GHA library.
                return "";
            }
        }
        /// <summary>
        /// Identifies the plug-in assembly; changing it makes Grasshopper treat it as a different
        /// library.
        /// </summary>
        public override Guid Id
        {
            get
            {
                return new Guid("c3f86a05-3f73-4570-b611-23b365bceb81");
            }
        }

        public override string AuthorName
        {
            get
            {
                //Return a string identifying you or your company.
                return "";
            }
        }
        public override string AuthorContact
        {
            get
            {
                //Return a string representing your preferred contact details.
                return "";
            }
        }
    }
}
