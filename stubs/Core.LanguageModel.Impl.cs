// Host stand-in: the in-memory language model of the host IDE (manager, precompile contexts,
// signatures, variables, compiler version) that the start fills for the sample project.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Keeps one precompile context per application and answers the plug-in's look-ups.</summary>
    public class LanguageModelManager : ILanguageModelManager2
    {
        private readonly List<PreCompileContext> _contexts = new List<PreCompileContext>();

        /// <summary>The calls of PutLanguageModel: provider and merge flag, in order.</summary>
        public List<Tuple<ILanguageModelProvider, bool>> PutCalls { get; } = new List<Tuple<ILanguageModelProvider, bool>>();

        /// <summary>The calls of RemoveLanguageModelOfObject: project handle and object guid, in order.</summary>
        public List<Tuple<int, Guid>> RemoveCalls { get; } = new List<Tuple<int, Guid>>();

        /// <summary>The context of the application, created empty when there is none yet.</summary>
        public PreCompileContext AddApplication(int projectHandle, Guid applicationGuid, string stLibraryPath = "")
        {
            PreCompileContext context = _contexts.FirstOrDefault(c => c.ApplicationGuid == applicationGuid);
            if (context == null)
            {
                context = new PreCompileContext(projectHandle, applicationGuid, stLibraryPath);
                _contexts.Add(context);
            }
            return context;
        }

        public IScanner CreateScanner(string stText, bool bReturnWhitespace, bool bReturnComments, bool bReturnPragmas, bool bUpperCaseIdentifiers)
        {
            return new Scanner(stText, bReturnWhitespace, bReturnComments, bReturnPragmas, bUpperCaseIdentifiers);
        }

        /// <summary>The expression tree of an ST expression, e.g. <c>a.b + INT_TO_REAL(v)</c>.</summary>
        public IExpression ParseExpression(string stText)
        {
            return ExpressionParser.Parse(stText);
        }

        public ISignature FindSignature(Guid objectGuid, out IPreCompileContext context)
        {
            foreach (PreCompileContext candidate in _contexts)
            {
                ISignature signature = candidate.GetSignature(objectGuid);
                if (signature != null)
                {
                    context = candidate;
                    return signature;
                }
            }
            context = null;
            return null;
        }

        public IPreCompileContext GetPrecompileContext(Guid applicationGuid)
        {
            return _contexts.FirstOrDefault(c => c.ApplicationGuid == applicationGuid);
        }

        /// <summary>
        /// The application's context, that of the application holding a signature of the object, or that of the
        /// application the object lies below in its project.
        /// </summary>
        public PreCompileContext GetContextOfObject(Guid objectGuid)
        {
            if (GetPrecompileContext(objectGuid) is PreCompileContext context)
                return context;
            FindSignature(objectGuid, out IPreCompileContext holder);
            return holder as PreCompileContext ?? _contexts.FirstOrDefault(c => IsBelowApplication(c, objectGuid));
        }

        private static bool IsBelowApplication(PreCompileContext context, Guid objectGuid)
        {
            IObjectManager objectManager = ComponentModel.ComponentModel.Singleton.Create<IObjectManager>();
            if (objectManager == null || context.ProjectHandle < 0 || !objectManager.ExistsObject(context.ProjectHandle, objectGuid))
                return false;
            for (IMetaObjectStub stub = objectManager.GetMetaObjectStub(context.ProjectHandle, objectGuid); stub.ParentObjectGuid != Guid.Empty;
                 stub = objectManager.GetMetaObjectStub(context.ProjectHandle, stub.ParentObjectGuid))
            {
                if (stub.ParentObjectGuid == context.ApplicationGuid)
                    return true;
            }
            return false;
        }

        public void PutLanguageModel(ILanguageModelProvider provider, bool bMergeWithExisting)
        {
            PutCalls.Add(Tuple.Create(provider, bMergeWithExisting));
            PreCompileContext context = _contexts.FirstOrDefault(c => c.ApplicationGuid == provider.LanguageModelApplicationGuid);
            if (context == null)
            {
                context = new PreCompileContext(-1, provider.LanguageModelApplicationGuid, string.Empty);
                _contexts.Add(context);
            }
            ISignature[] signatures = provider.GetLanguageModel() ?? new ISignature[0];
            if (!bMergeWithExisting)
            {
                foreach (Guid objectGuid in signatures.Select(s => s.ObjectGuid).Distinct())
                    context.RemoveSignaturesOfObject(objectGuid);
            }
            foreach (ISignature signature in signatures)
                context.AddSignature(signature);
        }

        public void RemoveLanguageModelOfObject(int projectHandle, Guid objectGuid)
        {
            RemoveCalls.Add(Tuple.Create(projectHandle, objectGuid));
            foreach (PreCompileContext context in _contexts.Where(c => c.ProjectHandle == projectHandle || c.ProjectHandle < 0))
                context.RemoveSignaturesOfObject(objectGuid);
        }
    }

    /// <summary>The declarations of one application (or library): its signatures.</summary>
    public class PreCompileContext : IPreCompileContext
    {
        private readonly List<ISignature> _signatures = new List<ISignature>();

        public PreCompileContext(int projectHandle, Guid applicationGuid, string stLibraryPath)
        {
            ProjectHandle = projectHandle;
            ApplicationGuid = applicationGuid;
            LibraryPath = stLibraryPath ?? string.Empty;
        }

        public int ProjectHandle { get; }

        public Guid ApplicationGuid { get; }

        public string LibraryPath { get; }

        public IList<ISignature> Signatures => _signatures;

        public ISignature AddSignature(ISignature signature)
        {
            _signatures.Add(signature);
            return signature;
        }

        public void RemoveSignaturesOfObject(Guid objectGuid)
        {
            _signatures.RemoveAll(s => s.ObjectGuid == objectGuid);
        }

        public ISignature GetSignature(Guid objectGuid)
        {
            return objectGuid == Guid.Empty ? null : _signatures.FirstOrDefault(s => s.ObjectGuid == objectGuid);
        }

        /// <summary>The signature of the name, which may carry its namespace (<c>Lib.POU</c>); case-insensitive.</summary>
        public ISignature FindSignature(string stName)
        {
            return _signatures.FirstOrDefault(s => Matches(s.Name, stName)) ??
                   _signatures.FirstOrDefault(s => (s as Signature)?.Namespace is string ns && Matches(ns + "." + s.Name, stName));
        }

        /// <summary>The variables that can be named without qualification: those of the global variable lists.</summary>
        public IEnumerable<Tuple<ISignature, IVariable>> GlobalVariables()
        {
            return _signatures.Where(s => s.POUType == Operator.VAR_GLOBAL)
                              .SelectMany(s => s.All.Select(v => Tuple.Create(s, v)));
        }

        public IIdentifierInfo[] FindSubelements(Guid context, string stAccessPath, FindSubelementsFlags flags, out ISignature signature)
        {
            var result = new List<IIdentifierInfo>();
            signature = ResolvePath(context, stAccessPath, out _, out string stNamespace);
            if (stNamespace != null)
            {
                if ((flags & FindSubelementsFlags.FindSignatures) != 0)
                {
                    result.AddRange(_signatures.Where(s => Matches((s as Signature)?.Namespace, stNamespace))
                                               .Select(s => new IdentifierInfo(s)));
                }
                return result.ToArray();
            }
            if (signature != null && (flags & FindSubelementsFlags.FindVariables) != 0)
            {
                foreach (IVariable variable in signature.All)
                {
                    if ((flags & FindSubelementsFlags.FindFirstWriteAccess) != 0 && variable.GetFlag(VarFlag.Constant))
                        continue;
                    result.Add(new IdentifierInfo(variable));
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// The signature whose members the access path (e.g. <c>PLC_PRG.fb</c>, <c>MOTOR.SPEED</c>)
        /// leads to, as seen from the signature of <paramref name="context"/>. The first part may name
        /// a variable of that signature, a global variable, a signature (POU, GVL, type) or a namespace;
        /// each further part a member. <paramref name="topLevel"/> gets the signature the path starts in;
        /// <paramref name="stNamespace"/> the namespace when the whole path names one.
        /// </summary>
        public ISignature ResolvePath(Guid context, string stAccessPath, out ISignature topLevel, out string stNamespace)
        {
            stNamespace = null;
            topLevel = null;
            string[] parts = (stAccessPath ?? string.Empty).Trim().TrimEnd('.')
                .Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToArray();
            ISignature own = GetSignature(context);
            if (parts.Length == 0)
            {
                topLevel = own;
                return own;
            }
            ISignature current;
            int next = 1;
            IVariable first = own?.All.FirstOrDefault(v => Matches(v.Name, parts[0]));
            if (first != null)
            {
                topLevel = own;
                current = TypeSignature(first);
            }
            else if (GlobalVariables().FirstOrDefault(g => Matches(g.Item2.Name, parts[0])) is Tuple<ISignature, IVariable> global)
            {
                topLevel = global.Item1;
                current = TypeSignature(global.Item2);
            }
            else if (FindSignature(parts[0]) is ISignature named)
            {
                topLevel = named;
                current = named;
            }
            else if (_signatures.Any(s => Matches((s as Signature)?.Namespace, parts[0])))
            {
                if (parts.Length == 1)
                {
                    stNamespace = parts[0];
                    return null;
                }
                current = FindSignature(parts[0] + "." + parts[1]);
                topLevel = current;
                next = 2;
            }
            else
            {
                return null;
            }
            for (int i = next; i < parts.Length && current != null; i++)
            {
                IVariable member = current.All.FirstOrDefault(v => Matches(v.Name, parts[i]));
                current = member == null ? null : TypeSignature(member);
            }
            return current;
        }

        private ISignature TypeSignature(IVariable variable)
        {
            return variable.Type == null || variable.Type.Class != TypeClass.UserDef ? null : FindSignature(variable.Type.Name);
        }

        private static bool Matches(string a, string b)
        {
            return a != null && b != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>A declaration: a POU, a global variable list or a structured type, with its variables.</summary>
    public class Signature : ISignature
    {
        private readonly List<IVariable> _variables = new List<IVariable>();

        public Signature(string stName, Operator pouType, Guid objectGuid)
        {
            Name = stName;
            POUType = pouType;
            ObjectGuid = objectGuid;
        }

        public string Name { get; }

        public Guid ObjectGuid { get; }

        public Operator POUType { get; }

        /// <summary>The namespace the signature is reached through (a library's), or null.</summary>
        public string Namespace { get; set; }

        public string Comment { get; set; }

        public IVariable[] All => _variables.ToArray();

        public Variable AddVariable(string stName, string stTypeName, params VarFlag[] flags)
        {
            var variable = new Variable(stName, new DataType(stTypeName), flags);
            _variables.Add(variable);
            return variable;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class Variable : IVariable
    {
        private readonly HashSet<VarFlag> _flags;

        private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Variable(string stName, IType type, params VarFlag[] flags)
        {
            Name = stName;
            Type = type;
            _flags = new HashSet<VarFlag>(flags ?? new VarFlag[0]);
        }

        public string Name { get; }

        public IType Type { get; }

        public string Comment { get; set; }

        public IDictionary<string, string> Attributes => _attributes;

        public bool GetFlag(VarFlag flag)
        {
            return _flags.Contains(flag);
        }

        public bool HasAttribute(string stAttribute)
        {
            return _attributes.ContainsKey(stAttribute);
        }

        /// <summary>Adds the attribute (as by the pragma <c>{attribute 'name' := 'value'}</c>) and returns the variable.</summary>
        public Variable WithAttribute(string stName, string stValue = "")
        {
            _attributes[stName] = stValue;
            return this;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>A data type given by its name; the class follows from the name (elementary types) or is UserDef.</summary>
    public class DataType : IType
    {
        public DataType(string stName)
        {
            Name = stName;
            Class = TypeNames.ClassOf(stName);
        }

        public string Name { get; }

        public TypeClass Class { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    public static class TypeNames
    {
        private static readonly Dictionary<string, TypeClass> s_special = new Dictionary<string, TypeClass>(StringComparer.OrdinalIgnoreCase)
        {
            { "DT", TypeClass.T_DATETIME },
            { "DATE_AND_TIME", TypeClass.T_DATETIME },
            { "TOD", TypeClass.T_TIMEOFDAY },
            { "TIME_OF_DAY", TypeClass.T_TIMEOFDAY },
            { "LTOD", TypeClass.T_LTIMEOFDAY },
            { "LTIME_OF_DAY", TypeClass.T_LTIMEOFDAY },
            { "__XINT", TypeClass.T_XINT },
            { "__UXINT", TypeClass.T_UXINT },
            { "__XWORD", TypeClass.T_XWORD },
        };

        private static readonly TypeClass[] s_notNames = { TypeClass.None, TypeClass.Pointer, TypeClass.Reference, TypeClass.Array, TypeClass.UserDef };

        /// <summary>The class of an elementary type name (INT, DT, ...), or null for other names.</summary>
        public static TypeClass? ElementaryClass(string stName)
        {
            if (string.IsNullOrEmpty(stName))
                return null;
            if (s_special.TryGetValue(stName, out TypeClass special))
                return special;
            foreach (TypeClass typeClass in Enum.GetValues(typeof(TypeClass)))
            {
                if (!s_notNames.Contains(typeClass) && !typeClass.ToString().StartsWith("T_") &&
                    string.Equals(typeClass.ToString(), stName, StringComparison.OrdinalIgnoreCase))
                    return typeClass;
            }
            return null;
        }

        public static TypeClass ClassOf(string stTypeName)
        {
            string name = (stTypeName ?? string.Empty).Trim();
            string upper = name.ToUpperInvariant();
            if (upper.StartsWith("POINTER TO "))
                return TypeClass.Pointer;
            if (upper.StartsWith("REFERENCE TO "))
                return TypeClass.Reference;
            if (upper.StartsWith("ARRAY"))
                return TypeClass.Array;
            if (upper.StartsWith("STRING"))
                return TypeClass.String;
            if (upper.StartsWith("WSTRING"))
                return TypeClass.WString;
            return ElementaryClass(name) ?? (name.Length == 0 ? TypeClass.None : TypeClass.UserDef);
        }

        /// <summary>The IEC name of an elementary class (Int: INT, T_DATETIME: DT).</summary>
        public static string NameOf(TypeClass typeClass)
        {
            switch (typeClass)
            {
                case TypeClass.T_DATETIME:
                    return "DT";
                case TypeClass.T_TIMEOFDAY:
                    return "TOD";
                case TypeClass.T_LTIMEOFDAY:
                    return "LTOD";
                case TypeClass.T_XINT:
                    return "__XINT";
                case TypeClass.T_UXINT:
                    return "__UXINT";
                case TypeClass.T_XWORD:
                    return "__XWORD";
                default:
                    return typeClass.ToString().ToUpperInvariant();
            }
        }
    }

    public class IdentifierInfo : IIdentifierInfo
    {
        public IdentifierInfo(IVariable variable)
        {
            Variable = variable;
            Name = variable.Name;
            Comment = (variable as Variable)?.Comment;
            Flags = IdentifierFlags.Variable;
        }

        public IdentifierInfo(ISignature signature)
        {
            Signature = signature;
            Name = signature.Name;
            Comment = (signature as Signature)?.Comment;
            Flags = IdentifierFlags.Signature;
        }

        public string Name { get; }

        public string Comment { get; }

        public IdentifierFlags Flags { get; }

        public IVariable Variable { get; }

        public ISignature Signature { get; }
    }

    public class CompilerVersionManager : ICompilerVersionManager6
    {
        public CompilerVersionManager(Version version)
        {
            Version = version;
        }

        /// <summary>The compiler version of the project.</summary>
        public Version Version { get; set; }

        public bool CompilerVersionGreaterEq(int major, int minor, int build, int revision)
        {
            return Version >= new Version(major, minor, build, revision);
        }
    }
}
