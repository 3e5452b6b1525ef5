// Stand-in of the platform's search criteria (Welririx.Core.Data), evaluated on the property paths of the store's components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Data.Paging
{
	// A page of what a search found.
	public class DataTablePager : DataTable
	{
	}

	// The pages of tables that a query found.
	public class DataSetPager
	{
		public DataSetPager(params DataTablePager[] tables) { Tables = new List<DataTablePager>(tables); }

		public List<DataTablePager> Tables { get; private set; }
	}
}

namespace Welririx.Core.Data
{
	// The callers spell some operators several ways: each spelling is the same operator.
	public enum ComparisonOperator
	{
		Equals, Equal = Equals, EqualTo = Equals, EqualsTo = Equals, IsEqualTo = Equals,
		NotEquals, Like, NotIn, NOTIN = NotIn,
		IsNULL, IsNull = IsNULL, First = IsNULL,
		LessThanOrEqual, LessThanOrEqualTo = LessThanOrEqual, IsLessThanOrEqualTo = LessThanOrEqual,
		StartingWith, GreaterThanOrEqual, Contains, GreaterThanOrEqualTo = GreaterThanOrEqual, FirstGreaterEqual = GreaterThanOrEqual,
		IsGreaterThan
	}

	public enum Concatinator { Nothing, And, Or, AND = And, OR = Or }

	public enum UnionType { Union, UNION = Union }

	public class ProductFamilyAndTable
	{
		public string sProductFamily;
		public string sTable;
	}

	// A column of the database (an order-by), and the base of every criterion.
	public class IDOperative
	{
		public IDOperative(string productFamily, string column)
		{
			Column = column;
			ProductFamilyAndTableArray = new List<ProductFamilyAndTable> { new ProductFamilyAndTable { sProductFamily = productFamily, sTable = column.Split('.')[0] } };
			Concatinator = Concatinator.And;
		}

		public object Value { get; internal set; }
		public List<ProductFamilyAndTable> ProductFamilyAndTableArray { get; private set; }
		internal string Column { get; private set; }

		// How this criterion joins the ones before it.
		internal Concatinator Concatinator { get; set; }

		internal virtual bool Evaluate(BusinessComponent component, Dictionary<string, object> row) { return true; }

		// The paths below the component that the criterion reads.
		internal virtual IEnumerable<string> Paths(BusinessComponent component) { return new string[0]; }
	}

	public class IDOperativeByCommonID : IDOperative
	{
		// A column the search returns, which no record fails.
		public IDOperativeByCommonID(string productFamily, string path) : base(productFamily, path)
		{
			Comparison = ComparisonOperator.IsNULL;
			Selected = true;
		}

		private bool Selected { get; set; }

		public IDOperativeByCommonID(string productFamily, string path, ComparisonOperator comparison, object value) : base(productFamily, path)
		{
			Comparison = comparison;
			Value = value;
		}

		private ComparisonOperator Comparison { get; set; }

		internal override IEnumerable<string> Paths(BusinessComponent component)
		{
			return Selected ? new string[0] : new[] { Column.StartsWith(component.Entity + ".") ? Column.Substring(component.Entity.Length + 1) : Column };
		}

		// A path through a collection (Applicants.ApplicantType) holds the value of the item that the row of the join
		// binds to the collection, or else the values of each of its items: the criterion holds where one of them meets
		// it; NotEquals and NotIn where none is excluded.
		internal override bool Evaluate(BusinessComponent component, Dictionary<string, object> row)
		{
			if (Selected) return true;
			List<object> fields = Values(component, Paths(component).First().Split('.'), 0, row).ToList();
			if (Comparison == ComparisonOperator.IsNULL) return fields.Count == 0 || fields.Any(f => Converter.CastToString(f).Length == 0);
			if (Comparison == ComparisonOperator.NotEquals || Comparison == ComparisonOperator.NotIn) return fields.All(Holds);
			return fields.Any(Holds);
		}

		private bool Holds(object field)
		{
			switch (Comparison)
			{
				case ComparisonOperator.Equals:
					return BusinessComponent.Equal(field, BusinessComponent.ConvertTo(Value, field == null ? typeof(string) : field.GetType()));
				case ComparisonOperator.NotEquals:
					return !BusinessComponent.Equal(field, BusinessComponent.ConvertTo(Value, field == null ? typeof(string) : field.GetType()));
				case ComparisonOperator.NotIn:
					return !((IEnumerable)Value).Cast<object>().Any(value => BusinessComponent.Equal(field, value));
				case ComparisonOperator.Contains:
					return Converter.CastToString(field).IndexOf(Converter.CastToString(Value), StringComparison.OrdinalIgnoreCase) >= 0;
				case ComparisonOperator.Like:
				case ComparisonOperator.StartingWith:
					string pattern = "^" + Regex.Escape(Converter.CastToString(Value)).Replace("%", ".*").Replace("_", ".") + (Comparison == ComparisonOperator.Like ? "$" : "");
					return Regex.IsMatch(Converter.CastToString(field), pattern, RegexOptions.IgnoreCase);
				default:
					if (field == null || Value == null) return false;
					int order = ((IComparable)field).CompareTo(BusinessComponent.ConvertTo(Value, field.GetType()));
					return Comparison == ComparisonOperator.LessThanOrEqual ? order <= 0 : Comparison == ComparisonOperator.IsGreaterThan ? order > 0 : order >= 0;
			}
		}

		private static IEnumerable<object> Values(object owner, string[] names, int index, Dictionary<string, object> row)
		{
			// a component at the end of the path stands for its key (none where it has none)
			if (index == names.Length && owner is BusinessComponent) return new[] { ((BusinessComponent)owner).KeyValue == 0 ? null : (object)((BusinessComponent)owner).KeyValue };
			if (index == names.Length) return new[] { BusinessComponent.NullDate(owner) };
			object bound;
			if (owner is IEnumerable && !(owner is string) && row != null && row.TryGetValue(string.Join(".", names.Take(index)), out bound))
				return bound == null ? new object[0] : Values(bound, names, index, null);
			if (owner is IEnumerable && !(owner is string)) return ((IEnumerable)owner).Cast<object>().SelectMany(item => Values(item, names, index, null));
			if (owner == null) return new object[0];
			PropertyInfo property = BusinessComponent.Property(owner.GetType(), names[index]) ?? owner.GetType().GetProperty(names[index]);
			if (property == null) throw new ArgumentException("No property " + names[index] + " in " + owner.GetType().Name);
			return Values(property.GetValue(owner), names, index + 1, row);
		}

		// The path of the first collection that the path goes through, or null.
		internal static string CollectionPath(object owner, string path)
		{
			string[] names = path.Split('.');
			for (int index = 0; owner != null && index < names.Length; index++)
			{
				PropertyInfo property = BusinessComponent.Property(owner.GetType(), names[index]) ?? owner.GetType().GetProperty(names[index]);
				owner = property == null ? null : property.GetValue(owner);
				if (owner is IEnumerable && !(owner is string)) return string.Join(".", names.Take(index + 1));
			}
			return null;
		}
	}

	// A group of criteria joined among themselves by the first concatenator (Nothing: each by its own), and to the
	// criteria before it by the second.
	public class IDOpNestCollection : IDOperative
	{
		private readonly DBOperativeCollection m_inner;
		private readonly Concatinator m_innerConcatinator;

		public IDOpNestCollection(DBOperativeCollection inner, Concatinator innerConcatinator, Concatinator outerConcatinator) : base("", "")
		{
			m_inner = inner;
			m_innerConcatinator = innerConcatinator;
			Concatinator = outerConcatinator;
		}

		internal override bool Evaluate(BusinessComponent component, Dictionary<string, object> row)
		{
			return m_inner.Evaluate(component, m_innerConcatinator, row);
		}

		internal override IEnumerable<string> Paths(BusinessComponent component) { return m_inner.SelectMany(criterion => criterion.Paths(component)); }
	}

	// The tables of a query and its order; the store's components reach their related records through their paths,
	// so a table needs no join.
	public class SqlBuilder
	{
		public SqlBuilder(string provider) { }

		internal string OrderBy { get; private set; }

		public void AddTableToQuery(string productFamily, string path) { }

		public void AddOrderBy(IDOperative column) { OrderBy = column.Column.Substring(column.Column.IndexOf('.') + 1); }

		// The table searched, its columns and its criteria.
		internal string Table { get; set; }
		public DBOperativeCollection SelectOperatives { get; private set; }
		public DBOperativeCollection WhereOperatives { get; private set; }

		public void InitializeQuery()
		{
			SelectOperatives = new DBOperativeCollection();
			WhereOperatives = new DBOperativeCollection();
		}

		// The records of the table that meet the criteria.
		public Result ExecuteSql(ref DataSetPager found)
		{
			Type type = typeof(Store).Assembly.GetTypes().First(t => t.Name == Table && typeof(BusinessComponent).IsAssignableFrom(t));
			found = new DataSetPager(DBOperativeCollection.Search((BusinessComponent)Activator.CreateInstance(type), new[] { WhereOperatives }, OrderBy));
			return Result.Success;
		}
	}

	// Marks a stand-in component's property (or a field of the component it holds) with the name of its database column,
	// where the callers read that name.
	[AttributeUsage(AttributeTargets.Property)]
	internal class DBColumnAttribute : Attribute
	{
		public DBColumnAttribute(string name, string field = "")
		{
			Name = name;
			Field = field;
		}

		public string Name { get; private set; }
		public string Field { get; private set; }
	}

	public class DBOperativeCollection : GenericCollection<IDOperative>
	{
		// A group of criteria, joined to the ones before it by And.
		public void Add(DBOperativeCollection group) { Add(new IDOpNestCollection(group, Concatinator.Nothing, Concatinator.And)); }

		// A component meets the criteria where a row of the join does: the criteria through one collection are met by one
		// item of it together (one applicant, one site), as the server's search joins the tables.
		internal bool Evaluate(BusinessComponent component)
		{
			var rows = new List<Dictionary<string, object>> { new Dictionary<string, object>() };
			foreach (string path in this.SelectMany(criterion => criterion.Paths(component)).Select(path => IDOperativeByCommonID.CollectionPath(component, path)).Where(path => path != null).Distinct())
			{
				// an empty collection joins as no item
				List<object> items = ((IEnumerable)BusinessComponent.GetPath(component, path)).Cast<object>().DefaultIfEmpty(null).ToList();
				rows = rows.SelectMany(row => items.Select(item => new Dictionary<string, object>(row) { { path, item } })).ToList();
			}
			return rows.Any(row => Evaluate(component, Concatinator.Nothing, row));
		}

		internal bool Evaluate(BusinessComponent component, Concatinator joiner, Dictionary<string, object> row)
		{
			bool result = true;
			for (int i = 0; i < Count; i++)
			{
				bool value = this[i].Evaluate(component, row);
				Concatinator join = joiner != Concatinator.Nothing ? joiner : this[i].Concatinator;
				result = i == 0 ? value : (join == Concatinator.Or ? result || value : result && value);
			}
			return result;
		}

		internal DataTablePager Search(BusinessComponent example) { return Search(example, new[] { this }, null); }

		// The records that match what is set on the example component and meet one of the groups of criteria (a union),
		// once each, as a table of their fields and of their components' fields: a column is named by its database column
		// where the stand-in knows one, else by its path, and its caption is its path.
		internal static DataTablePager Search(BusinessComponent example, IEnumerable<DBOperativeCollection> union, string orderBy)
		{
			Type componentType = example.GetType();
			string[] set = example.SetProperties();
			var found = new List<BusinessComponent>();
			foreach (Dictionary<string, object> record in Store.Records(componentType.Name).Values)
			{
				BusinessComponent component = (BusinessComponent)Activator.CreateInstance(componentType);
				component.Fill(record);
				if (example.Matches(record, set) && union.Any(wheres => wheres.Evaluate(component))) found.Add(component);
			}
			return Table(found, componentType.Name + ".", orderBy);
		}

		// The components' fields and their components' fields as a table, each column named by its path under the prefix.
		internal static DataTablePager Table(List<BusinessComponent> components, string prefix, string orderBy = null)
		{
			DataTablePager table = new DataTablePager();
			if (components.Count == 0) return table;
			Type componentType = components[0].GetType();
			var rows = components.Select(component => component.Fields(prefix, true).ToList()).ToList();
			for (int i = 0; rows.Count > 0 && i < rows[0].Count; i++)
			{
				object sample = rows.Select(row => row[i].Value).FirstOrDefault(value => value != null);
				if (sample is Enum) sample = Converter.CastToString(sample);
				string path = rows[0][i].Key;
				// a database column that two components share (a parent and a child application) is named by its path
				string name = ColumnName(componentType, path.Substring(prefix.Length));
				table.Columns.Add(name == null || table.Columns.Contains(name) ? path : name, sample == null ? typeof(string) : sample.GetType()).Caption = path;
			}
			if (orderBy != null && table.Columns.Contains(orderBy))
			{
				int index = table.Columns.IndexOf(orderBy);
				rows = rows.OrderBy(row => row[index].Value).ToList();
			}
			foreach (var row in rows)
				table.Rows.Add(row.Select(field => field.Value is Enum ? Converter.CastToString(field.Value) : field.Value ?? DBNull.Value).ToArray());
			return table;
		}

		// The database column of a path where the stand-in knows one.
		private static string ColumnName(Type type, string path)
		{
			string[] names = path.Split('.');
			for (int i = 0; i < names.Length; i++)
			{
				PropertyInfo property = BusinessComponent.Property(type, names[i]);
				DBColumnAttribute column = property.GetCustomAttribute<DBColumnAttribute>();
				if (column != null && column.Field == string.Join(".", names.Skip(i + 1))) return column.Name;
				type = BusinessComponent.ComponentType(property.PropertyType) ?? property.PropertyType;
			}
			return null;
		}
	}
}
