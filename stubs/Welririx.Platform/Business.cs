// Stand-in of the application server's component layer: business components over one in-memory store per run,
// filled at start from the seed data file shipped with the stand-in (seed.xml).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Welririx.Host")]

namespace Welririx.Core.Business
{
	// The records of each component type by key; a record's first attribute in the seed is its key.
	public static class Store
	{
		private static Dictionary<string, SortedDictionary<int, Dictionary<string, object>>> s_tables;

		public static SortedDictionary<int, Dictionary<string, object>> Records(string entity)
		{
			if (s_tables == null) Reset();
			SortedDictionary<int, Dictionary<string, object>> table;
			if (!s_tables.TryGetValue(entity, out table))
				s_tables[entity] = table = new SortedDictionary<int, Dictionary<string, object>>();
			return table;
		}

		// Empties the store and fills it again from the seed data.
		public static void Reset()
		{
			s_tables = new Dictionary<string, SortedDictionary<int, Dictionary<string, object>>>();
			XmlDocument seed = new XmlDocument();
			using (var stream = typeof(Store).Assembly.GetManifestResourceStream("seed.xml"))
				seed.Load(stream);
			foreach (XmlElement element in seed.DocumentElement.ChildNodes.OfType<XmlElement>())
			{
				var record = new Dictionary<string, object>();
				foreach (XmlAttribute attribute in element.Attributes)
					record[attribute.Name] = attribute.Value;
				Records(element.Name)[int.Parse(element.Attributes[0].Value)] = record;
			}
		}

		private static Dictionary<string, SortedDictionary<int, Dictionary<string, object>>> s_before;

		// A transaction keeps a copy of the store to go back to.
		public static Result Begin()
		{
			if (s_tables == null) Reset();
			s_before = s_tables.ToDictionary(t => t.Key, t => new SortedDictionary<int, Dictionary<string, object>>(
				t.Value.ToDictionary(r => r.Key, r => new Dictionary<string, object>(r.Value))));
			return Result.Success;
		}

		public static Result Commit()
		{
			s_before = null;
			return Result.Success;
		}

		public static Result RollBack()
		{
			if (s_before != null) s_tables = s_before;
			s_before = null;
			return Result.Success;
		}

		public static int NextKey(string entity)
		{
			var table = Records(entity);
			return table.Count == 0 ? 2 : table.Keys.Max() + 1;
		}
	}

	// The components of an applet, each by its id.
	public class ComponentList : IEnumerable<object>
	{
		private readonly List<KeyValuePair<string, object>> m_items = new List<KeyValuePair<string, object>>();

		// A new component of that moniker.
		public void Add(string moniker, string id)
		{
			Add(ServerApplication.NewComponent(moniker, null, null), id);
		}

		public void Add(object component, string id)
		{
			m_items.RemoveAll(item => item.Key == id);
			m_items.Add(new KeyValuePair<string, object>(id, component));
		}

		// An entry for that id, its component to come.
		public void Add(string id) { Add((object)null, id); }

		public void Add(string id, IComponent component) { Add((object)component, id); }

		public void Remove(object component, string id) { RemoveByID(id); }

		public void RemoveByID(string id) { m_items.RemoveAll(item => item.Key == id); }

		public void Clear() { m_items.Clear(); }

		public object GetByID(string id)
		{
			foreach (KeyValuePair<string, object> item in m_items)
				if (item.Key == id) return item.Value;
			return null;
		}

		public T GetById<T>(string id) { return (T)GetByID(id); }

		public int Count { get { return m_items.Count; } }

		// The components by their ids, in the order added.
		public IDictionaryEnumerator GetEnumerator()
		{
			System.Collections.Specialized.OrderedDictionary items = new System.Collections.Specialized.OrderedDictionary();
			foreach (KeyValuePair<string, object> item in m_items) items[item.Key] = item.Value;
			return items.GetEnumerator();
		}

		// As a sequence (LINQ, a typed query) the list is its components.
		IEnumerator<object> IEnumerable<object>.GetEnumerator() { return m_items.Select(item => item.Value).GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return m_items.Select(item => item.Value).GetEnumerator(); }
	}

	public interface IReadOnlyComponent
	{
		bool IsLoaded { get; }
		object PrimaryKey { get; set; }
		Result Load();
		Result LoadByKey();
		Result LoadByID();
		Result Clear();
	}

	public interface IComponent : IReadOnlyComponent
	{
		Result Load(Welririx.Core.Data.DBOperativeCollection wheres);
		Result BeginTransaction(string name);
		Result CommitTransaction(string name);
		Result RollBackTransaction(string name);
	}

	// A component is a record of the store: its scalar properties are the record's fields, a property that holds
	// another component keeps that component's key. Its key is the int property <Entity>Key, else the first int ...Key.
	// A component of an agency's own, added to a component of the server.
	public interface IEnhancedComponent : IComponent
	{
	}

	// The base of the server's components: the components an agency adds to one are its children.
	public abstract class Component
	{
		public Hashtable Children { get { return new Hashtable(); } }

		public Result RemoveAgencyChildren() { return Result.Success; }

		// No value: an empty text, a zero, the earliest date.
		public static bool IsEmptyValue(object value) { return !BusinessComponent.IsSet(value); }
	}

	public abstract class BusinessComponent : Component, IComponent
	{
		// A new component's text is empty, and each component it holds is new.
		protected BusinessComponent()
		{
			foreach (PropertyInfo property in Properties(GetType()))
				if (ComponentType(property.PropertyType) != null)
					property.SetValue(this, Activator.CreateInstance(ComponentType(property.PropertyType)));
				else if (property.PropertyType == typeof(string))
					property.SetValue(this, "");
		}

		public bool IsLoaded { get; private set; }

		public object PrimaryKey { get { return KeyValue; } set { KeyValue = Converter.CastToInt(value); } }

		// The properties that identify a record besides its key (LoadByID).
		protected virtual string[] IdProperties { get { return new string[0]; } }

		internal virtual string Entity { get { return GetType().Name; } }

		// The entity of a component type.
		internal static string EntityOf(Type type) { return ((BusinessComponent)Activator.CreateInstance(type)).Entity; }

		internal int KeyValue
		{
			get { PropertyInfo key = KeyProperty(GetType()); return key == null ? 0 : (int)key.GetValue(this); }
			set { KeyProperty(GetType()).SetValue(this, value); }
		}

		// A component given no key but its id is loaded by its id.
		public virtual Result LoadByKey()
		{
			if (KeyValue == 0 && IdProperties.Length > 0 && IdProperties.All(name => IsSet(Property(GetType(), name).GetValue(this)))) return LoadByID();
			Dictionary<string, object> record;
			if (!Store.Records(Entity).TryGetValue(KeyValue, out record)) return Result.NoDataFound;
			Fill(record);
			return Result.Success;
		}

		public virtual Result LoadByID() { return LoadFirst(IdProperties); }

		// Loads the record of the id the component holds (what the user typed wins over a key loaded before), else the
		// first record that matches every property set on the component.
		public virtual Result Load()
		{
			bool hasId = IdProperties.Length > 0 && IdProperties.All(name => IsSet(Property(GetType(), name).GetValue(this)));
			string[] given = hasId ? IdProperties : SetProperties();
			// nothing given finds nothing
			return given.Length == 0 ? Result.NoDataFound : LoadFirst(given);
		}

		// Loads the first record that meets the criteria.
		public Result Load(Welririx.Core.Data.DBOperativeCollection wheres)
		{
			foreach (Dictionary<string, object> record in Store.Records(Entity).Values)
			{
				BusinessComponent candidate = (BusinessComponent)Activator.CreateInstance(GetType());
				candidate.Fill(record);
				if (!wheres.Evaluate(candidate)) continue;
				Fill(record);
				return Result.Success;
			}
			return Result.NoDataFound;
		}

		// Removes the component's record from the store.
		protected internal Result Delete()
		{
			IsLoaded = false;
			return Store.Records(Entity).Remove(KeyValue) ? Result.Success : Result.NoDataFound;
		}

		// The records of a collection that belong to this component: those whose <Entity>Key (or the filter named) holds
		// this component's key (or the value given).
		protected T Children<T>(string filter = null, object value = null) where T : new()
		{
			T children = new T();
			typeof(T).GetProperty(filter ?? Entity + "Key").SetValue(children, value ?? KeyValue);
			if (IsSet(value ?? KeyValue)) typeof(T).GetMethod("Load", Type.EmptyTypes).Invoke(children, null);
			return children;
		}

		public Result BeginTransaction(string name) { return Store.Begin(); }
		public Result CommitTransaction(string name) { return Store.Commit(); }
		public Result RollBackTransaction(string name) { return Store.RollBack(); }

		public virtual Result Save()
		{
			if (KeyValue == 0) KeyValue = Store.NextKey(Entity);
			Store.Records(Entity)[KeyValue] = Record();
			IsLoaded = true;
			return Result.Success;
		}

		// The component's fields as the store keeps them.
		internal Dictionary<string, object> Record()
		{
			var record = new Dictionary<string, object>();
			foreach (PropertyInfo property in Properties(GetType()))
			{
				object value = property.GetValue(this);
				record[Name(property)] = value is BusinessComponent ? ((BusinessComponent)value).KeyValue : value;
			}
			return record;
		}

		public virtual Result Clear()
		{
			BusinessComponent empty = (BusinessComponent)Activator.CreateInstance(GetType());
			foreach (PropertyInfo property in Properties(GetType()))
				property.SetValue(this, property.GetValue(empty));
			IsLoaded = false;
			return Result.Success;
		}

		private Result LoadFirst(string[] properties)
		{
			foreach (Dictionary<string, object> record in Store.Records(Entity).Values)
				if (Matches(record, properties))
				{
					Fill(record);
					return Result.Success;
				}
			return Result.NoDataFound;
		}

		internal string[] SetProperties() { return Properties(GetType()).Where(p => IsSet(p.GetValue(this))).Select(Name).ToArray(); }

		internal bool Matches(Dictionary<string, object> record, string[] properties)
		{
			return properties.All(name => Matches(record, Property(GetType(), name), Property(GetType(), name).GetValue(this)));
		}

		internal void Fill(Dictionary<string, object> record)
		{
			foreach (PropertyInfo property in Properties(GetType()))
			{
				object value;
				record.TryGetValue(Name(property), out value);
				Type componentType = ComponentType(property.PropertyType);
				if (componentType != null)
				{
					BusinessComponent child = (BusinessComponent)Activator.CreateInstance(componentType);
					child.KeyValue = Converter.CastToInt(value);
					if (child.KeyValue != 0) child.LoadByKey();
					property.SetValue(this, child);
				}
				else
					property.SetValue(this, ConvertTo(value, property.PropertyType));
			}
			IsLoaded = true;
			Loaded();
		}

		// What a component keeps besides its fields (the collections it was changing) is dropped when it loads.
		protected virtual void Loaded() { }

		// True where the record's field holds the value: a component by its key where it has one, else by what is set on it.
		internal static bool Matches(Dictionary<string, object> record, PropertyInfo property, object value)
		{
			object field;
			record.TryGetValue(Name(property), out field);
			BusinessComponent child = value as BusinessComponent;
			if (child == null && ComponentType(property.PropertyType) != null)
				return Converter.CastToInt(field) == Converter.CastToInt(value);
			if (child == null)
				return Equal(ConvertTo(field, property.PropertyType), value);
			if (child.KeyValue != 0)
				return Converter.CastToInt(field) == child.KeyValue;
			Dictionary<string, object> childRecord;
			if (!Store.Records(child.Entity).TryGetValue(Converter.CastToInt(field), out childRecord)) return false;
			return child.Matches(childRecord, child.SetProperties());
		}

		internal static bool Equal(object left, object right)
		{
			if (left is string || right is string)
				return string.Equals(Converter.CastToString(left).Trim(), Converter.CastToString(right).Trim(), StringComparison.OrdinalIgnoreCase);
			return object.Equals(left, right);
		}

		// The database's empty date is the earliest one: it stands for no value.
		internal static object NullDate(object value) { return value is DateTime && (DateTime)value == DateTime.MinValue ? null : value; }

		internal static bool IsSet(object value)
		{
			if (value is BusinessComponent)
			{
				BusinessComponent child = (BusinessComponent)value;
				return child.KeyValue != 0 || Properties(child.GetType()).Any(p => IsSet(p.GetValue(child)));
			}
			return NullDate(value) != null && !(value is string && ((string)value).Length == 0) && !(value is bool && !(bool)value)
				&& !((value is int || value is decimal || value is double || value is Enum) && System.Convert.ToDecimal(value) == 0);
		}

		internal static object ConvertTo(object value, Type type)
		{
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			if (value == null || value is DBNull || (value is string && ((string)value).Length == 0 && target != typeof(string)))
				return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : (type == typeof(string) ? "" : null);
			if (target.IsInstanceOfType(value)) return value;
			if (target == typeof(DateTime)) return DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
			if (target.IsEnum) return Enum.Parse(target, value.ToString(), true);
			// the database keeps flags as Y and N
			if (target == typeof(bool) && value is string && ((string)value == "Y" || (string)value == "N")) return (string)value == "Y";
			return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
		}

		internal static IEnumerable<PropertyInfo> Properties(Type type)
		{
			return type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.Where(p => p.DeclaringType != typeof(BusinessComponent) && p.CanWrite && p.CanRead && p.GetIndexParameters().Length == 0
					&& (p.GetMethod.IsPublic || IsStoredExplicitly(p)))
				.OrderBy(p => p.MetadataToken);
		}

		// A field that the class implements explicitly (ApplicationType.ApplicationType), not one that stands for
		// another field under a second name.
		private static bool IsStoredExplicitly(PropertyInfo property)
		{
			return property.Name.Contains(".") && property.DeclaringType.GetField("<" + property.Name + ">k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic) != null;
		}

		// A property by its name, where the class implements it explicitly too (ApplicationType.ApplicationType).
		internal static PropertyInfo Property(Type type, string name)
		{
			return Properties(type).FirstOrDefault(p => Name(p) == name);
		}

		internal static string Name(PropertyInfo property) { return property.Name.Substring(property.Name.LastIndexOf('.') + 1); }

		internal static PropertyInfo KeyProperty(Type type)
		{
			return Property(type, type.Name + "Key") ?? Properties(type).FirstOrDefault(p => p.PropertyType == typeof(int) && p.Name.EndsWith("Key"));
		}

		// The stand-in class of a component property's type: the type itself, or for an interface IX the class X beside it.
		internal static Type ComponentType(Type type)
		{
			if (typeof(BusinessComponent).IsAssignableFrom(type)) return type;
			if (!type.IsInterface || !type.Name.StartsWith("I")) return null;
			Type found = type.Assembly.GetType(type.Namespace + "." + type.Name.Substring(1));
			return found != null && typeof(BusinessComponent).IsAssignableFrom(found) ? found : null;
		}

		// Reads a property path below a component ("ProcessState.Code").
		internal static object GetPath(object component, string path)
		{
			foreach (string name in path.Split('.'))
			{
				if (component == null) return null;
				PropertyInfo property = Property(component.GetType(), name) ?? component.GetType().GetProperty(name);
				if (property == null) throw new ArgumentException("No property " + name + " in " + component.GetType().Name);
				component = property.GetValue(component);
			}
			return component;
		}

		internal static void SetPath(object component, string path, object value)
		{
			int dot = path.LastIndexOf('.');
			object owner = dot < 0 ? component : GetPath(component, path.Substring(0, dot));
			if (owner == null) return;
			PropertyInfo property = Property(owner.GetType(), path.Substring(dot + 1));
			if (property == null) throw new ArgumentException("No property " + path);
			object converted = ConvertTo(value, property.PropertyType);
			// another id typed into a loaded component makes it stand for that id: its key is no longer known
			BusinessComponent loaded = owner as BusinessComponent;
			if (loaded != null && loaded.IdProperties.Contains(Name(property)) && !Equal(property.GetValue(owner), converted) && KeyProperty(owner.GetType()) != null)
				loaded.KeyValue = 0;
			property.SetValue(owner, converted);
		}

		// The component's fields as paths and values, a component property one level down.
		internal IEnumerable<KeyValuePair<string, object>> Fields(string prefix, bool expand)
		{
			foreach (PropertyInfo property in Properties(GetType()))
			{
				object value = property.GetValue(this);
				if (value is BusinessComponent && expand)
					foreach (var field in ((BusinessComponent)value).Fields(prefix + Name(property) + ".", false))
						yield return field;
				else if (!(value is BusinessComponent))
					yield return new KeyValuePair<string, object>(prefix + Name(property), NullDate(value));
			}
		}
	}

	public interface IComponentCollection : IEnumerable
	{
		int Count { get; }
		object this[int index] { get; }
		Result RemoveByKey(int key);
		Result Add(IComponent item);
		Result Clear();
	}

	// A collection of components of one type: Load takes the records that match the filter properties set on it. It is a
	// component too, which an applet keeps in its list.
	public abstract class ComponentCollection<T> : IComponentCollection, IComponent
	{
		private readonly ArrayList m_items = new ArrayList();

		public Result Load()
		{
			m_items.Clear();
			Type type = BusinessComponent.ComponentType(typeof(T));
			var filters = GetType().GetProperties().Where(p => p.DeclaringType == GetType() && p.CanRead && p.GetIndexParameters().Length == 0 && BusinessComponent.IsSet(p.GetValue(this))).ToList();
			foreach (Dictionary<string, object> record in Store.Records(BusinessComponent.EntityOf(type)).Values)
			{
				if (!filters.All(p => BusinessComponent.Matches(record, BusinessComponent.Property(type, p.Name), p.GetValue(this)))) continue;
				BusinessComponent item = (BusinessComponent)Activator.CreateInstance(type);
				item.Fill(record);
				m_items.Add(item);
			}
			return m_items.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		// The records that meet the criteria.
		public Result Load(Welririx.Core.Data.DBOperativeCollection wheres)
		{
			m_items.Clear();
			Type type = BusinessComponent.ComponentType(typeof(T));
			foreach (Dictionary<string, object> record in Store.Records(BusinessComponent.EntityOf(type)).Values)
			{
				BusinessComponent item = (BusinessComponent)Activator.CreateInstance(type);
				item.Fill(record);
				if (wheres.Evaluate(item)) m_items.Add(item);
			}
			return m_items.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		public object this[int index] { get { return m_items[index]; } }

		public Result Add(T item)
		{
			m_items.Add(item);
			return Result.Success;
		}

		Result IComponentCollection.Add(IComponent item) { return Add((T)item); }

		public Result Clear()
		{
			m_items.Clear();
			return Result.Success;
		}

		public bool IsLoaded { get { return m_items.Count > 0; } }
		public object PrimaryKey { get; set; }
		public Result LoadByKey() { return Load(); }
		public Result LoadByID() { return Load(); }

		public Result Remove(T item)
		{
			m_items.Remove(item);
			return Result.Success;
		}

		public Result RemoveAt(int index)
		{
			m_items.RemoveAt(index);
			return Result.Success;
		}

		// Adds new copies of the items of the other collection.
		public Result CopyFrom(IEnumerable source)
		{
			foreach (BusinessComponent item in source)
			{
				BusinessComponent copy = (BusinessComponent)Activator.CreateInstance(item.GetType());
				copy.Fill(item.Record());
				copy.KeyValue = 0;
				m_items.Add(copy);
			}
			return Result.Success;
		}

		public Result RemoveByKey(int key)
		{
			object item;
			return FindByKey(key, out item) ? Remove((T)item) : Result.NoDataFound;
		}

		public Result FindByKey(object key, ref T item)
		{
			object found;
			if (!FindByKey(key, out found)) return Result.NoDataFound;
			item = (T)found;
			return Result.Success;
		}

		private bool FindByKey(object key, out object item)
		{
			item = m_items.Cast<BusinessComponent>().FirstOrDefault(i => i.KeyValue == Converter.CastToInt(key));
			return item != null;
		}

		// A key for a new item that neither the store nor the collection holds yet.
		public int NextAvailableKey
		{
			get { return Math.Max(Store.NextKey(BusinessComponent.EntityOf(BusinessComponent.ComponentType(typeof(T)))), m_items.Cast<BusinessComponent>().Select(i => i.KeyValue + 1).DefaultIfEmpty(0).Max()); }
		}

		public Result BeginTransaction(string name) { return Store.Begin(); }
		public Result CommitTransaction(string name) { return Store.Commit(); }
		public Result RollBackTransaction(string name) { return Store.RollBack(); }

		public int Count { get { return m_items.Count; } }

		public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
	}

}

namespace Welririx.UI.Web
{
	public class BusObjPageItem
	{
		public BusObjPageItem(string page, string moniker, string id)
		{
			Moniker = moniker;
			ID = id;
		}

		public string Moniker { get; private set; }
		public string ID { get; private set; }
	}

	// The pages of an applet and the component that each one shows.
	public class BusObjPageCollection : ArrayList
	{
	}
}
