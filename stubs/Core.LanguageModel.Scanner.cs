// Host stand-in: the host IDE's ST scanner (tokens of Structured Text), used by the plug-in and by the
// stand-in's expression parser.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class Token : IToken
    {
        public Token(TokenType type, string stText, int nPosition)
        {
            Type = type;
            Text = stText;
            Position = nPosition;
        }

        public TokenType Type { get; }

        public string Text { get; }

        public int Position { get; }

        public override string ToString()
        {
            return Type + " " + Text;
        }
    }

    public class Scanner : IScanner
    {
        private static readonly Dictionary<Operator, string> s_operatorTexts = new Dictionary<Operator, string>
        {
            { Operator.OP_ADD, "+" }, { Operator.OP_SUB, "-" }, { Operator.OP_MUL, "*" }, { Operator.OP_DIV, "/" },
            { Operator.OP_MOD, "MOD" }, { Operator.OP_EXPT, "**" }, { Operator.OP_AND, "AND" }, { Operator.OP_AND_THEN, "AND_THEN" },
            { Operator.OP_OR, "OR" }, { Operator.OP_OR_ELSE, "OR_ELSE" }, { Operator.OP_XOR, "XOR" },
            { Operator.OP_EQ, "=" }, { Operator.OP_NE, "<>" }, { Operator.OP_LT, "<" }, { Operator.OP_LE, "<=" },
            { Operator.OP_GT, ">" }, { Operator.OP_GE, ">=" }, { Operator.OP_NOT, "NOT" }, { Operator.OP_BNOT, "NOT" },
            { Operator.OP_NEGATIVE, "-" }, { Operator.OP_PLUS, "+" }, { Operator.OP_PAREN, "" }, { Operator.OP_ADDROF, "ADR" },
        };

        private static readonly string[] s_wordOperators = { "AND", "AND_THEN", "OR", "OR_ELSE", "XOR", "NOT", "MOD" };

        private static readonly string[] s_symbols = { ":=", "=>", "<=", ">=", "<>", "**", "+", "-", "*", "/", "=", "<", ">", "(", ")", "[", "]", ",", ".", "^", ":", ";", "&", "#" };

        private static readonly string[] s_integerTypes = { "SINT", "USINT", "INT", "UINT", "DINT", "UDINT", "LINT", "ULINT", "BYTE", "WORD", "DWORD", "LWORD", "BOOL", "__XINT", "__UXINT", "__XWORD" };

        private static readonly string[] s_dateTypes = { "D", "DATE", "LDATE", "DT", "DATE_AND_TIME", "LDT", "LDATE_AND_TIME" };

        private readonly string _text;

        private readonly bool _bReturnWhitespace;

        private readonly bool _bReturnComments;

        private readonly bool _bReturnPragmas;

        private readonly bool _bUpperCaseIdentifiers;

        private int _pos;

        public Scanner(string stText, bool bReturnWhitespace, bool bReturnComments, bool bReturnPragmas, bool bUpperCaseIdentifiers)
        {
            _text = stText ?? string.Empty;
            _bReturnWhitespace = bReturnWhitespace;
            _bReturnComments = bReturnComments;
            _bReturnPragmas = bReturnPragmas;
            _bUpperCaseIdentifiers = bUpperCaseIdentifiers;
        }

        public TokenType GetNext(out IToken token)
        {
            while (true)
            {
                Token next = Read();
                if ((next.Type == TokenType.Whitespace && !_bReturnWhitespace) ||
                    (next.Type == TokenType.Comment && !_bReturnComments) ||
                    (next.Type == TokenType.Pragma && !_bReturnPragmas))
                    continue;
                token = next;
                return next.Type;
            }
        }

        public void GetInteger(IToken token, out ulong value, out bool bTyped, out Operator sign, out bool bHex)
        {
            if (token == null || token.Type != TokenType.IntegerConstant)
                throw new ArgumentException("The token is no integer constant.", nameof(token));
            string text = token.Text.Replace("_", string.Empty);
            bTyped = char.IsLetter(token.Text[0]) || token.Text[0] == '_';
            if (bTyped)
                text = text.Substring(text.IndexOf('#') + 1);
            sign = Operator.NONE;
            if (text.StartsWith("-"))
                sign = Operator.OP_NEGATIVE;
            text = text.TrimStart('-', '+');
            int hash = text.IndexOf('#');
            int numberBase = hash < 0 ? 10 : int.Parse(text.Substring(0, hash), CultureInfo.InvariantCulture);
            string digits = hash < 0 ? text : text.Substring(hash + 1);
            bHex = numberBase == 16;
            value = numberBase == 10 ? ulong.Parse(digits, CultureInfo.InvariantCulture) : Convert.ToUInt64(digits, numberBase);
        }

        public string GetOperatorText(Operator op)
        {
            return OperatorText(op);
        }

        public static string OperatorText(Operator op)
        {
            if (s_operatorTexts.TryGetValue(op, out string text))
                return text;
            string name = op.ToString();
            return name.StartsWith("OP_") ? name.Substring(3) : name;
        }

        /// <summary>The operator written in function form under this name (ADR, SIZEOF, LEFT, ...), if any.</summary>
        public static Operator? FunctionOperator(string stName)
        {
            foreach (Operator op in new[] { Operator.OP_ADDROF, Operator.OP_SIZEOF, Operator.OP_REF, Operator.OP_LEFT, Operator.OP_RIGHT,
                                            Operator.OP_MID, Operator.OP_INSERT, Operator.OP_DELETE, Operator.OP_FIND, Operator.OP_FLOOR,
                                            Operator.OP_TEST_BIT, Operator.OP_CHAR_TO_CODE })
            {
                if (string.Equals(OperatorText(op), stName, StringComparison.OrdinalIgnoreCase))
                    return op;
            }
            return null;
        }

        private char Peek(int offset = 0)
        {
            int i = _pos + offset;
            return i < _text.Length ? _text[i] : '\0';
        }

        private Token Read()
        {
            int start = _pos;
            if (_pos >= _text.Length)
                return new Token(TokenType.EOF, string.Empty, start);
            char c = Peek();
            if (char.IsWhiteSpace(c))
            {
                while (char.IsWhiteSpace(Peek()))
                    _pos++;
                return Make(TokenType.Whitespace, start);
            }
            if (c == '(' && Peek(1) == '*')
                return ReadUntil("*)", TokenType.Comment, start);
            if (c == '/' && Peek(1) == '/')
                return ReadUntil("\n", TokenType.Comment, start);
            if (c == '{')
                return ReadUntil("}", TokenType.Pragma, start);
            if (c == '\'' || c == '"')
                return ReadString(c, start);
            if (char.IsDigit(c))
                return ReadNumber(start);
            if (char.IsLetter(c) || c == '_')
                return ReadWord(start);
            if (c == '%')
            {
                _pos++;
                while (char.IsLetterOrDigit(Peek()) || Peek() == '.' || Peek() == '*')
                    _pos++;
                return Make(TokenType.DirectAddress, start);
            }
            string symbol = s_symbols.FirstOrDefault(s => string.CompareOrdinal(_text, _pos, s, 0, s.Length) == 0);
            _pos += symbol?.Length ?? 1;
            return Make(symbol != null ? TokenType.Operator : TokenType.Error, start);
        }

        private Token Make(TokenType type, int start)
        {
            return new Token(type, _text.Substring(start, _pos - start), start);
        }

        private Token ReadUntil(string stEnd, TokenType type, int start)
        {
            int end = _text.IndexOf(stEnd, _pos + 1, StringComparison.Ordinal);
            _pos = end < 0 ? _text.Length : end + stEnd.Length;
            return Make(type, start);
        }

        private Token ReadString(char quote, int start)
        {
            _pos++;
            while (_pos < _text.Length && Peek() != quote)
                _pos += Peek() == '$' ? 2 : 1;
            if (_pos >= _text.Length)
            {
                _pos = _text.Length;
                return Make(TokenType.Error, start);
            }
            _pos++;
            return Make(TokenType.StringConstant, start);
        }

        private void SkipDigits(bool bHexDigits)
        {
            while (char.IsDigit(Peek()) || Peek() == '_' || (bHexDigits && Uri.IsHexDigit(Peek())))
                _pos++;
        }

        private Token ReadNumber(int start)
        {
            SkipDigits(false);
            if (Peek() == '#')
            {
                _pos++;
                SkipDigits(true);
                return Make(TokenType.IntegerConstant, start);
            }
            bool bReal = false;
            if (Peek() == '.' && char.IsDigit(Peek(1)))
            {
                _pos++;
                SkipDigits(false);
                bReal = true;
            }
            if ((Peek() == 'e' || Peek() == 'E') && (char.IsDigit(Peek(1)) || ((Peek(1) == '-' || Peek(1) == '+') && char.IsDigit(Peek(2)))))
            {
                _pos += 2;
                SkipDigits(false);
                bReal = true;
            }
            return Make(bReal ? TokenType.RealConstant : TokenType.IntegerConstant, start);
        }

        private Token ReadWord(int start)
        {
            while (char.IsLetterOrDigit(Peek()) || Peek() == '_')
                _pos++;
            string word = _text.Substring(start, _pos - start);
            if (Peek() == '#')
                return ReadTypedLiteral(word.ToUpperInvariant(), start);
            if (s_wordOperators.Contains(word.ToUpperInvariant()))
                return Make(TokenType.Operator, start);
            return new Token(TokenType.Identifier, _bUpperCaseIdentifiers ? word.ToUpperInvariant() : word, start);
        }

        private Token ReadTypedLiteral(string stType, int start)
        {
            _pos++;
            int valueStart = _pos;
            bool bDate = s_dateTypes.Contains(stType);
            while (char.IsLetterOrDigit(Peek()) || Peek() == '_' || Peek() == '.' || Peek() == ':' || Peek() == '#' ||
                   ((Peek() == '-' || Peek() == '+') && (_pos == valueStart || bDate)))
                _pos++;
            string value = _text.Substring(valueStart, _pos - valueStart).TrimStart('-', '+');
            var number = new Scanner(value, false, false, false, false);
            number.GetNext(out IToken numberToken);
            bool bWholeNumber = number.GetNext(out _) == TokenType.EOF;
            if (s_integerTypes.Contains(stType) && bWholeNumber && numberToken.Type == TokenType.IntegerConstant)
                return Make(TokenType.IntegerConstant, start);
            if ((stType == "REAL" || stType == "LREAL") && bWholeNumber &&
                (numberToken.Type == TokenType.RealConstant || numberToken.Type == TokenType.IntegerConstant))
                return Make(TokenType.RealConstant, start);
            return Make(TokenType.TypedConstant, start);
        }
    }
}
