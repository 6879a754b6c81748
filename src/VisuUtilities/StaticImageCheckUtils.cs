using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;

namespace VisuUtilities
{
    /// <summary>
    /// Helper methods for image pool checks on visualizations
    /// </summary>
    class StaticImageCheckUtils
    {
        protected StaticImageCheckUtils()
        {
        }

        /// <summary>
        /// Checks whether or not a warning should be added if the specified image is not known to the image pool.
        /// </summary>
        /// <param name="iProjectHandle">handle of associated project</param>
        /// <param name="objGuid">Visualization guid where node is located</param>
        /// <param name="node">The node of the image pool specifier</param>
        /// <param name="searcher">Searcher used to find the image pool of the image</param>
        /// <returns>warning flag</returns>
        internal static bool ShouldAddWarning(int iProjectHandle, Guid objGuid, IBasicTypeNode node, IImagePoolSearcher searcher)
        {
            // Returns true when the image named by the node cannot be found in an image pool;
            // empty ids and a '<default>' value on an image-with-default editor never warn.
            string stImageId = (string)node.Value;

            bool bDefaultEditorTypeIsDefault = node.Attributes.GetAttributeValue("EditorType") == "ImageWithDefaultValue";

            // Image constants, or variables
            stImageId = AdjustImageIdIfImageConstantOrVariable(node, stImageId);

            if (string.IsNullOrEmpty(stImageId))
            {
                return false;
            }
            // Images with default value - so no warning at '<default>'
            if (bDefaultEditorTypeIsDefault && stImageId.Equals("<default>"))
            {
                return false;
            }
            searcher.Initialize(iProjectHandle, objGuid, false);

            IImagePoolObject ip = searcher.SearchForImagePool(stImageId);

            bool bShouldAdd = true;
            if (ip == null)
                return true;

            bool bIPNameExists = true;
            // An id of the form pool.image or ns.pool.image must name the pool that was found; a
            // bare image name is checked only by its last part.
            string[] stToken = stImageId.Split('.');
            if (stToken.Length == 2)
            {
                if (!(ip as IObject).MetaObject.Name.Equals(stToken[0]))
                {
                    bIPNameExists = false;
                }
            }
            else if (stToken.Length == 3)
            {
                if (!(ip as IObject).MetaObject.Name.Equals(stToken[1]))
                {
                    bIPNameExists = false;
                }
            }

            int instanceId;
            // The last token is always the image name itself, e.g. "Pool.Icon" checks "Icon".
            if (bIPNameExists && ip.ContainsID(stToken[stToken.Length - 1], out instanceId))
            {
                bShouldAdd = false;
            }
            return bShouldAdd;
        }

        private static string AdjustImageIdIfImageConstantOrVariable(IBasicTypeNode node, String stImageId)
        {
            string stEditorType = node.Attributes.GetAttributeValue("EditorType");
            // Surrounding single quotes are removed, e.g. 'Logo' becomes Logo; anything unquoted
            // yields an empty id.
            if (stEditorType == "ImageConstantOrVariable")
            {
                if (stImageId != null && stImageId.StartsWith("'") && stImageId.EndsWith("'"))
                    stImageId = stImageId.Trim('\'');
                else
                    stImageId = "";
            }
            return stImageId;
        }
    }
}
