// Stand-in of the platform's search criteria (Welririx.Core.Data), evaluated on the property paths of the store's components.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Welririx.Core.Business;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator { Equals, NotEquals, Like, IsNULL, LessThanOrEqual, GreaterThanOrEqual }

	public enum Concatinator { Nothing, And, Or }

	public abstract class IDOperative
	{
		public object Value { get; internal set; }

		// How this criterion joins the ones before it.
		internal Concatinator Concatinator { get; set; }

		internal abstract bool Evaluate(BusinessComponent component);
	}

	public class IDOperativeByCommonID : IDOperative
	{
		public IDOperativeByCommonID(string productFamily, string path, ComparisonOperator comparison, object value)
		{
			Path = path;
			Comparison = comparison;
			Value = value;
			Concatinator = Concatinator.And;
		}

		private string Path { get; set; }
		private ComparisonOperator Comparison { get; set; }

		internal override bool Evaluate(BusinessComponent component)
		{
			string path = Path.StartsWith(component.Entity + ".") ? Path.Substring(component.Entity.Length + 1) : Path;
			object field = BusinessComponent.GetPath(component, path);
			switch (Comparison)
			{
				case ComparisonOperator.IsNULL:
					return field == null || Converter.CastToString(field).Length == 0;
				case ComparisonOperator.Equals:
					return BusinessComponent.Equal(field, BusinessComponent.ConvertTo(Value, field == null ? typeof(string) : field.GetType()));
				case ComparisonOperator.NotEquals:
					return !BusinessComponent.Equal(field, BusinessComponent.ConvertTo(Value, field == null ? typeof(string) : field.GetType()));
				case ComparisonOperator.Like:
					string pattern = "^" + Regex.Escape(Converter.CastToString(Value)).Replace("%", ".*").Replace("_", ".") + "$";
					return Regex.IsMatch(Converter.CastToString(field), pattern, RegexOptions.IgnoreCase);
				default:
					if (field == null || Value == null) return false;
					int order = ((IComparable)field).CompareTo(BusinessComponent.ConvertTo(Value, field.GetType()));
					return Comparison == ComparisonOperator.LessThanOrEqual ? order <= 0 : order >= 0;
			}
		}
	}

	// A group of criteria joined among themselves by the first concatenator, and to the criteria before it by the second.
	public class IDOpNestCollection : IDOperative
	{
		private readonly DBOperativeCollection m_inner;
		private readonly Concatinator m_innerConcatinator;

		public IDOpNestCollection(DBOperativeCollection inner, Concatinator innerConcatinator, Concatinator outerConcatinator)
		{
			m_inner = inner;
			m_innerConcatinator = innerConcatinator;
			Concatinator = outerConcatinator;
		}

		internal override bool Evaluate(BusinessComponent component)
		{
			return m_inner.Evaluate(component, m_innerConcatinator);
		}
	}

	public class DBOperativeCollection : List<IDOperative>
	{
		internal bool Evaluate(BusinessComponent component, Concatinator joiner = Concatinator.Nothing)
		{
			bool result = true;
			for (int i = 0; i < Count; i++)
			{
				bool value = this[i].Evaluate(component);
				Concatinator join = joiner != Concatinator.Nothing ? joiner : this[i].Concatinator;
				result = i == 0 ? value : (join == Concatinator.Or ? result || value : result && value);
			}
			return result;
		}

		// The records that match what is set on the example component and meet the criteria, as a table of their fields
		// and of their components' fields.
		internal DataTable Search(BusinessComponent example)
		{
			Type componentType = example.GetType();
			string[] set = example.SetProperties();
			DataTable table = new DataTable(componentType.Name);
			var rows = new List<List<KeyValuePair<string, object>>>();
			foreach (Dictionary<string, object> record in Store.Records(componentType.Name).Values)
			{
				BusinessComponent component = (BusinessComponent)Activator.CreateInstance(componentType);
				component.Fill(record);
				if (example.Matches(record, set) && Evaluate(component)) rows.Add(component.Fields(componentType.Name + ".", true).ToList());
			}
			for (int i = 0; rows.Count > 0 && i < rows[0].Count; i++)
			{
				object sample = rows.Select(row => row[i].Value).FirstOrDefault(value => value != null);
				table.Columns.Add(rows[0][i].Key, sample == null ? typeof(string) : sample.GetType());
			}
			foreach (var row in rows)
				table.Rows.Add(row.Select(field => field.Value ?? DBNull.Value).ToArray());
			return table;
		}
	}
}
