using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Tools
{
    /// <summary>
    /// The test-plan variables. A line "@name = value" of a test plan sets a variable; other
    /// commands refer to it as "@name" in their text, which ReplaceVariable swaps for the value.
    /// Values are kept as text; the arithmetic operators work on values that read as numbers
    /// (invariant culture) and give false when the variable is missing or not a number.
    /// </summary>
    public class TVariableCollection
    {
        private Dictionary<string, string> Variables = new Dictionary<string, string>();
        private object _LockVariables = new object();
        private Random Rand = new Random();

        /// <summary>
        /// Operators of Operation, longest first so that "+=" is not read as "=".
        /// </summary>
        private static readonly string[] Operators = new string[] { "rand=", "+=", "-=", "--", "++", "/=", "^=", "v=", "*=", "=" };

        /// <summary>
        /// Operators of Evaluate, longest first.
        /// </summary>
        private static readonly string[] Comparators = new string[] { "==", "!=", ">=", "<=", ">", "<", "=" };

        private static readonly Regex VariableReference = new Regex(@"@(\w+)");

        public bool Exist(string name)
        {
            lock (_LockVariables)
            {
                return Variables.ContainsKey(name.Trim());
            }
        }

        /// <summary>
        /// The value of the variable, or an empty string when it does not exist.
        /// </summary>
        public string Print(string name)
        {
            lock (_LockVariables)
            {
                string value;
                if (Variables.TryGetValue(name.Trim(), out value))
                    return value;
                return "";
            }
        }

        /// <summary>
        /// Returns the text with every "@name" of an existing variable replaced by its value;
        /// references to unknown names are left as they are.
        /// </summary>
        public string ReplaceVariable(string text)
        {
            if (text == null)
                return null;
            lock (_LockVariables)
            {
                return VariableReference.Replace(text, m =>
                {
                    string value;
                    if (Variables.TryGetValue(m.Groups[1].Value, out value))
                        return value;
                    return m.Value;
                });
            }
        }

        public void ReplaceVariable(ref string text)
        {
            text = ReplaceVariable(text);
        }

        /// <summary>
        /// Applies "= value", "+= value", "-= value", "*= value", "/= value", "^= value" (power),
        /// "v= value" (root), "rand= value" (random whole number from 0 to value - 1), "++" or "--"
        /// to the variable. "=" creates the variable; the others need it to exist and to hold a
        /// number. The value may be a constant, "@name" or the name of a variable.
        /// </summary>
        public bool Operation(string name, string operation)
        {
            name = name.Trim();
            operation = operation.Trim();
            string ope = null;
            foreach (string o in Operators)
            {
                if (operation.StartsWith(o))
                {
                    ope = o;
                    break;
                }
            }
            if (ope == null)
                return false;
            string operand = Operand(operation.Substring(ope.Length));

            lock (_LockVariables)
            {
                if (ope == "=")
                {
                    Variables[name] = operand;
                    return true;
                }

                string current;
                double value;
                if (!Variables.TryGetValue(name, out current) || !TryNumber(current, out value))
                    return false;

                double arg = 0;
                if (ope != "++" && ope != "--" && !TryNumber(operand, out arg))
                    return false;

                switch (ope)
                {
                    case "++": value = value + 1; break;
                    case "--": value = value - 1; break;
                    case "+=": value = value + arg; break;
                    case "-=": value = value - arg; break;
                    case "*=": value = value * arg; break;
                    case "/=":
                        if (arg == 0)
                            return false;
                        value = value / arg;
                        break;
                    case "^=": value = Math.Pow(value, arg); break;
                    case "v=":
                        if (arg == 0)
                            return false;
                        value = Math.Pow(value, 1.0 / arg);
                        break;
                    case "rand=":
                        if (arg < 1)
                            return false;
                        value = Rand.Next((int)arg);
                        break;
                }
                Variables[name] = value.ToString(CultureInfo.InvariantCulture);
                return true;
            }
        }

        /// <summary>
        /// Compares the variable with the operand of "== value", "= value", "!= value", "> value",
        /// "&lt; value", ">= value" or "&lt;= value": as numbers when both read as numbers, as text
        /// otherwise (text allows only equality tests). A missing variable gives false.
        /// </summary>
        public bool Evaluate(string name, string operation)
        {
            name = name.Trim();
            operation = operation.Trim();
            string ope = null;
            foreach (string o in Comparators)
            {
                if (operation.StartsWith(o))
                {
                    ope = o;
                    break;
                }
            }
            if (ope == null)
                return false;
            string operand = Operand(operation.Substring(ope.Length));

            string current;
            lock (_LockVariables)
            {
                if (!Variables.TryGetValue(name, out current))
                    return false;
            }

            double left, right;
            if (TryNumber(current, out left) && TryNumber(operand, out right))
            {
                switch (ope)
                {
                    case "=":
                    case "==": return left == right;
                    case "!=": return left != right;
                    case ">": return left > right;
                    case "<": return left < right;
                    case ">=": return left >= right;
                    case "<=": return left <= right;
                }
            }
            switch (ope)
            {
                case "=":
                case "==": return string.Compare(current, operand) == 0;
                case "!=": return string.Compare(current, operand) != 0;
            }
            return false;
        }

        /// <summary>
        /// The operand with its variable references replaced; a bare name of a variable gives its
        /// value.
        /// </summary>
        private string Operand(string text)
        {
            string operand = ReplaceVariable(text.Trim());
            lock (_LockVariables)
            {
                string value;
                if (Variables.TryGetValue(operand, out value))
                    return value;
            }
            return operand;
        }

        private static bool TryNumber(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
