/*
 * Picks the icon shown for an identifier in IntelliSense lists. GetIcon(IIdentifierInfo) reads the
 * identifier's flags and hands off to an overload for variables or one for signatures. Variable
 * icons are embedded resources of this assembly, chosen from the variable's declaration flags and
 * attributes. A signature is resolved through the language model to the project object that
 * declares it, and the engine frame supplies that object's icon. Lookups that find nothing yield
 * null rather than an icon.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualManagerEditor;

internal static class IconHelper
{
	internal static Icon GetIcon(IIdentifierInfo iii)
	{
		if (iii == null)
		{
			throw new ArgumentNullException("iii");
		}
		// The variable flag is tested before the signature flag, so an identifier carrying both
		// gets the variable icon. With neither flag the result is null.
		if ((iii.Flags & IdentifierFlags.Variable) != 0)
		{
			return GetIcon(iii.Variable);
		}
		if ((iii.Flags & IdentifierFlags.Signature) != 0)
		{
			return GetIcon(iii.Signature);
		}
		return null;
	}

	private static Icon GetIcon(ISignature signature)
	{
		if (signature == null)
		{
			return null;
		}
		// FindSignature reports which precompile context holds the signature; if none does, there
		// is no declaring object to take an icon from.
		APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out var pcc_found);
		if (pcc_found == null)
		{
			return null;
		}
		// -1 stays as the handle when a library path names no loaded project. An empty library
		// path means the signature is declared in the primary project itself.
		int projectHandle = -1;
		string libraryPath = pcc_found.LibraryPath;
		if (libraryPath == null || libraryPath.Length == 0)
		{
			projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
		}
		else
		{
			IProject[] projects = APEnvironment.Engine.Projects.Projects;
			System.Diagnostics.Debug.Assert(projects != null);
			// Library signatures are matched to a loaded project by comparing the project Id with
			// the library path, ignoring case.
			foreach (IProject project in projects)
			{
				if (string.Compare(project.Id, libraryPath, StringComparison.OrdinalIgnoreCase) == 0)
				{
					projectHandle = project.Handle;
					break;
				}
			}
		}
		// Any exception from the stub lookup or the icon query ends in a null icon, so a list
		// entry shows without an icon instead of failing.
		try
		{
			PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, signature.ObjectGuid);
			System.Diagnostics.Debug.Assert(metaObjectStub != null);
			Icon icon = APEnvironment.Engine.Frame.GetIconForObject(metaObjectStub, forceSmallIcon: false);
			// The large icon is preferred, and the small one is asked for only when the frame
			// gives no large icon for the object.
			if (icon == null)
			{
				icon = APEnvironment.Engine.Frame.GetIconForObject(metaObjectStub, forceSmallIcon: true);
			}
			return icon;
		}
		catch
		{
			return null;
		}
	}

	private static Icon GetIcon(IVariable variable)
	{
		if (variable == null)
		{
			return null;
		}
		// The first matching test wins, so precedence runs Input, Output, InOut, Static, Temp,
		// Enum, then property. A variable that is both Input and Static, for example, gets the
		// input icon.
		if (variable.GetFlag(VarFlag.Input))
		{
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VarInputSmall.ico");
		}
		if (variable.GetFlag(VarFlag.Output))
		{
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VarOutputSmall.ico");
		}
		if (variable.GetFlag(VarFlag.InOut))
		{
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VarInOutSmall.ico");
		}
		if (variable.GetFlag(VarFlag.Static))
		{
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VarStatSmall.ico");
		}
		if (variable.GetFlag(VarFlag.Temp))
		{
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VarTempSmall.ico");
		}
		if (variable.GetFlag(VarFlag.Enum))
		{
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualManagerEditor.Resources.EnumSmall.ico");
		}
		// Property accessors carrying the transition attribute get their own icon. Other
		// properties get the property icon, and anything left gets the generic variable icon.
		if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
		{
			if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualManagerEditor.Resources.TransitionSmall.ico");
			}
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualManagerEditor.Resources.PropertySmall.ico");
		}
		return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VarSmall.ico");
	}
}
