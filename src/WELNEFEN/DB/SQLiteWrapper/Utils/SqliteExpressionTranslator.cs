using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using DataBaseManagerUtilities;

namespace WELNEFEN.DB.SQLiteWrapper.Utils
{
    /// <summary>
    /// The body of a query builder lambda as SQL. A member of the lambda's row is the column that
    /// sqlite-net maps it to ([Table], [Column], [Ignore] honoured); whatever does not depend on the
    /// row (constants, captured variables) is evaluated and written as a literal.
    /// </summary>
    internal sealed class SqliteExpressionTranslator : ExpressionVisitor
    {
        private readonly SQLite.TableMapping _mapping;
        private readonly StringBuilder _sql = new StringBuilder();

        private SqliteExpressionTranslator(SQLite.TableMapping mapping)
        {
            _mapping = mapping;
        }

        /// <summary>
        /// The SQL builds up in the instance's builder, so each call gets a fresh translator and an
        /// instance is never reused across expressions.
        /// </summary>
        internal static string Translate(SQLite.TableMapping mapping, Expression expression)
        {
            SqliteExpressionTranslator translator = new SqliteExpressionTranslator(mapping);
            translator.Visit(expression);
            return translator._sql.ToString();
        }

        /// <summary>
        /// A select list: "expr AS [Name], ..." for new { Name = ... } and new X { Name = ... }, else the one expression.
        /// </summary>
        internal static string TranslateSelectList(SQLite.TableMapping mapping, Expression body)
        {
            // Any Convert around the whole body is removed first, so a body typed as object is
            // still recognised as new { ... } or new X { ... }.
            body = StripConvert(body);
            if (body is NewExpression created && created.Members != null)
            {
                // Members[i] names the i-th constructor argument: for new { r.Id } where Id maps
                // to column Id, this gives "[Id] AS [Id]".
                return string.Join(", ", created.Arguments.Select((argument, i) => Translate(mapping, argument) + " AS [" + created.Members[i].Name + "]"));
            }
            if (body is MemberInitExpression init)
            {
                return string.Join(", ", init.Bindings.Select(binding => Translate(mapping, Assigned(binding)) + " AS [" + binding.Member.Name + "]"));
            }
            return Translate(mapping, body);
        }

        /// <summary>
        /// An update's SET list from new T { Column = value, ... }.
        /// </summary>
        internal static string TranslateSetList(SQLite.TableMapping mapping, Expression body)
        {
            // Only a member-init body names the columns to assign, so anything else is refused
            // before any SQL is written.
            if (!(body is MemberInitExpression init))
            {
                throw new NotSupportedException("Update takes new " + mapping.MappedType.Name + " { Column = value, ... }");
            }
            // The left side is always a mapped column name. The right side is translated against
            // the same row, so Flag = x.Other writes the other column's name.
            return string.Join(", ", init.Bindings.Select(binding => ColumnName(mapping, binding.Member.Name) + " = " + Translate(mapping, Assigned(binding))));
        }

        /// <summary>
        /// Resolves a property to its bracketed column name. Throws NotSupportedException when the
        /// mapped type has no property of that name.
        /// </summary>
        internal static string ColumnName(SQLite.TableMapping mapping, string propertyName)
        {
            SQLite.TableMapping.Column column = mapping.FindColumnWithPropertyName(propertyName);
            if (column != null)
            {
                return "[" + column.Name + "]";
            }
            // an [Ignore]d alias of a column: its [Column] name, else its own name (SQLite matches names without case)
            System.Reflection.PropertyInfo alias = mapping.MappedType.GetProperty(propertyName);
            if (alias == null)
            {
                throw new NotSupportedException(mapping.MappedType.Name + "." + propertyName + " is not a column of [" + mapping.TableName + "]");
            }
            SQLite.ColumnAttribute named = (SQLite.ColumnAttribute)Attribute.GetCustomAttribute(alias, typeof(SQLite.ColumnAttribute));
            return "[" + (named != null ? named.Name : propertyName) + "]";
        }

        /// <summary>
        /// Every subtree that does not read the row is evaluated once here and written as a
        /// literal. The overrides below therefore only see nodes that depend on the row.
        /// </summary>
        public override Expression Visit(Expression node)
        {
            if (node != null && !UsesRow(node))
            {
                _sql.Append(SqliteLiteral.ToSql(Evaluate(node)));
                return node;
            }
            return base.Visit(node);
        }

        protected override Expression VisitBinary(BinaryExpression node)
        {
            if (node.NodeType == ExpressionType.Equal || node.NodeType == ExpressionType.NotEqual)
            {
                // x == null and null == x become IS NULL or IS NOT NULL, because "= NULL" is never
                // true in SQL. Either side may hold the null.
                Expression other = IsNull(node.Right) ? node.Left : IsNull(node.Left) ? node.Right : null;
                if (other != null)
                {
                    _sql.Append("(");
                    Visit(other);
                    _sql.Append(node.NodeType == ExpressionType.Equal ? " IS NULL)" : " IS NOT NULL)");
                    return node;
                }
            }
            // Every binary node is parenthesised, so the C# grouping survives whatever SQL's
            // operator precedence is.
            _sql.Append("(");
            Visit(node.Left);
            _sql.Append(" ").Append(Operator(node.NodeType)).Append(" ");
            Visit(node.Right);
            _sql.Append(")");
            return node;
        }

        protected override Expression VisitUnary(UnaryExpression node)
        {
            switch (node.NodeType)
            {
                case ExpressionType.Not:
                    _sql.Append("NOT (");
                    Visit(node.Operand);
                    _sql.Append(")");
                    return node;
                // Conversions are dropped and only the operand is written. For example, an enum
                // comparison arrives as Convert(x.Prop) == number and becomes "[Prop] = number".
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                    Visit(node.Operand);
                    return node;
                default:
                    throw new NotSupportedException("Not translated to SQL: " + node);
            }
        }

        protected override Expression VisitMember(MemberExpression node)
        {
            // Only a direct member of the row maps to a column. x.A.B, or a member of a call's
            // result, is refused.
            if (node.Expression is ParameterExpression)
            {
                _sql.Append(ColumnName(_mapping, node.Member.Name));
                return node;
            }
            throw new NotSupportedException("Not translated to SQL: " + node);
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            // SqliteQueryBuilder.Count is only a marker for COUNT(*); its arguments are not
            // translated.
            if (node.Method.DeclaringType == typeof(SqliteQueryBuilder) && node.Method.Name == nameof(SqliteQueryBuilder.Count))
            {
                _sql.Append("COUNT(*)");
                return node;
            }
            // Only instance string calls with exactly one argument are translated. Overloads that
            // also take a StringComparison fail this count and are refused.
            if (node.Method.DeclaringType == typeof(string) && node.Object != null && node.Arguments.Count == 1)
            {
                switch (node.Method.Name)
                {
                    case nameof(string.StartsWith):
                        Like(node.Object, node.Arguments[0], "", "%");
                        return node;
                    case nameof(string.EndsWith):
                        Like(node.Object, node.Arguments[0], "%", "");
                        return node;
                    case nameof(string.Contains):
                        Like(node.Object, node.Arguments[0], "%", "%");
                        return node;
                    case nameof(string.Equals):
                        // s.Equals(v) is rebuilt as s == v, so a null v still becomes IS NULL. The
                        // argument's Convert is removed because Equals(object) boxes it, and
                        // Expression.Equal needs matching types.
                        Visit(Expression.Equal(node.Object, StripConvert(node.Arguments[0])));
                        return node;
                }
            }
            throw new NotSupportedException("Not translated to SQL: " + node);
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            // Reached only for a bare row, e.g. x => x, because members of the row are handled in
            // VisitMember before this.
            throw new NotSupportedException("A whole row is not a value in SQL: " + node);
        }

        private void Like(Expression column, Expression pattern, string before, string after)
        {
            // The pattern is computed once, in C#. A pattern built from the row's own columns
            // therefore cannot be expressed.
            if (UsesRow(pattern))
            {
                throw new NotSupportedException("A LIKE pattern must not depend on the row: " + pattern);
            }
            string text = (string)Evaluate(pattern);
            if (text == null)
            {
                throw new ArgumentNullException(nameof(pattern), "LIKE pattern is null");
            }
            // Backslash is escaped first so the escapes added for % and _ are not doubled. For
            // example, 50%_a becomes 50\%\_a, and StartsWith then appends %.
            string escaped = text.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
            _sql.Append("(");
            Visit(column);
            // SQLite's LIKE ignores ASCII case by default, so "Ab" also matches values starting
            // with "ab".
            _sql.Append(" LIKE ").Append(SqliteLiteral.ToSql(before + escaped + after)).Append(" ESCAPE '\\')");
        }

        private static string Operator(ExpressionType nodeType)
        {
            switch (nodeType)
            {
                case ExpressionType.Equal:
                    return "=";
                case ExpressionType.NotEqual:
                    return "<>";
                case ExpressionType.LessThan:
                    return "<";
                case ExpressionType.LessThanOrEqual:
                    return "<=";
                case ExpressionType.GreaterThan:
                    return ">";
                case ExpressionType.GreaterThanOrEqual:
                    return ">=";
                // AndAlso and OrElse map to AND and OR. Bitwise And and Or reach the default
                // branch and are refused.
                case ExpressionType.AndAlso:
                    return "AND";
                case ExpressionType.OrElse:
                    return "OR";
                default:
                    throw new NotSupportedException("Not translated to SQL: " + nodeType);
            }
        }

        /// <summary>
        /// Only plain assignments are accepted; nested member-init and list bindings are refused.
        /// </summary>
        private static Expression Assigned(MemberBinding binding)
        {
            if (binding is MemberAssignment assignment)
            {
                return assignment.Expression;
            }
            throw new NotSupportedException("Not translated to SQL: " + binding);
        }

        private static Expression StripConvert(Expression expression)
        {
            // Loops because conversions can be nested, e.g. an enum boxed to object.
            while (expression.NodeType == ExpressionType.Convert || expression.NodeType == ExpressionType.ConvertChecked)
            {
                expression = ((UnaryExpression)expression).Operand;
            }
            return expression;
        }

        private static bool IsNull(Expression expression)
        {
            // Only row-free expressions are evaluated. A side that reads the row is never treated
            // as null, even when its column holds null.
            return !UsesRow(expression) && Evaluate(expression) == null;
        }

        private static bool UsesRow(Expression expression)
        {
            RowFinder finder = new RowFinder();
            finder.Visit(expression);
            return finder.Found;
        }

        /// <summary>
        /// Constants and field or property chains over captured variables are read by reflection.
        /// Anything else is compiled and run; Compile(true) prefers interpretation, which suits a
        /// single call.
        /// </summary>
        private static object Evaluate(Expression expression)
        {
            if (expression is ConstantExpression constant)
            {
                return constant.Value;
            }
            if (expression is MemberExpression member)
            {
                // A static member has no target expression, so it is read with a null target.
                object target = member.Expression == null ? null : Evaluate(member.Expression);
                if (member.Member is FieldInfo field)
                {
                    return field.GetValue(target);
                }
                if (member.Member is PropertyInfo property)
                {
                    return property.GetValue(target);
                }
            }
            return Expression.Lambda(expression).Compile(true).DynamicInvoke();
        }

        /// <summary>
        /// Finds whether an expression reads the lambda's row.
        /// </summary>
        private sealed class RowFinder : ExpressionVisitor
        {
            internal bool Found { get; private set; }

            /// <summary>
            /// Any parameter counts as the row, including the parameter of a nested lambda.
            /// </summary>
            protected override Expression VisitParameter(ParameterExpression node)
            {
                Found = true;
                return node;
            }
        }
    }
}
