/*
 * Sets the alpha channel of color values in visualizations to fully opaque. ExecuteBatch with
 * exactly one argument treats it as the GUID of an object whose application bounds the search; any
 * other argument count processes every visual object of the primary project. Each object is
 * fetched for modification and walked element by element through its description tree. Pointer
 * nodes go to CheckPointerNode, and table nodes reach the same method through their column
 * templates. UpdateColor rewrites numeric colors and textual expressions, each change is written
 * to the element member or the type node and logged as an information message, and the object is
 * then stored with SetObject.
 */
namespace PELTELOR.ElreVia.VisualManagerEditor
{
    #region Using

    using System;
	using System.Drawing;

	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ObjectManagerUtilities;	
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisualObject;

    #endregion


    /// <summary>
    /// Command to Set Transparency of all Colorvariable to full Opaque
    /// </summary>
    [TypeGuid("{B047C96D-79CC-4186-87DB-155D942507E8}")]
    public class SetColorVariablesFullOpaqueCommand : IStandardCommand
    {
        #region Fields

        /// <summary>
        /// Batch path returned by BatchCommand. ExecuteBatch accepts an optional single GUID
        /// argument under this path.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new String[] {"VisualManagerEditor", "setcolorvariablesfullopaque"};
        #endregion Fields


        #region Public Methods
        /// <summary>
        /// With an empty argument list, ExecuteBatch processes all visual objects of the primary
        /// project.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[]{};
        }

        public void AddedToUI()
        { }

        public void RemovedFromUI()
        { }

        #region Properties

        public Guid Category
        {
            get { return new Guid("{A1E02DE2-F18A-4EA4-B2DC-56537264BC62}"); }
        }

        public string Name
        {
            get {
                return Strings.Transparency_Command;  
            }
        }

        public string Description
        {
            get {
                return Strings.Transparency_Command; 
            }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon( GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VisualSmall.ico" );
            }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// Enabled whenever a primary project is open, because UpdateColorVariables reads that
        /// project's handle in both modes.
        /// </summary>
        public bool Enabled
        {
            get { 
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Visibility does not depend on the selection or on any project state.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            // is only visible in toolbar
            if (bContextMenu)
            {
                return false;
            }
            return true;
        }

        public string[] BatchCommand { get { return BATCH_COMMAND; } }
        #endregion Properties

        /// <summary>
        /// Exactly one argument selects the application-scoped pass. Zero arguments, or two or
        /// more, fall back to the whole project, and any extra arguments are ignored.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            // execute with appobject guid
            if (arguments != null && arguments.Length == 1)
            {
                this.UpdateColorVariables(arguments[0]);
            }
            //execute no project guid
            else
                UpdateColorVariables(string.Empty);
            
        }

        private void UpdateColorVariables( string stGuid)
        {
            // no app guid -> loop all VisuObjects in project
            if (stGuid == string.Empty)
            {
                
                // GetAllMetaObjectStubs filters by IVisualObject. Each match is opened for
                // modification rather than for reading, so CheckVisualObject can store it with
                // SetObject.
                foreach (IMetaObjectStub entry in APEnvironment.CreateObjectManagerUtilities().GetAllMetaObjectStubs(APEnvironment.Engine.Projects.PrimaryProject.Handle, typeof(IVisualObject)))
                {
                    //get MetaObj as modify to set the dirty flag
                    IMetaObject modMetaObj = APEnvironment.ObjectMgr.GetObjectToModify(entry.ProjectHandle, entry.ObjectGuid);                    
                    CheckVisualObject(modMetaObj);
                }
            }
            // check visualizations of specified application
            else
            {
                // The argument can be any object under the application; only the GUID of its
                // owning application is used. A string that is not a GUID makes new Guid throw
                // FormatException.
                Guid visuObjectGuid = new Guid( stGuid);
                Guid appGuid = Utilities.GetApplicationGuid(APEnvironment.Engine.Projects.PrimaryProject.Handle, visuObjectGuid);

                // These objects come back as instances, so each one is fetched again for
                // modification through its meta object's project handle and GUID.
                foreach (IVisualObject compoundVisuObj in Utilities.GetAllObjectsOfTypeBelow<IVisualObject>(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid))
                {
                    IMetaObject modMetaObj = APEnvironment.ObjectMgr.GetObjectToModify( compoundVisuObj.MetaObject.ProjectHandle, compoundVisuObj.MetaObject.ObjectGuid); 
                    CheckVisualObject(modMetaObj);
                }
            }
 
        }
        /// <summary>
        /// Walks every visual element and its top-level type nodes. As long as the object is a
        /// visual object, it is stored through SetObject, together with whether any color changed;
        /// anything else is left untouched.
        /// </summary>
        private void CheckVisualObject(IMetaObject mo)
        {
            IVisualObject visuObjToModify = mo.Object as IVisualObject;
            
            bool bObjectModified = false;

            //check each visuelem in the visuobject
            if (visuObjToModify != null)
            {
                foreach (IVisualElem elem in visuObjToModify.VisualElemList)
                {
                    ITypeNodeTree descTree = elem.DescriptionTree;
                    if (descTree != null)
                    {
                        foreach (ITypeNode node in descTree.TypeNodes)
                        {
                            if (node is IPointerTypeNode)
                            {
                                IPointerTypeNode ptrNode = node as IPointerTypeNode;
                                if (CheckPointerNode(ptrNode, visuObjToModify, elem))
                                {
                                    bObjectModified = true;
                                }
                            }
                            else if (node is IStructuredTypeNode && node.Attributes.HasAttribute("TableColumns"))
                            {
                                // visuman has a table element
                                IStructuredTypeNode tableTypeNode = node as IStructuredTypeNode;
                                // A structured node is recognised as a table by its TableColumns
                                // attribute. Its column templates hold pointer nodes, which are
                                // handled the same way as the pointer nodes above.
                                if (CheckTableTemplateNodes(tableTypeNode, visuObjToModify, elem))
                                {
                                    bObjectModified = true;
                                }

                            }
                        }
                    }
                }
                // Runs even when nothing changed; the second argument carries whether any color
                // was rewritten.
                APEnvironment.ObjectMgr.SetObject(mo, bObjectModified, this);
            }
        }

        /// <summary>
        /// Searches the children of a pointer node for three analysis function block types and
        /// passes each color value it finds to UpdateColor. VisuFbAnalyzeColorVars keeps its colors
        /// in containers under ColorVars, VisuFbAnalyzeSingleColorVar keeps them directly under
        /// ColorVars, and VisuFbAnalyzeTextPropertyVars keeps a Color node under FontProperties.
        /// Returns true if any value was rewritten.
        /// </summary>
        private bool CheckPointerNode(IPointerTypeNode ptrNode, IVisualObject visuObjToModify, IVisualElem elem)
        {
            bool bNodeModified = false;

            for (int i = 0; i < ptrNode.ChildCount; i++)
            {
                ITypeNode analyzeVarsNode = ptrNode.GetChild(i);

                // Here ColorVars holds containers, and the children of those containers are the
                // color nodes, hence the extra loop over m.
                if (analyzeVarsNode.Type.Name.Equals("VisuFbAnalyzeColorVars"))
                {
                    for (int j = 0; j < analyzeVarsNode.ChildCount; j++)
                    {
                        ITypeNode childNode = analyzeVarsNode.GetChild(j);
                        //component name!
                        if (childNode.Name.Equals("ColorVars"))
                        {
                            for (int k = 0; k < childNode.ChildCount; k++)
                            {
                                ITypeNode colVarsContainer = childNode.GetChild(k);
                                for (int m = 0; m < colVarsContainer.ChildCount; m++)
                                {
                                    //should be the colorvariablenode
                                    IBasicTypeNode colorVariable = colVarsContainer.GetChild(m) as IBasicTypeNode;
                                    if (colorVariable != null)
                                    {
                                        // Null values are left unchanged and produce no message.
                                        object oldColValue = colorVariable.Value;

                                        if (oldColValue != null)
                                        {
                                            bool bUpdate = false;
                                            // For values that are neither UInt32 nor a non-blank
                                            // string, UpdateColor returns the value unchanged and
                                            // bUpdate stays false, but the write-back below still
                                            // runs.
                                            object newColValue = this.UpdateColor(oldColValue, out bUpdate);

                                            // modify the element and the TCX-ELement
                                            if (elem is IVisualElem19)
                                            {
                                                // For IVisualElem19 elements, the member found by
                                                // the node's CRC id receives the value. If no member
                                                // is found, the type node itself is updated instead,
                                                // as it is for other element types.
                                                IVisualElemMember member = ((IVisualElem19)elem).GetVisualElemMember(colorVariable.CRCIdNumber);
                                                if (member != null)
                                                {
                                                    member.Value = newColValue;
                                                }
                                                //used for visuman
                                                else
                                                {
                                                    colorVariable.Value = newColValue;
                                                }
                                            }
                                            else
                                            {
                                                colorVariable.Value = newColValue;
                                            }

                                            if (bUpdate)
                                            {
                                                bNodeModified = true;
                                                // The logged value is read from colorVariable.Value
                                                // after the write-back above. The message position
                                                // is built from the element id and the node's
                                                // IdNumber.
                                                this.AddMessage(elem, colorVariable.Value.ToString(), visuObjToModify.MetaObject.ObjectGuid, visuObjToModify.MetaObject.ProjectHandle, colorVariable.IdNumber);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (analyzeVarsNode.Type.Name.Equals("VisuFbAnalyzeSingleColorVar"))
                {
                    // Handled the same way as the previous block, except that the color nodes sit
                    // directly under ColorVars with no container level.
                    for (int j = 0; j < analyzeVarsNode.ChildCount; j++)
                    {
                        ITypeNode childNode = analyzeVarsNode.GetChild(j);
                        //component name!
                        if (childNode.Name.Equals("ColorVars"))
                        {
                            for (int k = 0; k < childNode.ChildCount; k++)
                            {
                                //should be the colorvariablenode
                                IBasicTypeNode colorVariable = childNode.GetChild(k) as IBasicTypeNode;
                                if (colorVariable != null)
                                {
                                    object oldColValue = colorVariable.Value;

                                    if (oldColValue != null)
                                    {
                                        bool bUpdate = false;
                                        object newColValue = this.UpdateColor(oldColValue, out bUpdate);

                                        // modify the element and the TCX-ELement
                                        if (elem is IVisualElem19)
                                        {
                                            IVisualElemMember member = ((IVisualElem19)elem).GetVisualElemMember(colorVariable.CRCIdNumber);
                                            if (member != null)
                                            {
                                                member.Value = newColValue;
                                            }
                                            //used for visuman
                                            else
                                            {
                                                colorVariable.Value = newColValue;
                                            }
                                        }
                                        else
                                        {
                                            colorVariable.Value = newColValue;
                                        }

                                        if (bUpdate)
                                        {
                                            bNodeModified = true;
                                            this.AddMessage(elem, colorVariable.Value.ToString(), visuObjToModify.MetaObject.ObjectGuid, visuObjToModify.MetaObject.ProjectHandle, colorVariable.IdNumber);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (analyzeVarsNode.Type.Name.Equals("VisuFbAnalyzeTextPropertyVars"))
                {
                    // Text properties keep their color in a single node named Color under
                    // FontProperties, so only that node is passed to UpdateColor.
                    for (int j = 0; j < analyzeVarsNode.ChildCount; j++)
                    {
                        ITypeNode childNode = analyzeVarsNode.GetChild(j);
                        if (childNode.Name.Equals("FontProperties"))
                        {
                            for (int k = 0; k < childNode.ChildCount; k++)
                            {
                                ITypeNode fontPropertyColorNode = childNode.GetChild(k);
                                if (fontPropertyColorNode.Name.Equals("Color"))
                                {
                                    //should be the colorvariablenode
                                    IBasicTypeNode colorVariable = fontPropertyColorNode as IBasicTypeNode;
                                    if (colorVariable != null)
                                    {
                                        object oldColValue = colorVariable.Value;

                                        if (oldColValue != null)
                                        {
                                            bool bUpdate = false;
                                            object newColValue = this.UpdateColor(oldColValue, out bUpdate);

                                            // modify the element and the TCX-ELement
                                            if (elem is IVisualElem19)
                                            {
                                                IVisualElemMember member = ((IVisualElem19)elem).GetVisualElemMember(colorVariable.CRCIdNumber);
                                                if (member != null)
                                                {
                                                    member.Value = newColValue;
                                                }
                                                //used for visuman
                                                else
                                                {
                                                    colorVariable.Value = newColValue;
                                                }
                                            }
                                            else
                                            {
                                                colorVariable.Value = newColValue;
                                            }

                                            if (bUpdate)
                                            {
                                                bNodeModified = true;
                                                this.AddMessage(elem, colorVariable.Value.ToString(), visuObjToModify.MetaObject.ObjectGuid, visuObjToModify.MetaObject.ProjectHandle, colorVariable.IdNumber);
                                            }
                                        }
                                    }
                                }
                            }


                        }
                    }
                }
            }
            return bNodeModified;
        }

        /// <summary>
        /// Picks the dynamic array among the table node's children, taking the last one if there
        /// are several, and visits as many columns as its counter gives. Inside each column's
        /// Template child, pointer nodes are checked against the element that GetOwningElement
        /// returns for them. Only IVisualElem19 elements are processed; for any other element
        /// nothing changes and false is returned.
        /// </summary>
        private bool CheckTableTemplateNodes( IStructuredTypeNode structNode, IVisualObject visuObjToModify, IVisualElem elem)
        {
            bool nodeModified = false;

            IDynamicArrayNode dynArrNode = null; 
            for (int iChild = 0; iChild < structNode.ChildCount; iChild++)
            {
                ITypeNode curNode = structNode.GetChild(iChild);
                if (curNode is IDynamicArrayNode)
                {
                    dynArrNode = curNode as IDynamicArrayNode;
                }
            }
            if (dynArrNode  != null)
            {

                #region Visuman!
                // The column count comes from the counter node's value; for example, a counter of
                // 3 visits items 0, 1 and 2.
                int tabColCount = Convert.ToInt32(dynArrNode.CounterNode.Value);
                for (int i = 0; i < tabColCount; i++)
                {
                    ITypeNode arrayItem = dynArrNode.GetChild(i);
                    IVisualElem19 visuElem19 = null;
                    if (elem is IVisualElem19)
                    {
                        visuElem19 = elem as IVisualElem19;
                    }

                    if (arrayItem != null && visuElem19 != null)
                    {
                        for (int j = 0; j < arrayItem.ChildCount; j++)
                        {
                            ITypeNode table = arrayItem.GetChild(j);
                            //Contains the PointerTypeNode
                            if (table.Name.Equals("Template"))
                            {
                                for (int k = 0; k < table.ChildCount; k++)
                                {
                                    ITypeNode typeNode = table.GetChild(k);
                                    // The owning element is passed on instead of the table
                                    // element, so member lookup and message positions refer to the
                                    // template's own element.
                                    IVisualElem visuElem = visuElem19.GetOwningElement(typeNode);
                                    if (typeNode is IPointerTypeNode)
                                    {
                                        IPointerTypeNode ptrNode = typeNode as IPointerTypeNode;
                                        if (CheckPointerNode(ptrNode, visuObjToModify, visuElem))
                                        {
                                            nodeModified = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                #endregion
            }
            return nodeModified;
        }
        #endregion
        #region Helper Methods
        /// <summary>
        /// does not support the textual symbolic where the expression consists only the color variable!
        /// </summary>
        private object UpdateColor(object oldColValue, out bool bUpdate)
        {
            // UInt32 values are ORed with 0xFF000000, so the RGB bits are kept; for example,
            // 0x00336699 becomes 0xFF336699. Values of any other non-string type are returned
            // unchanged.
            object newColor = oldColValue;
            bUpdate = false;
            if (oldColValue.GetType() == typeof(UInt32))
            {
                newColor = Convert.ToUInt32( oldColValue) | 0xFF000000; //set alpha value to 255
                bUpdate = true;
            }
            else if (oldColValue is String) {
                // Non-blank string expressions are wrapped in the same mask written in IEC 61131-3
                // hexadecimal notation; for example, "MyColor" becomes "16#FF000000 OR (MyColor)".
                // The parentheses make the OR apply to the whole expression, and empty or
                // whitespace-only strings are returned unchanged.
                string expression = (string)oldColValue;
                if (!string.IsNullOrEmpty(expression) && !string.IsNullOrWhiteSpace(expression))
                {
                    //make it possible with CASE colvariables and other syntax, in this case some things could break!!
                    expression = string.Format("16#FF000000 OR ({0})", expression);
                    newColor = expression;
                    bUpdate = true;
                }
            }
            return newColor;
        }
        /// <summary>
        /// Logs one information message for each changed color under the visual message category.
        /// When the element implements IVisualElem6, the position is built from the element id and
        /// the node id; otherwise the Position of the newly created source position object is used
        /// as it stands.
        /// </summary>
        private void AddMessage( IVisualElem elem, string stNodevalue, Guid gdVisuObj, int nProjectHandle, short nodeId)
        {
            IVisualSourcePosition3 posStamp = APEnvironment.CreateVisualSourcePosition();

            long lPosStamp = 0;
            if (elem is IVisualElem6)
            {
                IVisualElem6 e6 = elem as IVisualElem6;
                posStamp.SetElementNumber((short)e6.Id);
                posStamp.SetTypeNodeId(nodeId);
            }

            lPosStamp = posStamp.Position;
            string stMessage = string.Format(Strings.Transparency_update_messages, stNodevalue);
            APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(gdVisuObj, nProjectHandle , stMessage, Severity.Information, lPosStamp));


        }
        #endregion Helper Methods
    }


}
