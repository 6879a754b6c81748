/*
 * Turns a language-model expression back into source text and qualifies its variables with a
 * namespace, a signature name or an instance variable. The two base classes give a throwing visit
 * overload for statements and other node kinds. DumpQualifiedExpressionText catches that
 * NotSupportedException and falls back to the expression's own ToString. Within one call, every
 * overload appends to the same StringBuilder. Sub-expressions are rendered by passing the same
 * visitor back into AcceptVisitor, so output order follows the order of the recursive calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace VisuUtilities
{
    /// <summary>
    /// Each overload throws NotSupportedException. If a statement node is reached during rendering,
    /// the whole rendering stops and the caller's fallback text is used instead.
    /// </summary>
    public class DummyBasClassWithNotImplementedStatementVisitMethods
    {
        public virtual void visit(IWhileStatement whilst) { throw new NotSupportedException(); }
        public virtual void visit(IRepeatStatement repeat) { throw new NotSupportedException(); }
        public virtual void visit(IForStatement forloop) { throw new NotSupportedException(); }
        public virtual void visit(IExitStatement exit) { throw new NotSupportedException(); }
        public virtual void visit(IContinueStatement cont) { throw new NotSupportedException(); }
        public virtual void visit(ISequenceStatement seq) { throw new NotSupportedException(); }
        public virtual void visit(IIfStatement ifst) { throw new NotSupportedException(); }
        public virtual void visit(IReturnStatement returnst) { throw new NotSupportedException(); }
        public virtual void visit(IJumpStatement gotost) { throw new NotSupportedException(); }
        public virtual void visit(ILabelStatement label) { throw new NotSupportedException(); }
        public virtual void visit(ICommentStatement comment) { throw new NotSupportedException(); }
        public virtual void visit(IPragmaStatement pragma) { throw new NotSupportedException(); }
        public virtual void visit(IExpressionStatement expstat) { throw new NotSupportedException(); }
    }

    public class DummyBaseClaseWithNotImplementMethods : DummyBasClassWithNotImplementedStatementVisitMethods
    {
        public virtual void visit(IAssignmentExpression assign) { throw new NotSupportedException(); }
        public virtual void visit(ICallExpression call) { throw new NotSupportedException(); }
        public virtual void visit(IEmptyStatement empty) { throw new NotSupportedException(); }
        public virtual void visit(ICaseRangeExpression caserange) { throw new NotSupportedException(); }
        public virtual void visit(ICaseLabelStatement caselabel) { throw new NotSupportedException(); }
        public virtual void visit(ICaseStatement casest) { throw new NotSupportedException(); }
        public virtual void visit(IBreakPointStatement bpstate) { throw new NotSupportedException(); }
        public virtual void visit(IDefineReference defref) { throw new NotSupportedException(); }
        public virtual void visit(IVariableReference varref) { throw new NotSupportedException(); }
        public virtual void visit(ITypeReference typeref) { throw new NotSupportedException(); }
        public virtual void visit(IPouReference pouref) { throw new NotSupportedException(); }
        public virtual void visit(IDefinedExpression defexp) { throw new NotSupportedException(); }
        public virtual void visit(IPragmaOperatorExpression popexp) { throw new NotSupportedException(); }
        public virtual void visit(IPragmaIfStatement pifst) { throw new NotSupportedException(); }
        public virtual void visit(IDefineStatement defstate) { throw new NotSupportedException(); }
        public virtual void visit(IHasTypeExpression hastype) { throw new NotSupportedException(); }
        public virtual void visit(IHasAttributeExpression hasattribute) { throw new NotSupportedException(); }
        public virtual void visit(IHasValueExpression hasvalue) { throw new NotSupportedException(); }
        public virtual void visit(IPragmaAssertion assertion) { throw new NotSupportedException(); }
    }

	/// <summary>
	/// Holds its configuration in get-only properties set once in the constructor. Its only mutable
	/// state is Builder, so an instance serves a single rendering.
	/// </summary>
	public class QualifiedExpressionTextVisitor : DummyBaseClaseWithNotImplementMethods, IExprVisitor
	{
		private string QualificationNamespace { get; }

		private StringBuilder Builder { get; }

		private IScanner Scanner { get; }

		private ISignature Signature { get; }

        private string Variable { get; }

		/// <summary>
		/// The constructor is private, so instances come only from DumpQualifiedExpressionText,
		/// which makes a fresh visitor with an empty builder for each call.
		/// </summary>
		private QualifiedExpressionTextVisitor(
			string stQualificationNamespace, 
			ISignature signature, 
			IScanner scanner,
            string stVariable)
		{
			this.QualificationNamespace = stQualificationNamespace;
			this.Signature = signature;
			this.Builder = new StringBuilder();
            this.Scanner = scanner;
            this.Variable = stVariable;
		}

		public static string DumpQualifiedExpressionText(IExpression expressionToQualify,
                                                         String stQualificationNamespace, 
                                                         ISignature signature, 
                                                         IScanner scanner,
                                                         String stVariable)
		{
			QualifiedExpressionTextVisitor visitor = 
				new QualifiedExpressionTextVisitor(stQualificationNamespace, signature, scanner, stVariable);
			// A throw midway leaves partial text in the builder. That text is discarded because
			// the catch returns the unqualified ToString of the whole expression.
			try
			{
				expressionToQualify.AcceptVisitor(visitor);
			}
			catch (NotSupportedException)
			{
				// use default to string if we don't have a method implemented for a expression type.
				return expressionToQualify.ToString();
			}

			return visitor.Builder.ToString();
		}

		/// <summary>
		/// The operator spelling comes from Scanner. Prefix operators are written as a call, e.g.
		/// the operator text followed by "(x)". All other operators are wrapped in parentheses with
		/// the spelling between operands, e.g. "(a + b)", so nesting always keeps its grouping.
		/// </summary>
		public void visit(IOperatorExpression op)
		{
			if (QualifiedExpressionTextVisitor.IsPrefixOperator(op.Code))
			{
				this.Builder.Append(this.Scanner.GetOperatorText(op.Code));
				this.Builder.Append("(");
				AppendWithSeparator(", ", op.Operands);
				this.Builder.Append(")");
			}
			else
			{
				var strOperator = this.Scanner.GetOperatorText(op.Code);
				this.Builder.Append("(");
				AppendWithSeparator(" " +  strOperator + " ", op.Operands);
				this.Builder.Append(")");
			}
		}

		/// <summary>
		/// Writes a conversion as a function name built from both type classes, e.g. a T_INT to
		/// T_REAL conversion of x gives "INT_TO_REAL(x)". The inner expression is visited, so its
		/// variables are qualified too.
		/// </summary>
		public void visit(IConversionExpression conv)
		{
			string fromName = MapTypeClassToName(conv.From);
			string toName = MapTypeClassToName(conv.To);
			this.Builder.Append(fromName);
			this.Builder.Append("_TO_");
			this.Builder.Append(toName);
			this.Builder.Append("(");
			conv.Exp.AcceptVisitor(this);
			this.Builder.Append(")");
		}

		/// <summary>
		/// These leaf nodes are copied as their ToString text and get no qualification.
		/// </summary>
		public void visit(IThisExpression thisexp)
		{
			this.Builder.Append(thisexp.ToString());
		}

		public void visit(IBaseExpression baseexp)
		{
			this.Builder.Append(baseexp.ToString());
		}

		public void visit(ILiteralExpression literal)
		{
			this.Builder.Append(literal.ToString());
		}

		public void visit(IAddressExpression address)
		{
			this.Builder.Append(address.ToString());
		}

		/// <summary>
		/// The name is matched case-insensitively against all signature variables. If it is found
		/// and the POU is not a STRUCT, the namespace (if any) and the signature name are prefixed,
		/// e.g. "App.FB1.x". For a STRUCT, only the instance variable is prefixed, e.g. "inst.x".
		/// If the name is not in the signature, or Signature is null, only the namespace is added.
		/// </summary>
		public void visit(IVariableExpression variable)
		{
			if (this.Signature != null 
				&& this.Signature.All.Any(allVar => variable.Name.Equals(allVar.Name, StringComparison.OrdinalIgnoreCase)))
			{
                if (this.Signature.POUType != Operator.STRUCT)
                {
                    if (!string.IsNullOrEmpty(this.QualificationNamespace))
                    {
                        this.Builder.Append(this.QualificationNamespace);
                        this.Builder.Append(".");
                    }

                    this.Builder.Append(this.Signature.Name);
                    this.Builder.Append(".");
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.Variable))
                    {
                        this.Builder.Append(this.Variable);
                        this.Builder.Append(".");
                    }
                }
			}
			else if (!string.IsNullOrEmpty(this.QualificationNamespace))
			{
				this.Builder.Append(this.QualificationNamespace);
				this.Builder.Append(".");
			}

			this.Builder.Append(variable.ToString());
		}

		/// <summary>
		/// Both the indexed base and every index expression are visited, so variables used inside
		/// the brackets are qualified as well.
		/// </summary>
		public void visit(IIndexAccessExpression indexaccess)
		{
			indexaccess.Var.AcceptVisitor(this);
			this.Builder.Append("[");
			AppendWithSeparator(", ", indexaccess.Accesses);
			this.Builder.Append("]");
		}

		/// <summary>
		/// Only the left side is visited. The member name on the right is appended as plain text
		/// and is never qualified.
		/// </summary>
		public void visit(ICompoAccessExpression compo)
		{
			compo.Left.AcceptVisitor(this);
			this.Builder.Append("." + compo.Right.ToString());
		}

		/// <summary>
		/// The base is rendered first and then followed by "^", keeping dereference in postfix
		/// form.
		/// </summary>
		public void visit(IDeRefAccessExpression deref)
		{
			deref.Base.AcceptVisitor(this);
			this.Builder.Append("^");
		}

		/// <summary>
		/// Only Base is rendered. No text is written for the global scope itself.
		/// </summary>
		public void visit(IGlobalScopeExpression globexp)
		{
			globexp.Base.AcceptVisitor(this);
		}

		/// <summary>
		/// Decides the form chosen in visit(IOperatorExpression). Any operator not listed here,
		/// including all arithmetic and comparison operators, falls to the parenthesized infix
		/// form.
		/// </summary>
		internal static bool IsPrefixOperator(Operator op)
		{
			switch (op)
			{
				case Operator.OP_ADDROF:
				case Operator.OP_BNOT:
				case Operator.OP_CHECKINDEX:
				case Operator.OP_DEREF:
				case Operator.OP_INIT:
				case Operator.OP_NEGATIVE:
				case Operator.OP_NOT:
				case Operator.OP_PAREN:
				case Operator.OP_PLUS:
				case Operator.OP_POSTDEC:
				case Operator.OP_POSTINC:
				case Operator.OP_PREDEC:
				case Operator.OP_PREINC:
				case Operator.OP_SIZEOF:
				case Operator.OP_SIZEOFINDIRECT:
				case Operator.OP_SIZEOFTYPE:
				case Operator.OP_CALL:
				case Operator.OP_INITSIZE:
				case Operator.OP_CONNECT:
				case Operator.OP_REFCONNECT:
				case Operator.OP_TEST_BIT:
				case Operator.OP_TEST_LBIT:
				case Operator.OP_LEFT:
				case Operator.OP_RIGHT:
				case Operator.OP_MID:
				case Operator.OP_INSERT:
				case Operator.OP_DELETE:
				case Operator.OP_FIND:
				case Operator.OP_CHAR_TO_CODE:
				case Operator.OP_CHECK_WSTRING_VALID:
				case Operator.OP_FLOOR:
				case Operator.OP_CAST:
				case Operator.OP_LCAST:
				case Operator.OP_REFIN:
				case Operator.OP_REFOUT:
				case Operator.OP_REFINOUT:
				case Operator.OP_REF:
				case Operator.OP_SIZEOFVARIABLE:
				case Operator.OP_SIZEOFTYPECODE:
				case Operator.OP_TYPEINFO:
				case Operator.OP_TYPEINFOREF:
				case Operator.OP_NUM:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// The separator is written only between elements, never before the first. An empty
		/// sequence appends nothing, so a prefix operator without operands gives just its spelling
		/// and "()".
		/// </summary>
		private void AppendWithSeparator(string seperator, IEnumerable<IExprement> exprementsToVisit)
		{
			bool isFirst = true;

			foreach (IExprement exprement in exprementsToVisit)
			{
				if (isFirst)
				{
					isFirst = false;
				}
				else
				{
					this.Builder.Append(seperator);
				}

				exprement.AcceptVisitor(this);
			}
		}

		/// <summary>
		/// Most type classes map to their enum name without the T_ prefix in upper case; the listed ones
		/// need a different spelling, e.g. T_DATETIME gives DT rather than DATETIME.
		/// </summary>
		private static string MapTypeClassToName(TypeClass typeClass)
		{
			switch (typeClass)
			{
			case TypeClass.T_DATETIME:
				return "DT";
			case TypeClass.T_TIMEOFDAY:
				return "TOD";
			case TypeClass.T_LTIMEOFDAY:
				return "LTOD";
			case TypeClass.T_UXINT:
				return "__UXINT";
			case TypeClass.T_XWORD:
				return "__XWORD";
			case TypeClass.T_XINT:
				return "__XINT";
			default:
				// In the general case, e.g. T_INT becomes "INT". A name without the T_ prefix is
				// returned only upper-cased.
				string name = typeClass.ToString().ToUpperInvariant();
				return name.StartsWith("T_", StringComparison.Ordinal) ? name.Substring(2) : name;
			}
		}
	}
}
