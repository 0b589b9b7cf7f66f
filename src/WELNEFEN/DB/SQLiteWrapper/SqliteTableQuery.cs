using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using WELNEFEN.DB.SQLiteWrapper.Utils;

namespace WELNEFEN.DB.SQLiteWrapper
{
    /// <summary>
    /// A statement over the table of T, built by chaining; ToString() is its SQL text.
    /// Without Select, Update or Delete it is SELECT * FROM the table.
    /// </summary>
    public sealed class SqliteTableQuery<T>
    {
        /// <summary>
        /// Built once per closed type T and shared by all its queries; it gives the table name and
        /// the columns the translator resolves.
        /// </summary>
        private static readonly SQLite.TableMapping Mapping = new SQLite.TableMapping(typeof(T));

        private readonly List<string> _conditions = new List<string>();
        private readonly List<string> _groupBy = new List<string>();
        private readonly List<string> _orderBy = new List<string>();
        private string _selectList;
        private string _setList;
        private bool _isDelete;

        public SqliteTableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            // Each call adds a condition, and ToString joins them with AND: two Where calls give
            // WHERE a AND b.
            _conditions.Add(SqliteExpressionTranslator.Translate(Mapping, predicate.Body));
            return this;
        }

        /// <summary>
        /// SELECT of one column (i => i.Id) or of named values (p => new X { Name = p.Column }).
        /// </summary>
        public SqliteTableQuery<T> Select<TResult>(Expression<Func<T, TResult>> selector)
        {
            // A later Select replaces an earlier one.
            _selectList = SqliteExpressionTranslator.TranslateSelectList(Mapping, selector.Body);
            return this;
        }

        /// <summary>
        /// SELECT of named values into the rows of TResult: Select&lt;T, TResult&gt;(u => new { Name = u.Column, Count = u.Count() }).
        /// </summary>
        public SqliteTableQuery<T> Select<TTable, TResult>(Expression<Func<TTable, object>> selector)
        {
            // The columns are looked up in T's table, whatever TTable names.
            _selectList = SqliteExpressionTranslator.TranslateSelectList(Mapping, selector.Body);
            return this;
        }

        public SqliteTableQuery<T> GroupBy<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            _groupBy.Add(SqliteExpressionTranslator.Translate(Mapping, keySelector.Body));
            return this;
        }

        public SqliteTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            // The keys sort in the order of the calls.
            _orderBy.Add(SqliteExpressionTranslator.Translate(Mapping, keySelector.Body) + " DESC");
            return this;
        }

        /// <summary>
        /// UPDATE of the columns set in new T { Column = value, ... }; the rows are chosen by Where.
        /// </summary>
        public SqliteTableQuery<T> Update(Expression<Func<T, T>> setter)
        {
            _setList = SqliteExpressionTranslator.TranslateSetList(Mapping, setter.Body);
            return this;
        }

        /// <summary>
        /// DELETE of the rows chosen by Where.
        /// </summary>
        public SqliteTableQuery<T> Delete()
        {
            _isDelete = true;
            return this;
        }

        public override string ToString()
        {
            StringBuilder sql = new StringBuilder();
            string table = "[" + Mapping.TableName + "]";
            // Delete wins over Update, and Update over Select, whatever order they were called in.
            if (_isDelete)
            {
                sql.Append("DELETE FROM ").Append(table);
            }
            else if (_setList != null)
            {
                sql.Append("UPDATE ").Append(table).Append(" SET ").Append(_setList);
            }
            else
            {
                sql.Append("SELECT ").Append(_selectList ?? "*").Append(" FROM ").Append(table);
            }
            // Without a Where, an UPDATE or DELETE reaches every row of the table.
            if (_conditions.Count > 0)
            {
                sql.Append(" WHERE ").Append(string.Join(" AND ", _conditions));
            }
            // GROUP BY and ORDER BY are left out of UPDATE and DELETE.
            if (!_isDelete && _setList == null)
            {
                if (_groupBy.Count > 0)
                {
                    sql.Append(" GROUP BY ").Append(string.Join(", ", _groupBy));
                }
                if (_orderBy.Count > 0)
                {
                    sql.Append(" ORDER BY ").Append(string.Join(", ", _orderBy));
                }
            }
            return sql.ToString();
        }
    }
}
