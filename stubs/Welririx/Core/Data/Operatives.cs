// Stand-in for the Welririx platform (not the real product): query operatives (conditions, nests, free-form SQL).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Welririx.Core.Data
{
    /// <summary>Comparison of a common ID with a value; every spelling the module uses is a member or an alias.</summary>
    public enum ComparisonOperator
    {
        Equal,
        Equals = Equal,
        EqualTo = Equal,
        EqualsTo = Equal,
        EQ = Equal,
        ISEQUALTO = Equal,
        NotEqual,
        DoesNotEqual = NotEqual,
        LessThan,
        LessThanEqual,
        LessEqual = LessThanEqual,
        LTE = LessThanEqual,
        GreaterThan,
        Greater = GreaterThan,
        GT = GreaterThan,
        GreaterThanEqual,
        Like,
        LIKE = Like,
        StartsWith,
        InArray,
        NotIn,
        IsNull,
        ISNULL = IsNull,
        NULL = IsNull
    }

    /// <summary>How operatives are joined: And/AND/NONE join with AND, Or/OR/Union with OR.</summary>
    public enum Concatinator
    {
        NONE,
        And,
        AND = And,
        Or,
        OR = Or,
        Union
    }

    public enum DataType
    {
        String,
        Int,
        Decimal,
        Date,
        DateTime,
        Bool
    }

    /// <summary>Base of all operatives; on its own (application, table) it puts a table into the query under its own name.</summary>
    public class IDOperative
    {
        protected IDOperative()
        {
        }

        public IDOperative(string application, string table)
        {
            Application = application;
            Table = table;
        }

        public string Application { get; set; }

        public string Table { get; }

        public object Value { get; set; }
    }

    /// <summary>A common-ID path ("Inspection.LicenseApplication.LicenseNumber"), with or without a comparison.</summary>
    public class IDOperativeByCommonID : IDOperative
    {
        public IDOperativeByCommonID(string application, string commonId)
        {
            Application = application;
            QualifiedCommonID = commonId;
        }

        public IDOperativeByCommonID(string application, string commonId, ComparisonOperator op)
            : this(application, commonId)
        {
            Operator = op;
        }

        public IDOperativeByCommonID(string application, string commonId, ComparisonOperator op, object value)
            : this(application, commonId, op)
        {
            Value = value;
        }

        public string QualifiedCommonID { get; set; }

        /// <summary>Null for a bare column reference (select list, order).</summary>
        public ComparisonOperator? Operator { get; set; }
    }

    /// <summary>
    /// A group of operatives. Every caller passes one Or-type joiner (Or, OR, Union) and one And-type
    /// (And, AND, NONE), in either order, and means the same by both orders: the Or-type one joins the
    /// members, the And-type one joins the nest to what precedes it (e.g. (Or, And) in the to-do list and
    /// (AND, OR) in the result-code popup both give "... AND (a OR b)"). Two And-types join all with AND,
    /// two Or-types all with OR.
    /// </summary>
    public class IDOpNestCollection : IDOperative
    {
        public IDOpNestCollection(DBOperativeCollection inner, Concatinator first, Concatinator second)
        {
            Operatives = inner ?? new DBOperativeCollection();
            bool a = IsOr(first), b = IsOr(second);
            InnerJoin = a || b ? Concatinator.Or : Concatinator.And;
            OuterJoin = a && b ? Concatinator.Or : Concatinator.And;
        }

        internal static bool IsOr(Concatinator c)
        {
            return c == Concatinator.Or || c == Concatinator.Union;
        }

        public DBOperativeCollection Operatives { get; }

        /// <summary>Joiner between the members (Or or And).</summary>
        public Concatinator InnerJoin { get; }

        /// <summary>Joiner of the nest to what precedes it (Or or And).</summary>
        public Concatinator OuterJoin { get; }
    }

    /// <summary>A condition given as SQL text, used as given.</summary>
    public class IDOpFreeForm : IDOperative
    {
        public IDOpFreeForm(string sql)
        {
            Sql = sql;
        }

        public string Sql { get; }
    }

    /// <summary>Base-table column = value (child collections of a component).</summary>
    internal class IDOpColumn : IDOperative
    {
        public IDOpColumn(string column, object value)
        {
            Column = column;
            Value = value;
        }

        public string Column { get; }
    }

    public class DBOperativeCollection : IEnumerable<IDOperative>
    {
        private readonly List<IDOperative> m_Items = new List<IDOperative>();

        public int Count
        {
            get { return m_Items.Count; }
        }

        public IDOperative this[int i]
        {
            get { return m_Items[i]; }
        }

        public void Add(IDOperative op)
        {
            m_Items.Add(op);
        }

        /// <summary>A condition on a component path, e.g. (IInspection o) => o.LicenseApplication.GracePeriodExpireDate > today.</summary>
        public void Add<T>(Expression<Func<T, bool>> predicate)
        {
            Expression body = Strip(predicate.Body);
            BinaryExpression b = body as BinaryExpression;
            if (b == null)
            {
                throw new NotSupportedException("Only comparisons are supported: " + predicate);
            }
            ComparisonOperator op;
            switch (b.NodeType)
            {
                case ExpressionType.Equal: op = ComparisonOperator.Equal; break;
                case ExpressionType.NotEqual: op = ComparisonOperator.NotEqual; break;
                case ExpressionType.LessThan: op = ComparisonOperator.LessThan; break;
                case ExpressionType.LessThanOrEqual: op = ComparisonOperator.LessThanEqual; break;
                case ExpressionType.GreaterThan: op = ComparisonOperator.GreaterThan; break;
                case ExpressionType.GreaterThanOrEqual: op = ComparisonOperator.GreaterThanEqual; break;
                default: throw new NotSupportedException("Operator " + b.NodeType + " is not supported");
            }
            Expression member = b.Left, other = b.Right;
            string path = MemberPath(member);
            if (path == null)
            {
                member = b.Right;
                other = b.Left;
                path = MemberPath(member);
                if (op == ComparisonOperator.LessThan) op = ComparisonOperator.GreaterThan;
                else if (op == ComparisonOperator.GreaterThan) op = ComparisonOperator.LessThan;
                else if (op == ComparisonOperator.LessThanEqual) op = ComparisonOperator.GreaterThanEqual;
                else if (op == ComparisonOperator.GreaterThanEqual) op = ComparisonOperator.LessThanEqual;
            }
            if (path == null)
            {
                throw new NotSupportedException("No member path on the lambda parameter: " + predicate);
            }
            object value = Expression.Lambda<Func<object>>(Expression.Convert(other, typeof(object))).Compile()();
            MapComponent c = CommonIdMap.ComponentFor(typeof(T));
            if (value == null && op == ComparisonOperator.Equal) op = ComparisonOperator.IsNull;
            m_Items.Add(new IDOperativeByCommonID(c.Application, c.Id + "." + path, op, value));
        }

        private static Expression Strip(Expression e)
        {
            while (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked)
            {
                e = ((UnaryExpression)e).Operand;
            }
            return e;
        }

        private static string MemberPath(Expression e)
        {
            e = Strip(e);
            string path = null;
            while (e is MemberExpression m)
            {
                path = path == null ? m.Member.Name : m.Member.Name + "." + path;
                e = Strip(m.Expression);
            }
            return e is ParameterExpression && path != null ? path : null;
        }

        public void RemoveAt(int i)
        {
            m_Items.RemoveAt(i);
        }

        public IEnumerator<IDOperative> GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }
    }
}
