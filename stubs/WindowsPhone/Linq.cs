// Stand-in for SQL CE's LINQ to SQL: an "isostore:/name.sdf" database is a JSON file in the app's
// isolated storage holding each table's rows. Rows read are kept by primary key; inserted and
// changed rows are written on SubmitChanges.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Data.Linq.Mapping;

namespace System.Data.Linq.Mapping
{
    public enum AutoSync { Default, Always, Never, OnInsert, OnUpdate }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        /// <summary>
        /// Of the column settings, only IsPrimaryKey and IsDbGenerated are ever read here.
        /// CanBeNull, DbType and AutoSync are ignored, while LINQ to SQL uses them for the schema
        /// that CreateDatabase makes and for refreshing values after a submit.
        /// </summary>
        public bool CanBeNull { get; set; } = true;
        public bool IsDbGenerated { get; set; }
        public string DbType { get; set; }
        public AutoSync AutoSync { get; set; }
    }
}

namespace System.Data.Linq
{
    interface ITable
    {
        void Submit(JsonObject database);
    }

    public class DataContext : IDisposable
    {
        readonly string file;
        readonly List<ITable> tables = new List<ITable>();

        public DataContext(string fileOrConnection)
        {
            file = fileOrConnection.Substring(fileOrConnection.IndexOf("isostore:/", StringComparison.Ordinal) + "isostore:/".Length);
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(Table<>))
                {
                    ITable table = (ITable)Activator.CreateInstance(field.FieldType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { this }, null);
                    field.SetValue(this, table);
                    tables.Add(table);
                }
            }
        }

        public bool DatabaseExists()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return store.FileExists(file);
            }
        }

        public void CreateDatabase()
        {
            Write(new JsonObject());
        }

        public void SubmitChanges()
        {
            JsonObject database = Read();
            foreach (ITable table in tables)
            {
                table.Submit(database);
            }
            Write(database);
        }

        /// <summary>
        /// Dispose does nothing, since Read and Write open and close the store on each call; in
        /// LINQ to SQL, disposing releases the connection.
        /// </summary>
        public void Dispose()
        {
        }

        internal JsonObject Read()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(file))
                {
                    throw new InvalidOperationException("The database " + file + " does not exist.");
                }
                using (Stream stream = store.OpenFile(file, FileMode.Open, FileAccess.Read))
                {
                    return (JsonObject)JsonNode.Parse(stream);
                }
            }
        }

        void Write(JsonObject database)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.OpenFile(file, FileMode.Create, FileAccess.Write))
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
            {
                database.WriteTo(writer);
            }
        }
    }

    /// <summary>
    /// This table is only IEnumerable, not IQueryable as in LINQ to SQL, so Where, OrderBy and the
    /// like run in memory rather than being turned into a query on the database.
    /// </summary>
    public sealed class Table<TEntity> : IEnumerable<TEntity>, ITable where TEntity : class
    {
        readonly DataContext context;
        readonly Dictionary<string, TEntity> rows = new Dictionary<string, TEntity>();
        readonly List<TEntity> inserts = new List<TEntity>();
        readonly PropertyInfo[] columns = typeof(TEntity).GetProperties().Where(p => p.GetCustomAttribute<ColumnAttribute>() != null).ToArray();
        readonly PropertyInfo key;
        readonly string name;

        internal Table(DataContext context)
        {
            this.context = context;
            key = columns.First(p => p.GetCustomAttribute<ColumnAttribute>().IsPrimaryKey);
            name = typeof(TEntity).Name;
        }

        public void InsertOnSubmit(TEntity entity)
        {
            inserts.Add(entity);
        }

        /// <summary>
        /// Each enumeration reads and parses the whole file again. Only rows not yet cached by key
        /// get new entity objects.
        /// </summary>
        public IEnumerator<TEntity> GetEnumerator()
        {
            List<TEntity> result = new List<TEntity>();
            foreach (JsonObject row in Rows(context.Read()))
            {
                string id = row[key.Name].ToJsonString();
                TEntity entity;
                if (!rows.TryGetValue(id, out entity))
                {
                    entity = Activator.CreateInstance<TEntity>();
                    foreach (PropertyInfo column in columns)
                    {
                        column.SetValue(entity, row[column.Name].Deserialize(column.PropertyType));
                    }
                    rows[id] = entity;
                }
                result.Add(entity);
            }
            return result.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        JsonArray Rows(JsonObject database)
        {
            if (database[name] == null)
            {
                database[name] = new JsonArray();
            }
            return (JsonArray)database[name];
        }

        /// <summary>
        /// Every cached row is written back with its current property values, whether it changed or
        /// not. No conflict is detected, and nothing can be deleted, unlike LINQ to SQL's change
        /// tracking.
        /// </summary>
        void ITable.Submit(JsonObject database)
        {
            JsonArray stored = Rows(database);
            foreach (JsonObject row in stored)
            {
                TEntity entity;
                if (rows.TryGetValue(row[key.Name].ToJsonString(), out entity))
                {
                    Fill(row, entity);
                }
            }
            foreach (TEntity entity in inserts)
            {
                if (key.GetCustomAttribute<ColumnAttribute>().IsDbGenerated)
                {
                    int next = stored.Select(r => (int)r[key.Name]).DefaultIfEmpty(0).Max() + 1;
                    key.SetValue(entity, next);
                }
                JsonObject row = new JsonObject();
                Fill(row, entity);
                stored.Add(row);
                rows[row[key.Name].ToJsonString()] = entity;
            }
            inserts.Clear();
        }

        void Fill(JsonObject row, TEntity entity)
        {
            foreach (PropertyInfo column in columns)
            {
                row[column.Name] = JsonSerializer.SerializeToNode(column.GetValue(entity), column.PropertyType);
            }
        }
    }
}
