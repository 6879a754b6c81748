/*
 * Gives single-line IEC expression editors their input assistance. It swaps a placeholder WinForms
 * control for an editor, wires an optional "..." button that opens the input assistant, and
 * answers IntelliSense requests for an access path. A request without a path goes through an
 * IntelliSense builder whose single variables category is filtered by ContextInfo. A request with
 * a path asks the language model for subelements in a context taken from VisualizationContext.
 * Results are wrapped as IIntellisenseItem adapters and flattened into parallel icon, text and
 * description arrays. A button reaches its editor through the InputAssistantButtonInfo stored in
 * the button's Tag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using IIdentifierInfo = PELTELOR.ElreVia.Core.LanguageModel.IIdentifierInfo;
using IInputAssistantService = PELTELOR.ElreVia.InputAssistant.IInputAssistantService;
namespace PELTELOR.ElreVia.VisualManagerEditor;

internal abstract class InputAssistantUtilities
{
	[TypeGuid("{254A1DE8-C5E1-473D-88BE-7DCC8CA5D4D8}")]
	public class CommonInputAssistantCategories : ICommonInputAssistantCategories
	{
		/// <summary>
		/// Decides, per variable offered to the variables category, whether it is listed. The
		/// decision depends on whether the calling object belongs to an application using
		/// integrated or target visualization, which is worked out lazily and only once per
		/// instance.
		/// </summary>
		private class ContextInfo
		{
			private int _projectHandle;

			private Guid _callingObject;

			private bool _contextKnown;

			private bool _integratedVisu;

			private bool _targetVisu;

			/// <summary>
			/// Read once from the project visualization settings when the instance is built, so a
			/// settings change shows only in categories created afterwards.
			/// </summary>
			private bool _targetVisuPropertiesEnabled;

			public ContextInfo(int projectHandle, Guid callingObject)
			{
				_projectHandle = projectHandle;
				_callingObject = callingObject;
				IVisualProjectSettingsProvider iVisualProjectSettingsProvider = APEnvironment.CreateVisualProjectSettings();
				_targetVisuPropertiesEnabled = iVisualProjectSettingsProvider.UsePropertyHandling;
			}

			/// <summary>
			/// Temp variables are never offered, and non-property variables always are. Property
			/// variables depend on the context: integrated visualization needs the monitoring
			/// attribute, and target visualization needs property handling enabled in the settings.
			/// When neither is known, either condition is enough.
			/// </summary>
			public bool OnVariableInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
			{
				if (variable.GetFlag(VarFlag.Temp))
				{
					return false;
				}
				AssureContextKnown();
				if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
				{
					if (_integratedVisu)
					{
						return variable.HasAttribute(CompileAttributes.ATTRIBUTE_MONITORING);
					}
					if (_targetVisu)
					{
						return _targetVisuPropertiesEnabled;
					}
					return _targetVisuPropertiesEnabled || variable.HasAttribute(CompileAttributes.ATTRIBUTE_MONITORING);
				}
				return true;
			}

			/// <summary>
			/// Both visualization flags stay false unless the calling object exists and its parent
			/// is an application object. That leaves the combined rule in the callback in force.
			/// </summary>
			private void AssureContextKnown()
			{
				if (_contextKnown)
				{
					return;
				}
				if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _callingObject))
				{
					IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _callingObject);
					if (metaObjectStub.ParentObjectGuid != Guid.Empty)
					{
						IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, metaObjectStub.ParentObjectGuid);
						if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(parentStub.ObjectType))
						{
							IVisualInformationService iVisualInformationService = APEnvironment.CreateVisualizationInformationService();
							try
							{
								_integratedVisu = iVisualInformationService.UsesIntegratedVisualization(_projectHandle, parentStub.ObjectGuid);
							}
							catch (ArgumentException)
							{
								// An ArgumentException from the service is treated as integrated
								// visualization, so property variables then need the monitoring
								// attribute.
								_integratedVisu = true;
							}
							_targetVisu = !_integratedVisu;
						}
					}
				}
				_contextKnown = true;
			}
		}

		internal static CommonInputAssistantCategories s_singleton = new CommonInputAssistantCategories();

		public static CommonInputAssistantCategories Singleton => s_singleton;

		/// <summary>
		/// Each call builds its own ContextInfo, so the context computed lazily is cached per
		/// returned category array and not across calls.
		/// </summary>
		public IInputAssistantCategory[] GetExpressionCategoriesWithContext(int projectHandle, Guid callingObject)
		{
			ContextInfo contextInfo = new ContextInfo(projectHandle, callingObject);
			IInputAssistantCategory[] categories = new IInputAssistantCategory[1];
			IVariablesInputAssistantCategory variablesCategory = APEnvironment.CreateVariablesInputAssistantCategory();
			variablesCategory.CallbackVariable = new AcceptVariableEventHandler(contextInfo.OnVariableInputAssistantCallback);
			categories[0] = variablesCategory;
			return categories;
		}
	}

	/// <summary>
	/// Adapts a language-model identifier to the list item shape. A null comment becomes an empty
	/// description, and the icon is recomputed through IconHelper on every read.
	/// </summary>
	internal class IdentifierInfoIntellisenseItem : IIntellisenseItem
	{
		private IIdentifierInfo _identInfo;

		public string Name => _identInfo.Name;

		public string Description
		{
			get
			{
				if (_identInfo.Comment == null)
				{
					return string.Empty;
				}
				return _identInfo.Comment;
			}
		}

		public Icon Icon => IconHelper.GetIcon(_identInfo);

		internal IIdentifierInfo IdentifierInfo => _identInfo;

		public IdentifierInfoIntellisenseItem(IIdentifierInfo ident)
		{
			if (ident == null)
			{
				throw new ArgumentNullException("ident");
			}
			_identInfo = ident;
		}
	}

	/// <summary>
	/// Adapts an input-assistant item the same way, with a null comment again turned into an empty
	/// description.
	/// </summary>
	private class InputAssistantItemIntellisenseItem : IIntellisenseItem
	{
		private IInputAssistantItem2 _item;

		public string Name => _item.Name;

		public string Description
		{
			get
			{
				if (_item.Comment == null)
				{
					return string.Empty;
				}
				return _item.Comment;
			}
		}

		public Icon Icon => _item.Icon;

		public InputAssistantItemIntellisenseItem(IInputAssistantItem2 item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			_item = item;
		}
	}

	internal interface IIntellisenseItem
	{
		string Name { get; }

		string Description { get; }

		Icon Icon { get; }
	}

	protected InputAssistantUtilities()
	{
	}

	public static ISingleLineIECTextEditor ReplaceControlsWithSingleLineIecTextEditor(Control controlToReplaceWithTextEd, Button btnToAttachInputAssistant, IInputAssistantCategory[] categories, IntelliSenseItemsCallback intelliSenseCallback, int nProjectHandle, Guid gdApp)
	{
		return ReplaceControlsWithSingleLineIecTextEditor7(controlToReplaceWithTextEd, btnToAttachInputAssistant, categories, intelliSenseCallback, nProjectHandle, gdApp, string.Empty);
	}

	/// <summary>
	/// The control must have a null Tag and a parent, because the editor is inserted into and the
	/// control removed from Parent.Controls. Layout, text, font and colours are copied first so the
	/// editor takes the control's place unchanged.
	/// </summary>
	public static ISingleLineIECTextEditor7 ReplaceControlsWithSingleLineIecTextEditor7(Control controlToReplaceWithTextEd, Button btnToAttachInputAssistant, IInputAssistantCategory[] categories, IntelliSenseItemsCallback intelliSenseCallback, int nProjectHandle, Guid gdApp, string stDefaultText)
	{
		if (controlToReplaceWithTextEd == null)
		{
			throw new ArgumentNullException("controlToReplaceWithTextEd");
		}
		if (intelliSenseCallback == null)
		{
			throw new ArgumentNullException("intelliSenseCallback");
		}
		if (controlToReplaceWithTextEd.Tag != null)
		{
			throw new ArgumentException("The tag of a control to be used with ReplaceControlsWithSingleLineIecTextEditor must be null", "controlToReplaceWithTextEd");
		}
		ISingleLineIECTextEditor singleLineIECTextEditor = APEnvironment.CreateSingleLineIECTextEditor();
		singleLineIECTextEditor.Control.Anchor = controlToReplaceWithTextEd.Anchor;
		singleLineIECTextEditor.InputAssistantCategories = categories;
		singleLineIECTextEditor.Bounds = controlToReplaceWithTextEd.Bounds;
		singleLineIECTextEditor.Text = controlToReplaceWithTextEd.Text;
		singleLineIECTextEditor.Font = controlToReplaceWithTextEd.Font;
		singleLineIECTextEditor.ForeColor = controlToReplaceWithTextEd.ForeColor;
		singleLineIECTextEditor.BackColor = controlToReplaceWithTextEd.BackColor;
		singleLineIECTextEditor.SetIntelliSenseItemsCallback(intelliSenseCallback);
		if (btnToAttachInputAssistant != null)
		{
			btnToAttachInputAssistant.FlatStyle = FlatStyle.Standard;
			btnToAttachInputAssistant.Text = "...";
			// The button's Tag carries the editor, project handle and application guid, and
			// OnButtonClick reads them back from the clicked control.
			btnToAttachInputAssistant.Click += OnButtonClick;
			btnToAttachInputAssistant.Tag = new InputAssistantButtonInfo(singleLineIECTextEditor, nProjectHandle, gdApp);
		}
		// The editor is added to the parent before the original control is removed.
		controlToReplaceWithTextEd.Parent.Controls.Add(singleLineIECTextEditor.Control);
		controlToReplaceWithTextEd.Parent.Controls.Remove(controlToReplaceWithTextEd);
		// The as-cast yields null when the created editor lacks ISingleLineIECTextEditor7; that
		// value is returned as is, and the cue text is set only when the cast worked and default
		// text was given.
		ISingleLineIECTextEditor7 singleLineIECTextEditor7 = singleLineIECTextEditor as ISingleLineIECTextEditor7;
		if (singleLineIECTextEditor7 != null && !string.IsNullOrEmpty(stDefaultText))
		{
			singleLineIECTextEditor7.CueText = stDefaultText;
		}
		return singleLineIECTextEditor7;
	}

	/// <summary>
	/// Resolves the application from the object's parent through GetIntellisenseContext before
	/// building the editor, so any object under an application can be passed instead of the
	/// application itself.
	/// </summary>
	public static ISingleLineIECTextEditor ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(Control controlToReplaceWithTextEd, Button btnToAttachInputAssistant, IInputAssistantCategory[] categories, IntelliSenseItemsCallback intelliSenseCallback, int nProjectHandle, Guid gdObject)
	{
		GetIntellisenseContext(nProjectHandle, gdObject, out var nProjectHandleIntelli, out var gdAppIntelli);
		return ReplaceControlsWithSingleLineIecTextEditor(controlToReplaceWithTextEd, btnToAttachInputAssistant, categories, intelliSenseCallback, nProjectHandleIntelli, gdAppIntelli);
	}

	public static ISingleLineIECTextEditor7 ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(Control controlToReplaceWithTextEd, Button btnToAttachInputAssistant, IInputAssistantCategory[] categories, IntelliSenseItemsCallback intelliSenseCallback, int nProjectHandle, Guid gdObject, string stDefaultText)
	{
		GetIntellisenseContext(nProjectHandle, gdObject, out var nProjectHandleIntelli, out var gdAppIntelli);
		return ReplaceControlsWithSingleLineIecTextEditor7(controlToReplaceWithTextEd, btnToAttachInputAssistant, categories, intelliSenseCallback, nProjectHandleIntelli, gdAppIntelli, stDefaultText);
	}

	/// <summary>
	/// Returns null when the handle names no loaded project or the object does not exist in it;
	/// otherwise the context is built from the object's stub.
	/// </summary>
	private static VisualizationContext DeriveVisualizationContext(int nProjectHandle, Guid gdObject)
	{
		if (APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle) != null && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdObject))
		{
			return new VisualizationContext(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject));
		}
		return null;
	}

	/// <summary>
	/// An empty or whitespace-only path lists top-level variables through the filtered category
	/// builder. Any other path is resolved as subelements by the language model.
	/// </summary>
	internal static List<IIntellisenseItem> GetIntellisenseItems(string stAccessPath, int nProjectHandle, Guid gdObject)
	{
		List<IIntellisenseItem> list = null;
		if (stAccessPath == null || stAccessPath.Trim().Length == 0)
		{
			IIntelliSenseBuilder iIntelliSenseBuilder = APEnvironment.CreateIntelliSenseBuilder();
			iIntelliSenseBuilder.Categories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdObject);
			list = BuildIntellisensItems(iIntelliSenseBuilder.GetItems(string.Empty, nProjectHandle, gdObject));
		}
		else
		{
			IPreCompileContext pc;
			Guid compileContext;
			VisualizationContext visualizationContext = DeriveVisualizationContext(nProjectHandle, gdObject);
			if (visualizationContext != null)
			{
				pc = APEnvironment.LanguageModelMgr.GetPrecompileContext(visualizationContext.ApplicationGuid);
				compileContext = visualizationContext.LanguageModelContextGuid;
			}
			else
			{
				pc = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
				compileContext = Guid.Empty;
			}
			// A non-empty context guid means the visualization has its own signature, so the path
			// resolves directly inside it.
			if (compileContext != Guid.Empty)
			{
				list = BuildIntellisensItems(pc.FindSubelements(compileContext, stAccessPath, FindSubelementsFlags.FindVariables | FindSubelementsFlags.FindFirstWriteAccess, out var _));
			}
			else
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
				// Without such a signature, a leading interface variable of a visual object is
				// replaced by its type name, and the lookup then runs in the empty context.
				if (typeof(IVisualObject).IsAssignableFrom(metaObjectStub.ObjectType))
				{
					IVisualInterfaceService2 iVisualInterfaceService = APEnvironment.CreateVisualInterfaceService();
					IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdObject);
					((IVisualInterfaceService)iVisualInterfaceService).Initialize((IVisualObject)metaObject.Object);
					IVisualInterfaceVariable[] variables = ((IVisualInterfaceService)iVisualInterfaceService).GetVariables(GetVariablesRequest.ExternalOnly);
					foreach (IVisualInterfaceVariable iVisualInterfaceVariable in variables)
					{
						string upperPath = stAccessPath.ToUpperInvariant();
						string upperName = iVisualInterfaceVariable.Name.ToUpperInvariant();
						// The name must match a whole leading identifier. For a variable "Pos" of
						// type "POINT", the path "pos.x" becomes upper "POS.X", the next character
						// '.' ends the name, and the result is "POINT.X". A path "position" is not
						// rewritten, because 'I' is a letter.
						if (upperPath.StartsWith(upperName) && (upperPath.Length == upperName.Length || !(char.IsLetterOrDigit(upperPath[upperName.Length]) || upperPath[upperName.Length] == '_')))
						{
							// stAccessPath is reassigned inside the loop, so later interface
							// variables are compared against the already rewritten path.
							stAccessPath = iVisualInterfaceVariable.Type.ToUpperInvariant() + upperPath.Substring(upperName.Length);
						}
					}
				}
				list = BuildIntellisensItems(pc.FindSubelements(compileContext, stAccessPath, FindSubelementsFlags.FindVariables | FindSubelementsFlags.FindFirstWriteAccess, out var _));
			}
		}
		Debug.Assert(list != null);
		return list;
	}

	/// <summary>
	/// The three output arrays are parallel, with entry i describing the same item, and the keyword
	/// flag is always false.
	/// </summary>
	public static void GeneralIntellisenseCallbackHelper(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate, int nProjectHandle, Guid gdObject, string stCurrentEditorValue)
	{
		bIncludeKeywordsIfAppropriate = false;
		List<IIntellisenseItem> intellisenseItems = GetIntellisenseItems(stAccessPath, nProjectHandle, gdObject);
		List<Icon> iconList = new List<Icon>(intellisenseItems.Count);
		List<string> textList = new List<string>(intellisenseItems.Count);
		List<string> descriptionList = new List<string>(intellisenseItems.Count);
		for (int i = 0; i < intellisenseItems.Count; i++)
		{
			iconList.Add(intellisenseItems[i].Icon);
			textList.Add(intellisenseItems[i].Name);
			descriptionList.Add(intellisenseItems[i].Description);
		}
		icons = iconList.ToArray();
		texts = textList.ToArray();
		descriptions = descriptionList.ToArray();
	}

	/// <summary>
	/// A disabled editor gets the control background colour, and its selection is collapsed to the
	/// start.
	/// </summary>
	public static void EnableIecTextEditor(bool bEnable, ISingleLineIECTextEditor editor)
	{
		if (editor == null)
		{
			throw new ArgumentNullException("editor");
		}
		editor.Control.Enabled = bEnable;
		if (bEnable)
		{
			editor.BackColor = SystemColors.Window;
			return;
		}
		editor.BackColor = SystemColors.Control;
		editor.Select(0, 0);
	}

	internal static void OnButtonClick(object sender, EventArgs e)
	{
		InputAssistantButtonInfo inputAssistantButtonInfo = ((Control)sender).Tag as InputAssistantButtonInfo;
		// Nothing happens when the Tag holds no button info or no editor, or when the handle is
		// negative and there is no primary project.
		if (inputAssistantButtonInfo == null || inputAssistantButtonInfo.SingleLineTextEditor == null || (inputAssistantButtonInfo.ProjectHandle < 0 && APEnvironment.Engine.Projects.PrimaryProject == null))
		{
			return;
		}
		// A negative handle, such as the -1 that GetIntellisenseContext reports on failure, falls
		// back to the primary project.
		int projectHandle = ((inputAssistantButtonInfo.ProjectHandle < 0) ? APEnvironment.Engine.Projects.PrimaryProject.Handle : inputAssistantButtonInfo.ProjectHandle);
		IInputAssistantService iInputAssistantService = APEnvironment.CreateInputAssistantService();
		Debug.Assert(iInputAssistantService != null);
		string insertedText = iInputAssistantService.Invoke(inputAssistantButtonInfo.SingleLineTextEditor.InputAssistantCategories, null, null, null, null, null, projectHandle, inputAssistantButtonInfo.ApplicationGuid, (Control)sender);
		ISingleLineIECTextEditor singleLineTextEditor = inputAssistantButtonInfo.SingleLineTextEditor;
		if (insertedText != null)
		{
			// With no selection, the inserted text is appended and the caret moved to the end.
			// Otherwise the text replaces the selected span and is then selected.
			if (singleLineTextEditor.SelectionLength == 0 || singleLineTextEditor.SelectionStart < 0)
			{
				singleLineTextEditor.Text += insertedText;
				singleLineTextEditor.Select(singleLineTextEditor.Text.Length, 0);
			}
			else
			{
				singleLineTextEditor.Text = singleLineTextEditor.Text.Substring(0, singleLineTextEditor.SelectionStart) + insertedText + singleLineTextEditor.Text.Substring(singleLineTextEditor.SelectionStart + singleLineTextEditor.SelectionLength);
				singleLineTextEditor.Select(singleLineTextEditor.SelectionStart, insertedText.Length);
			}
		}
		// Focus returns to the editor even when the assistant inserted nothing.
		singleLineTextEditor.Control.Focus();
	}

	/// <summary>
	/// The application guid is taken as the parent of the given object. If reading the stub throws,
	/// the outputs stay -1 and Guid.Empty.
	/// </summary>
	public static void GetIntellisenseContext(int nProjectHandleToTry, Guid gdChildObjectToTry, out int nProjectHandleIntelli, out Guid gdAppIntelli)
	{
		nProjectHandleIntelli = -1;
		gdAppIntelli = Guid.Empty;
		try
		{
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandleToTry, gdChildObjectToTry);
			nProjectHandleIntelli = nProjectHandleToTry;
			gdAppIntelli = metaObjectStub.ParentObjectGuid;
		}
		catch
		{
		}
	}

	/// <summary>
	/// A null array gives an empty list, so callers always get a list back.
	/// </summary>
	private static List<IIntellisenseItem> BuildIntellisensItems(IIdentifierInfo[] iis)
	{
		if (iis == null)
		{
			return new List<IIntellisenseItem>();
		}
		List<IIntellisenseItem> list = new List<IIntellisenseItem>(iis.Length);
		foreach (IIdentifierInfo ident in iis)
		{
			list.Add(new IdentifierInfoIntellisenseItem(ident));
		}
		return list;
	}

	private static List<IIntellisenseItem> BuildIntellisensItems(IInputAssistantItem[] ias)
	{
		if (ias == null)
		{
			return new List<IIntellisenseItem>();
		}
		List<IIntellisenseItem> list = new List<IIntellisenseItem>(ias.Length);
		// foreach casts each element to IInputAssistantItem2, so an item not implementing it
		// raises InvalidCastException.
		foreach (IInputAssistantItem2 item in ias)
		{
			list.Add(new InputAssistantItemIntellisenseItem(item));
		}
		return list;
	}

	/// <summary>
	/// All three arrays stay null when the builder returns no items. Items that are not
	/// IInputAssistantItem2 get an empty description.
	/// </summary>
	public static void GeneralIntellisenseCallbackHelperForSpecificCategory(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate, int nProjectHandle, Guid gdObject, bool bProvideIndexPlaceholder, IInputAssistantCategory[] categories)
	{
		bIncludeKeywordsIfAppropriate = false;
		icons = null;
		texts = null;
		descriptions = null;
		IIntelliSenseBuilder iIntelliSenseBuilder = APEnvironment.CreateIntelliSenseBuilder();
		iIntelliSenseBuilder.Categories = categories;
		IInputAssistantItem[] items = iIntelliSenseBuilder.GetItems(stAccessPath, nProjectHandle, gdObject);
		if (items != null)
		{
			List<Icon> iconList = new List<Icon>(items.Length);
			List<string> textList = new List<string>(items.Length);
			List<string> descriptionList = new List<string>(items.Length);
			for (int i = 0; i < items.Length; i++)
			{
				iconList.Add(items[i].Icon);
				textList.Add(items[i].Name);
				string description = string.Empty;
				if (items[i] is IInputAssistantItem2 inputAssistantItem && inputAssistantItem.Comment != null)
				{
					description = inputAssistantItem.Comment;
				}
				descriptionList.Add(description);
			}
			icons = iconList.ToArray();
			texts = textList.ToArray();
			descriptions = descriptionList.ToArray();
		}
	}

	/// <summary>
	/// Prefixes Name with the first comma-separated part of Id: for "Alpha,Beta" and "Item" the
	/// result is "Alpha.Item". An empty first part returns Name alone.
	/// </summary>
	private static string MakeCategorynameForLib(string Id, string Name)
	{
		string[] array = Id.Split(new char[1] { ',' });
		if (array != null && !string.IsNullOrEmpty(array[0]))
		{
			return $"{array[0]}.{Name}";
		}
		return Name;
	}
}
