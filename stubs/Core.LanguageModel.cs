// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.LanguageModel that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager2
    {
    }

    public interface ILMServiceProvider
    {
    }

    public interface ICompilerVersionManager6
    {
    }

    public interface IBuildProperty
    {
    }

    public interface IIdentifierInfo
    {
    }

    public interface IScanner
    {
    }

    public interface ISignature
    {
    }

    public interface IVariable
    {
    }

    public enum TypeClass
    {
    }

    public class StandardTypePool
    {
    }

    public enum Operator
    {
    }

    public interface IPreCompileContext
    {
    }

    public interface IExprVisitor
    {
    }

    public interface IExprement
    {
    }

    public interface IExpression
    {
    }

    public interface IAddressExpression
    {
    }

    public interface IAssignmentExpression
    {
    }

    public interface IBaseExpression
    {
    }

    public interface ICallExpression
    {
    }

    public interface ICompoAccessExpression
    {
    }

    public interface IConversionExpression
    {
    }

    public interface IDeRefAccessExpression
    {
    }

    public interface IGlobalScopeExpression
    {
    }

    public interface ILiteralExpression
    {
    }

    public interface IOperatorExpression
    {
    }

    public interface IThisExpression
    {
    }

    public interface IVariableExpression
    {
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

    public interface IIndexAccessExpression
    {
    }


    public interface ILanguageModelProvider
    {
    }

    public interface IToken
    {
    }

    public static class CompileAttributes
    {
    }

    [Flags]
    public enum IdentifierFlags
    {
    }

    public enum VarFlag
    {
    }

    [Flags]
    public enum FindSubelementsFlags
    {
    }
}
