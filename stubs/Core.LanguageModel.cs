// Host stand-in: the host IDE's language model (PELTELOR.ElreVia.Core.LanguageModel): signatures,
// variables, precompile contexts, the ST scanner and the expression tree the plug-in reads.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager2
    {
        /// <summary>A scanner over <paramref name="stText"/>; whitespace, comments and pragmas are
        /// skipped unless the flags ask for their tokens.</summary>
        IScanner CreateScanner(string stText, bool bReturnWhitespace, bool bReturnComments, bool bReturnPragmas, bool bUpperCaseIdentifiers);

        /// <summary>The signature that belongs to the object, and the precompile context holding it (both null if none).</summary>
        ISignature FindSignature(Guid objectGuid, out IPreCompileContext context);

        /// <summary>The precompile context of the application, or null when the application has none.</summary>
        IPreCompileContext GetPrecompileContext(Guid applicationGuid);

        /// <summary>Puts the signatures of the provider into the language model of its application;
        /// without <paramref name="bMergeWithExisting"/> they replace the object's former signatures.</summary>
        void PutLanguageModel(ILanguageModelProvider provider, bool bMergeWithExisting);

        void RemoveLanguageModelOfObject(int projectHandle, Guid objectGuid);
    }

    public interface ILMServiceProvider
    {
    }

    public interface ICompilerVersionManager6
    {
        bool CompilerVersionGreaterEq(int major, int minor, int build, int revision);
    }

    public interface IBuildProperty
    {
    }

    /// <summary>An object that contributes declarations to the language model of an application.</summary>
    public interface ILanguageModelProvider
    {
        Guid LanguageModelApplicationGuid { get; }

        /// <summary>The declarations of the object; each signature's ObjectGuid names the object.</summary>
        ISignature[] GetLanguageModel();
    }

    public interface IPreCompileContext
    {
        /// <summary>Empty for the project's own application; the library id for a library.</summary>
        string LibraryPath { get; }

        ISignature GetSignature(Guid objectGuid);

        /// <summary>
        /// The identifiers below <paramref name="stAccessPath"/> as seen from the signature of
        /// <paramref name="context"/> (Guid.Empty: from global scope); <paramref name="signature"/>
        /// gets the signature whose members are listed.
        /// </summary>
        IIdentifierInfo[] FindSubelements(Guid context, string stAccessPath, FindSubelementsFlags flags, out ISignature signature);
    }

    public interface ISignature
    {
        string Name { get; }

        Guid ObjectGuid { get; }

        /// <summary>The kind of declaration: PROGRAM, FUNCTION_BLOCK, FUNCTION, METHOD, STRUCT or VAR_GLOBAL.</summary>
        Operator POUType { get; }

        IVariable[] All { get; }
    }

    public interface IVariable
    {
        string Name { get; }

        IType Type { get; }

        bool GetFlag(VarFlag flag);

        bool HasAttribute(string stAttribute);
    }

    public interface IType
    {
        string Name { get; }

        TypeClass Class { get; }
    }

    public interface IIdentifierInfo
    {
        string Name { get; }

        string Comment { get; }

        IdentifierFlags Flags { get; }

        IVariable Variable { get; }

        ISignature Signature { get; }
    }

    [Flags]
    public enum IdentifierFlags
    {
        None = 0,
        Variable = 1,
        Signature = 2,
    }

    public enum VarFlag
    {
        Local,
        Input,
        Output,
        InOut,
        Static,
        Temp,
        Global,
        Constant,
        Enum,
    }

    [Flags]
    public enum FindSubelementsFlags
    {
        None = 0,
        FindVariables = 1,
        FindSignatures = 2,
        /// <summary>Leaves out what cannot be written (constants).</summary>
        FindFirstWriteAccess = 4,
    }

    public static class CompileAttributes
    {
        public const string ATTRIBUTE_PROPERTY = "property";

        public const string ATTRIBUTE_TRANSITION = "transition";

        public const string ATTRIBUTE_MONITORING = "monitoring";
    }

    /// <summary>
    /// Classes of data types. Most are named so that their upper-case name is the IEC type name
    /// (Int: INT); the T_ members are those whose IEC name differs.
    /// </summary>
    public enum TypeClass
    {
        None,
        Bool,
        Byte,
        Word,
        DWord,
        LWord,
        SInt,
        USInt,
        Int,
        UInt,
        DInt,
        UDInt,
        LInt,
        ULInt,
        Real,
        LReal,
        String,
        WString,
        Time,
        LTime,
        Date,
        T_DATETIME,
        T_TIMEOFDAY,
        T_LTIMEOFDAY,
        T_XINT,
        T_UXINT,
        T_XWORD,
        Pointer,
        Reference,
        Array,
        UserDef,
    }

    public static class StandardTypePool
    {
        public const TypeClass T_DATE = TypeClass.Date;

        public const TypeClass T_DT = TypeClass.T_DATETIME;

        public const TypeClass T_TIME = TypeClass.Time;

        public const TypeClass T_TOD = TypeClass.T_TIMEOFDAY;
    }

    /// <summary>Operators of expressions, and the keywords of the kinds of declarations.</summary>
    public enum Operator
    {
        NONE,
        OP_ADD,
        OP_SUB,
        OP_MUL,
        OP_DIV,
        OP_MOD,
        OP_EXPT,
        OP_AND,
        OP_AND_THEN,
        OP_OR,
        OP_OR_ELSE,
        OP_XOR,
        OP_EQ,
        OP_NE,
        OP_LT,
        OP_LE,
        OP_GT,
        OP_GE,
        OP_ADDROF,
        OP_BNOT,
        OP_CHECKINDEX,
        OP_DEREF,
        OP_INIT,
        OP_NEGATIVE,
        OP_NOT,
        OP_PAREN,
        OP_PLUS,
        OP_POSTDEC,
        OP_POSTINC,
        OP_PREDEC,
        OP_PREINC,
        OP_SIZEOF,
        OP_SIZEOFINDIRECT,
        OP_SIZEOFTYPE,
        OP_CALL,
        OP_INITSIZE,
        OP_CONNECT,
        OP_REFCONNECT,
        OP_TEST_BIT,
        OP_TEST_LBIT,
        OP_LEFT,
        OP_RIGHT,
        OP_MID,
        OP_INSERT,
        OP_DELETE,
        OP_FIND,
        OP_CHAR_TO_CODE,
        OP_CHECK_WSTRING_VALID,
        OP_FLOOR,
        OP_CAST,
        OP_LCAST,
        OP_REFIN,
        OP_REFOUT,
        OP_REFINOUT,
        OP_REF,
        OP_SIZEOFVARIABLE,
        OP_SIZEOFTYPECODE,
        OP_TYPEINFO,
        OP_TYPEINFOREF,
        OP_NUM,
        PROGRAM,
        FUNCTION,
        FUNCTION_BLOCK,
        METHOD,
        STRUCT,
        VAR_GLOBAL,
    }

    public enum TokenType
    {
        EOF,
        Identifier,
        IntegerConstant,
        RealConstant,
        StringConstant,
        /// <summary>Typed literals other than numbers, e.g. T#10ms or DT#2020-01-01-12:00.</summary>
        TypedConstant,
        /// <summary>Operators, keyword operators (AND, MOD, ...) and punctuation.</summary>
        Operator,
        DirectAddress,
        Whitespace,
        Comment,
        Pragma,
        Error,
    }

    public interface IToken
    {
        TokenType Type { get; }

        string Text { get; }

        /// <summary>Offset of the token in the scanned text.</summary>
        int Position { get; }
    }

    public interface IScanner
    {
        TokenType GetNext(out IToken token);

        /// <summary>
        /// Reads an integer constant: its magnitude, whether it has a type prefix (INT#5), its sign
        /// (OP_NEGATIVE for INT#-5, else NONE) and whether it is written in base 16.
        /// </summary>
        void GetInteger(IToken token, out ulong value, out bool bTyped, out Operator sign, out bool bHex);

        string GetOperatorText(Operator op);
    }

    public interface IExprVisitor
    {
        void visit(IWhileStatement whilst);
        void visit(IRepeatStatement repeat);
        void visit(IForStatement forloop);
        void visit(IExitStatement exit);
        void visit(IContinueStatement cont);
        void visit(ISequenceStatement seq);
        void visit(IIfStatement ifst);
        void visit(IReturnStatement returnst);
        void visit(IJumpStatement gotost);
        void visit(ILabelStatement label);
        void visit(ICommentStatement comment);
        void visit(IPragmaStatement pragma);
        void visit(IExpressionStatement expstat);
        void visit(IAssignmentExpression assign);
        void visit(ICallExpression call);
        void visit(IEmptyStatement empty);
        void visit(ICaseRangeExpression caserange);
        void visit(ICaseLabelStatement caselabel);
        void visit(ICaseStatement casest);
        void visit(IBreakPointStatement bpstate);
        void visit(IDefineReference defref);
        void visit(IVariableReference varref);
        void visit(ITypeReference typeref);
        void visit(IPouReference pouref);
        void visit(IDefinedExpression defexp);
        void visit(IPragmaOperatorExpression popexp);
        void visit(IPragmaIfStatement pifst);
        void visit(IDefineStatement defstate);
        void visit(IHasTypeExpression hastype);
        void visit(IHasAttributeExpression hasattribute);
        void visit(IHasValueExpression hasvalue);
        void visit(IPragmaAssertion assertion);
        void visit(IOperatorExpression op);
        void visit(IConversionExpression conv);
        void visit(IThisExpression thisexp);
        void visit(IBaseExpression baseexp);
        void visit(ILiteralExpression literal);
        void visit(IAddressExpression address);
        void visit(IVariableExpression variable);
        void visit(IIndexAccessExpression indexaccess);
        void visit(ICompoAccessExpression compo);
        void visit(IDeRefAccessExpression deref);
        void visit(IGlobalScopeExpression globexp);
    }

    /// <summary>An element of the code tree: an expression or a statement.</summary>
    public interface IExprement
    {
        void AcceptVisitor(IExprVisitor visitor);
    }

    public interface IExpression : IExprement
    {
    }

    public interface IAddressExpression : IExpression
    {
    }

    public interface IAssignmentExpression : IExpression
    {
    }

    public interface IBaseExpression : IExpression
    {
    }

    public interface ICallExpression : IExpression
    {
    }

    public interface ICompoAccessExpression : IExpression
    {
        IExpression Left { get; }

        IVariableExpression Right { get; }
    }

    public interface IConversionExpression : IExpression
    {
        TypeClass From { get; }

        TypeClass To { get; }

        IExpression Exp { get; }
    }

    public interface IDeRefAccessExpression : IExpression
    {
        IExpression Base { get; }
    }

    public interface IGlobalScopeExpression : IExpression
    {
        IExpression Base { get; }
    }

    public interface ILiteralExpression : IExpression
    {
    }

    public interface IOperatorExpression : IExpression
    {
        Operator Code { get; }

        IExpression[] Operands { get; }
    }

    public interface IThisExpression : IExpression
    {
    }

    public interface IVariableExpression : IExpression
    {
        string Name { get; }
    }

    public interface IIndexAccessExpression : IExpression
    {
        IExpression Var { get; }

        IExpression[] Accesses { get; }
    }

    public interface IWhileStatement
    {
    }

    public interface IRepeatStatement
    {
    }

    public interface IForStatement
    {
    }

    public interface IExitStatement
    {
    }

    public interface IContinueStatement
    {
    }

    public interface ISequenceStatement
    {
    }

    public interface IIfStatement
    {
    }

    public interface IReturnStatement
    {
    }

    public interface IJumpStatement
    {
    }

    public interface ILabelStatement
    {
    }

    public interface ICommentStatement
    {
    }

    public interface IPragmaStatement
    {
    }

    public interface IExpressionStatement
    {
    }

    public interface IEmptyStatement
    {
    }

    public interface ICaseRangeExpression
    {
    }

    public interface ICaseLabelStatement
    {
    }

    public interface ICaseStatement
    {
    }

    public interface IBreakPointStatement
    {
    }

    public interface IDefineReference
    {
    }

    public interface IVariableReference
    {
    }

    public interface ITypeReference
    {
    }

    public interface IPouReference
    {
    }

    public interface IDefinedExpression
    {
    }

    public interface IPragmaOperatorExpression
    {
    }

    public interface IPragmaIfStatement
    {
    }

    public interface IDefineStatement
    {
    }

    public interface IHasTypeExpression
    {
    }

    public interface IHasAttributeExpression
    {
    }

    public interface IHasValueExpression
    {
    }

    public interface IPragmaAssertion
    {
    }
}
