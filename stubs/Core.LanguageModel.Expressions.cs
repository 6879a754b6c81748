// Host stand-in: the host IDE's expression tree nodes and a parser that builds them from ST
// expression text (e.g. "a.b + INT_TO_REAL(v)"); each node hands itself to the visitor's overload.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public abstract class ExpressionNode : IExpression
    {
        public const int PrimaryPrecedence = 10;

        public const int UnaryPrecedence = 9;

        public abstract void AcceptVisitor(IExprVisitor visitor);

        /// <summary>How strongly the node binds when written as text (higher binds stronger).</summary>
        public virtual int Precedence => PrimaryPrecedence;

        internal static string Text(IExpression expression, int minPrecedence)
        {
            int precedence = (expression as ExpressionNode)?.Precedence ?? PrimaryPrecedence;
            return precedence < minPrecedence ? "(" + expression + ")" : expression.ToString();
        }
    }

    public class VariableExpression : ExpressionNode, IVariableExpression
    {
        public VariableExpression(string stName)
        {
            Name = stName;
        }

        public string Name { get; }

        public override void AcceptVisitor(IExprVisitor visitor) => visitor.visit(this);

        public override string ToString() => Name;
    }

    public class LiteralExpression : ExpressionNode, ILiteralExpression
    {
        public LiteralExpression(string stText)
        {
            LiteralText = stText;
        }

        /// <summary>The literal as written, e.g. 3, 'abc', T#1s.</summary>
        public string LiteralText { get; }

        public override void AcceptVisitor(IExprVisitor visitor) => visitor.visit(this);

        public override string ToString() => LiteralText;
    }

    public class AddressExpression : ExpressionNode, IAddressExpression
    {
        public AddressExpression(string stAddress)
        {
            Address = stAddress;
        }

        /// <summary>The direct address, e.g. %IX0.1.</summary>
        public string Address { get; }

        public override void AcceptVisitor(IExprVisitor visitor) => visitor.visit(this);

        public override string ToString() => Address;
    }

    public class ThisExpression : ExpressionNode, IThisExpression
    {
        public override void AcceptVisitor(IExprVisitor visitor) => visitor.visit(this);

        public override string ToString() => "THIS";
    }

    public class BaseExpression : ExpressionNode, IBaseExpression
    {
        public override void AcceptVisitor(IExprVisitor visitor) => visitor.visit(this);

        public override string ToString() => "SUPER";
    }

    public class CompoAccessExpression : ExpressionNode, ICompoAccessExpression
    {
        public CompoAccessExpression(IExpression left, IVariableExpression right)
        {
            Left = left;
            Right = right;
        }

        public IExpression Left { get; }

        public IVariableExpression Right { get; }

        public override void AcceptVisitor(IExprVisitor visitor) => visitor.visit(this);

        public override string ToString() => Text(Left, PrimaryPrecedence) + "." + Right;
    }

    public class IndexAccessExpression : ExpressionNode, IIndexAccessExpression
    {
        public IndexAccessExpression(IExpression var, params IExpression[] accesses)
        {
            Var = var;
            Accesses = accesses;
        }

        public IExpression Var { get; }

        public IExpression[] Accesses { get; }

        public override void AcceptVisitor(IExprVisitor visitor) => visitor.visit(this);

        public override string ToString() => Text(Var, PrimaryPrecedence) + "[" + string.Join(", ", Accesses.Select(a => a.ToString())) + "]";
    }

    public class DeRefAccessExpression : ExpressionNode, IDeRefAccessExpression
    {
        public DeRefAccessExpression(IExpression expressionBase)
        {
            Base = expressionBase;
        }

        public IExpression Base { get; }

        public override void AcceptVisitor(IExprVisitor visitor) => visitor.visit(this);

        public override string ToString() => Text(Base, PrimaryPrecedence) + "^";
    }

    /// <summary>A name looked up in global scope only, written with a leading dot (.gvar).</summary>
    public class GlobalScopeExpression : ExpressionNode, IGlobalScopeExpression
    {
        public GlobalScopeExpression(IExpression expressionBase)
        {
            Base = expressionBase;
        }

        public IExpression Base { get; }

        public override void AcceptVisitor(IExprVisitor visitor) => visitor.visit(this);

        public override string ToString() => "." + Base;
    }

    public class ConversionExpression : ExpressionNode, IConversionExpression
    {
        public ConversionExpression(TypeClass from, TypeClass to, IExpression exp)
        {
            From = from;
            To = to;
            Exp = exp;
        }

        public TypeClass From { get; }

        public TypeClass To { get; }

        public IExpression Exp { get; }

        public override void AcceptVisitor(IExprVisitor visitor) => visitor.visit(this);

        public override string ToString() => TypeNames.NameOf(From) + "_TO_" + TypeNames.NameOf(To) + "(" + Exp + ")";
    }

    public class OperatorExpression : ExpressionNode, IOperatorExpression
    {
        private static readonly Dictionary<Operator, int> s_binaryPrecedence = new Dictionary<Operator, int>
        {
            { Operator.OP_OR, 1 }, { Operator.OP_OR_ELSE, 1 }, { Operator.OP_XOR, 2 }, { Operator.OP_AND, 3 }, { Operator.OP_AND_THEN, 3 },
            { Operator.OP_EQ, 4 }, { Operator.OP_NE, 4 }, { Operator.OP_LT, 5 }, { Operator.OP_LE, 5 }, { Operator.OP_GT, 5 },
            { Operator.OP_GE, 5 }, { Operator.OP_ADD, 6 }, { Operator.OP_SUB, 6 }, { Operator.OP_MUL, 7 }, { Operator.OP_DIV, 7 },
            { Operator.OP_MOD, 7 }, { Operator.OP_EXPT, 8 },
        };

        public OperatorExpression(Operator code, params IExpression[] operands)
        {
            Code = code;
            Operands = operands;
        }

        public Operator Code { get; }

        public IExpression[] Operands { get; }

        /// <summary>The precedence of a binary operator (1 for OR up to 8 for **), or null for others.</summary>
        public static int? BinaryPrecedence(Operator code)
        {
            return s_binaryPrecedence.TryGetValue(code, out int precedence) ? precedence : (int?)null;
        }

        public override int Precedence
        {
            get
            {
                if (Operands.Length == 2 && BinaryPrecedence(Code) is int binary)
                    return binary;
                if (Code == Operator.OP_NOT || Code == Operator.OP_BNOT || Code == Operator.OP_NEGATIVE || Code == Operator.OP_PLUS)
                    return UnaryPrecedence;
                return PrimaryPrecedence;
            }
        }

        public override void AcceptVisitor(IExprVisitor visitor) => visitor.visit(this);

        public override string ToString()
        {
            string text = Scanner.OperatorText(Code);
            int precedence = Precedence;
            if (Operands.Length == 2 && BinaryPrecedence(Code) != null)
                return Text(Operands[0], precedence) + " " + text + " " + Text(Operands[1], precedence + 1);
            if (precedence == UnaryPrecedence && Operands.Length == 1)
                return text + (char.IsLetter(text[0]) ? " " : "") + Text(Operands[0], UnaryPrecedence);
            return text + "(" + string.Join(", ", Operands.Select(o => o.ToString())) + ")";
        }
    }

    public class CallExpression : ExpressionNode, ICallExpression
    {
        public CallExpression(IExpression function, params IExpression[] arguments)
        {
            Function = function;
            Arguments = arguments;
        }

        public IExpression Function { get; }

        /// <summary>The arguments; named ones are assignments (a := 1, b => c).</summary>
        public IExpression[] Arguments { get; }

        public override void AcceptVisitor(IExprVisitor visitor) => visitor.visit(this);

        public override string ToString() => Text(Function, PrimaryPrecedence) + "(" + string.Join(", ", Arguments.Select(a => a.ToString())) + ")";
    }

    public class AssignmentExpression : ExpressionNode, IAssignmentExpression
    {
        public AssignmentExpression(IExpression left, IExpression right, bool bOutput)
        {
            Left = left;
            Right = right;
            IsOutput = bOutput;
        }

        public IExpression Left { get; }

        public IExpression Right { get; }

        /// <summary>True for an output assignment (=>), false for :=.</summary>
        public bool IsOutput { get; }

        public override int Precedence => 0;

        public override void AcceptVisitor(IExprVisitor visitor) => visitor.visit(this);

        public override string ToString() => Left + (IsOutput ? " => " : " := ") + Right;
    }

    /// <summary>Builds the expression tree of an ST expression from the tokens of the scanner.</summary>
    public class ExpressionParser
    {
        private static readonly string[][] s_levels =
        {
            new[] { "OR", "OR_ELSE" },
            new[] { "XOR" },
            new[] { "AND", "&", "AND_THEN" },
            new[] { "=", "<>" },
            new[] { "<", ">", "<=", ">=" },
            new[] { "+", "-" },
            new[] { "*", "/", "MOD" },
            new[] { "**" },
        };

        private static readonly Dictionary<string, Operator> s_binary = new Dictionary<string, Operator>
        {
            { "OR", Operator.OP_OR }, { "OR_ELSE", Operator.OP_OR_ELSE }, { "XOR", Operator.OP_XOR }, { "AND", Operator.OP_AND },
            { "&", Operator.OP_AND }, { "AND_THEN", Operator.OP_AND_THEN }, { "=", Operator.OP_EQ }, { "<>", Operator.OP_NE },
            { "<", Operator.OP_LT }, { ">", Operator.OP_GT }, { "<=", Operator.OP_LE }, { ">=", Operator.OP_GE },
            { "+", Operator.OP_ADD }, { "-", Operator.OP_SUB }, { "*", Operator.OP_MUL }, { "/", Operator.OP_DIV },
            { "MOD", Operator.OP_MOD }, { "**", Operator.OP_EXPT },
        };

        private readonly List<IToken> _tokens = new List<IToken>();

        private int _index;

        private ExpressionParser(string stText)
        {
            var scanner = new Scanner(stText, false, false, false, false);
            IToken token;
            while (scanner.GetNext(out token) != TokenType.EOF)
                _tokens.Add(token);
            _tokens.Add(token);
        }

        /// <summary>The tree of the expression; throws FormatException for text that is no expression.</summary>
        public static IExpression Parse(string stText)
        {
            var parser = new ExpressionParser(stText);
            IExpression expression = parser.ParseAssignment();
            if (parser.Current.Type != TokenType.EOF)
                throw parser.Error("end of expression");
            return expression;
        }

        private IToken Current => _tokens[_index];

        private string CurrentText => Current.Type == TokenType.Operator ? Current.Text.ToUpperInvariant() : null;

        private bool Accept(string stSymbol)
        {
            if (CurrentText != stSymbol)
                return false;
            _index++;
            return true;
        }

        private void Expect(string stSymbol)
        {
            if (!Accept(stSymbol))
                throw Error("'" + stSymbol + "'");
        }

        private FormatException Error(string stExpected)
        {
            return new FormatException("Expected " + stExpected + " at position " + Current.Position + " instead of '" + Current.Text + "'.");
        }

        private IExpression ParseAssignment()
        {
            IExpression left = ParseBinary(0);
            if (Accept(":="))
                return new AssignmentExpression(left, ParseAssignment(), false);
            if (Accept("=>"))
                return new AssignmentExpression(left, ParseAssignment(), true);
            return left;
        }

        private IExpression ParseBinary(int level)
        {
            if (level == s_levels.Length)
                return ParseUnary();
            IExpression left = ParseBinary(level + 1);
            while (CurrentText != null && s_levels[level].Contains(CurrentText))
            {
                Operator code = s_binary[CurrentText];
                _index++;
                left = new OperatorExpression(code, left, ParseBinary(level + 1));
            }
            return left;
        }

        private IExpression ParseUnary()
        {
            if (Accept("NOT"))
                return new OperatorExpression(Operator.OP_NOT, ParseUnary());
            if (Accept("-"))
                return new OperatorExpression(Operator.OP_NEGATIVE, ParseUnary());
            if (Accept("+"))
                return new OperatorExpression(Operator.OP_PLUS, ParseUnary());
            return ParsePostfix(ParsePrimary());
        }

        private IExpression ParsePostfix(IExpression expression)
        {
            while (true)
            {
                if (Accept("."))
                {
                    expression = new CompoAccessExpression(expression, new VariableExpression(ExpectIdentifier()));
                }
                else if (Accept("["))
                {
                    expression = new IndexAccessExpression(expression, ParseList("]"));
                }
                else if (Accept("^"))
                {
                    expression = new DeRefAccessExpression(expression);
                }
                else if ((expression is IVariableExpression || expression is ICompoAccessExpression) && Accept("("))
                {
                    expression = new CallExpression(expression, ParseList(")"));
                }
                else
                {
                    return expression;
                }
            }
        }

        private IExpression[] ParseList(string stClose)
        {
            var items = new List<IExpression>();
            if (Accept(stClose))
                return items.ToArray();
            do
            {
                items.Add(ParseAssignment());
            }
            while (Accept(","));
            Expect(stClose);
            return items.ToArray();
        }

        private string ExpectIdentifier()
        {
            if (Current.Type != TokenType.Identifier)
                throw Error("a name");
            return _tokens[_index++].Text;
        }

        private IExpression ParsePrimary()
        {
            IToken token = Current;
            switch (token.Type)
            {
                case TokenType.IntegerConstant:
                case TokenType.RealConstant:
                case TokenType.StringConstant:
                case TokenType.TypedConstant:
                    _index++;
                    return new LiteralExpression(token.Text);
                case TokenType.DirectAddress:
                    _index++;
                    return new AddressExpression(token.Text);
                case TokenType.Identifier:
                    _index++;
                    return ParseName(token.Text);
            }
            if (Accept("("))
            {
                IExpression inner = ParseAssignment();
                Expect(")");
                return inner;
            }
            if (Accept("."))
                return new GlobalScopeExpression(new VariableExpression(ExpectIdentifier()));
            throw Error("an operand");
        }

        private IExpression ParseName(string stName)
        {
            string upper = stName.ToUpperInvariant();
            if (upper == "THIS")
                return new ThisExpression();
            if (upper == "SUPER")
                return new BaseExpression();
            if (upper == "TRUE" || upper == "FALSE")
                return new LiteralExpression(stName);
            if (CurrentText != "(")
                return new VariableExpression(stName);
            if (Conversion(upper) is Tuple<TypeClass, TypeClass> conversion)
            {
                _index++;
                IExpression[] arguments = ParseList(")");
                if (arguments.Length != 1)
                    throw new FormatException(stName + " takes one argument.");
                return new ConversionExpression(conversion.Item1, conversion.Item2, arguments[0]);
            }
            if (Scanner.FunctionOperator(upper) is Operator op)
            {
                _index++;
                return new OperatorExpression(op, ParseList(")"));
            }
            return new VariableExpression(stName);
        }

        private static Tuple<TypeClass, TypeClass> Conversion(string stName)
        {
            for (int i = stName.IndexOf("_TO_", StringComparison.Ordinal); i > 0; i = stName.IndexOf("_TO_", i + 1, StringComparison.Ordinal))
            {
                TypeClass? from = TypeNames.ElementaryClass(stName.Substring(0, i));
                TypeClass? to = TypeNames.ElementaryClass(stName.Substring(i + 4));
                if (from != null && to != null)
                    return Tuple.Create(from.Value, to.Value);
            }
            return null;
        }
    }
}
