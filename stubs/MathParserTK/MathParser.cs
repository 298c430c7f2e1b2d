// Replacement for the MathParserTK library (a math-expression parser): infix to reverse Polish
// (GetRpn), evaluation of the reverse Polish form (ParseRpn), both at once (Parse). Operators
// + - * / ^ and parentheses, unary minus, and the functions of supportedFunctions; any other name is
// a constant that GetConstant resolves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MathParserTK
{
	public class MathParser
	{
		private const string UnaryMinus = "~";

		public Dictionary<string, string> supportedOperators = new Dictionary<string, string>
		{
			{ "+", "+" }, { "-", "-" }, { "*", "*" }, { "/", "/" }, { "^", "^" }, { "(", "(" }, { ")", ")" }
		};

		public Dictionary<string, string> supportedFunctions = new Dictionary<string, string>
		{
			{ "sqrt", "sqrt" }, { "abs", "abs" }, { "floor", "floor" }, { "ceil", "ceil" }, { "round", "round" }, { "log", "log" }, { "exp", "exp" }
		};

		/// <summary>
		/// isRadians has no effect here because no trigonometric function is supported, unlike
		/// MathParserTK, which uses it for its trigonometric functions.
		/// </summary>
		public double Parse(string expression, bool isRadians)
		{
			return ParseRpn(GetRpn(expression), isRadians);
		}

		private static int Precedence(string op)
		{
			switch (op)
			{
				case "+": case "-": return 1;
				case "*": case "/": return 2;
				case UnaryMinus: return 3;
				case "^": return 4;
				default: return 0;
			}
		}

		private IEnumerable<string> Tokens(string expression)
		{
			var i = 0;
			while (i < expression.Length)
			{
				var c = expression[i];
				if (char.IsWhiteSpace(c)) { i++; continue; }
				var start = i;
				if (char.IsDigit(c) || c == '.')
					while (i < expression.Length && (char.IsDigit(expression[i]) || expression[i] == '.')) i++;
				else if (char.IsLetter(c) || c == '!' || c == '_')
					while (i < expression.Length && (char.IsLetter(expression[i]) || expression[i] == '!' || expression[i] == '_')) i++;
				else if (supportedOperators.ContainsKey(c.ToString())) i++;
				else throw new ArgumentException("Unexpected '" + c + "' in " + expression);
				yield return expression.Substring(start, i - start);
			}
		}

		/// <summary>Turns an infix expression into reverse Polish notation, tokens separated by spaces.</summary>
		public string GetRpn(string expression)
		{
			var output = new StringBuilder();
			var ops = new Stack<string>();
			var expectOperand = true;
			foreach (var token in Tokens(expression))
			{
				if (supportedFunctions.ContainsKey(token) || token == "(")
				{
					ops.Push(token);
					expectOperand = true;
				}
				else if (token == ")")
				{
					while (ops.Count > 0 && ops.Peek() != "(") output.Append(ops.Pop()).Append(' ');
					if (ops.Count == 0) throw new ArgumentException("Unbalanced parentheses in " + expression);
					ops.Pop();
					if (ops.Count > 0 && supportedFunctions.ContainsKey(ops.Peek())) output.Append(ops.Pop()).Append(' ');
					expectOperand = false;
				}
				else if (supportedOperators.ContainsKey(token))
				{
					var op = expectOperand && token == "-" ? UnaryMinus : token;
					if (expectOperand && op != UnaryMinus) throw new ArgumentException("Missing operand in " + expression);
					while (op != UnaryMinus && ops.Count > 0 && ops.Peek() != "(" && !supportedFunctions.ContainsKey(ops.Peek())
						&& (Precedence(ops.Peek()) > Precedence(op) || (Precedence(ops.Peek()) == Precedence(op) && op != "^")))
						output.Append(ops.Pop()).Append(' ');
					ops.Push(op);
					expectOperand = true;
				}
				else
				{
					output.Append(token).Append(' ');
					expectOperand = false;
				}
			}
			while (ops.Count > 0)
			{
				var op = ops.Pop();
				if (op == "(") throw new ArgumentException("Unbalanced parentheses in " + expression);
				output.Append(op).Append(' ');
			}
			return output.ToString().TrimEnd();
		}

		/// <summary>Evaluates reverse Polish notation made by GetRpn.</summary>
		public double ParseRpn(string rpn, bool isRadians)
		{
			var stack = new Stack<double>();
			foreach (var token in rpn.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				double number;
				if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) stack.Push(number);
				else if (token == UnaryMinus) stack.Push(-Pop(stack, rpn));
				else if (supportedFunctions.ContainsKey(token)) stack.Push(Function(token, Pop(stack, rpn)));
				else if (supportedOperators.ContainsKey(token))
				{
					var b = Pop(stack, rpn);
					var a = Pop(stack, rpn);
					stack.Push(Operate(token, a, b));
				}
				else stack.Push(GetConstant(token));
			}
			if (stack.Count != 1) throw new ArgumentException("Malformed expression " + rpn);
			return stack.Pop();
		}

		private static double Pop(Stack<double> stack, string rpn)
		{
			if (stack.Count == 0) throw new ArgumentException("Missing operand in " + rpn);
			return stack.Pop();
		}

		private static double Operate(string op, double a, double b)
		{
			switch (op)
			{
				case "+": return a + b;
				case "-": return a - b;
				case "*": return a * b;
				case "/": return a / b;
				default: return Math.Pow(a, b);
			}
		}

		private static double Function(string name, double x)
		{
			switch (name)
			{
				case "sqrt": return Math.Sqrt(x);
				case "abs": return Math.Abs(x);
				case "floor": return Math.Floor(x);
				case "ceil": return Math.Ceiling(x);
				case "round": return Math.Round(x);
				case "log": return Math.Log(x);
				default: return Math.Exp(x);
			}
		}

		/// <summary>The value of a name that is neither a number nor a function.</summary>
		protected virtual double GetConstant(string constantName)
		{
			throw new ArgumentException("Unknown constant " + constantName);
		}
	}
}
