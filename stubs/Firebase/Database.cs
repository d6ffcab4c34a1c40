// Stands in for Firebase's Unity SDK (Firebase.Database): a small in-memory replacement of the
// realtime database. A tree of nodes (SortedDictionary in Firebase key order) and leaves (string,
// bool, long, double) does the real work; all tasks come back already complete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.Database
{
    // Firebase key order: keys that are 32-bit integers first, numerically; then the rest, ordinally.
    class KeyComparer : IComparer<string>
    {
        public static readonly KeyComparer Instance = new KeyComparer();
        static bool intKey(string k, out int v)
        {
            return int.TryParse(k, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out v) && v.ToString(CultureInfo.InvariantCulture) == k;
        }
        public int Compare(string a, string b)
        {
            int x, y;
            bool ia = intKey(a, out x), ib = intKey(b, out y);
            if (ia && ib) return x.CompareTo(y);
            if (ia != ib) return ia ? -1 : 1;
            return string.CompareOrdinal(a, b);
        }
    }

    public class FirebaseDatabase
    {
        static readonly FirebaseDatabase defaultInstance = new FirebaseDatabase();
        public static FirebaseDatabase DefaultInstance { get { return defaultInstance; } }

        internal SortedDictionary<string, object> root = newNode();

        public DatabaseReference RootReference { get { return new DatabaseReference(this, new string[0]); } }
        public DatabaseReference GetReference(string path) { return new DatabaseReference(this, split(path)); }

        internal void reset() { root = newNode(); }

        internal static SortedDictionary<string, object> newNode() { return new SortedDictionary<string, object>(KeyComparer.Instance); }
        internal static string[] split(string path) { return (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries); }

        internal object get(string[] path)
        {
            object node = root;
            foreach (string k in path)
            {
                var dict = node as SortedDictionary<string, object>;
                if (dict == null || !dict.TryGetValue(k, out node)) return null;
            }
            return node;
        }

        // Sets an already normalised value; null deletes and prunes parents left empty.
        internal void set(string[] path, object value)
        {
            if (path.Length == 0) { root = value as SortedDictionary<string, object> ?? newNode(); return; }
            var chain = new List<SortedDictionary<string, object>> { root };
            for (int i = 0; i < path.Length - 1; i++)
            {
                object next;
                var dict = chain[i];
                if (!dict.TryGetValue(path[i], out next) || !(next is SortedDictionary<string, object>))
                {
                    if (value == null) return;
                    next = dict[path[i]] = newNode();
                }
                chain.Add((SortedDictionary<string, object>)next);
            }
            if (value != null) { chain[chain.Count - 1][path[path.Length - 1]] = value; return; }
            chain[chain.Count - 1].Remove(path[path.Length - 1]);
            for (int i = chain.Count - 1; i > 0 && chain[i].Count == 0; i--) chain[i - 1].Remove(path[i - 1]);
        }

        // Turns a game value into a leaf or a node the way Firebase stores it (numbers as long or double).
        internal static object normalise(object v)
        {
            switch (v)
            {
                case null: return null;
                case string s: return s;
                case bool b: return b;
                case sbyte or byte or short or ushort or int or uint or long: return Convert.ToInt64(v);
                case ulong or float or double or decimal:
                    double d = v is float f ? double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : Convert.ToDouble(v);
                    return d == Math.Floor(d) && Math.Abs(d) < 9e18 ? (object)(long)d : d;
                case IDictionary map:
                    var node = newNode();
                    foreach (DictionaryEntry e in map)
                    {
                        object c = normalise(e.Value);
                        // Keys are not checked in this stub, unlike Firebase, which rejects keys
                        // containing '.', '$', '#', '[' or ']'.
                        if (c != null) node[e.Key.ToString()] = c;
                    }
                    return node.Count == 0 ? null : node;
                case IEnumerable list:
                    var arr = newNode();
                    int i = 0;
                    foreach (object item in list)
                    {
                        object c = normalise(item);
                        if (c != null) arr[i.ToString(CultureInfo.InvariantCulture)] = c;
                        i++;
                    }
                    return arr.Count == 0 ? null : arr;
                default: throw new DatabaseException("Unsupported value type: " + v.GetType());
            }
        }

        internal static object fromJson(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => fromJson(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(fromJson).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                default: return null;
            }
        }

        // A node copied out as nested Dictionary<string, object>; leaves as they are.
        internal static object export(object node)
        {
            var dict = node as SortedDictionary<string, object>;
            // Nodes always come out as dictionaries in this stub. Firebase instead returns a node
            // whose keys are mostly consecutive integers from 0 as a List<object>.
            if (dict == null || dict.Count == 0) return dict == null ? node : null;
            var result = new Dictionary<string, object>();
            foreach (var kv in dict) result[kv.Key] = export(kv.Value);
            return result;
        }
    }

    public class DatabaseException : Exception
    {
        public DatabaseException(string message) : base(message) { }
    }

    public class Query
    {
        internal readonly FirebaseDatabase db;
        internal readonly string[] path;
        string startAt;
        int limitToLast = -1;

        internal Query(FirebaseDatabase db, string[] path) { this.db = db; this.path = path; }

        Query with(Action<Query> change)
        {
            var q = new Query(db, path) { startAt = startAt, limitToLast = limitToLast };
            change(q);
            return q;
        }

        /// <summary>
        /// OrderByKey changes nothing in this stub, because nodes are always held in key order, so
        /// StartAt and LimitToLast act on keys even without it. Firebase uses priority order when
        /// no OrderBy is given.
        /// </summary>
        public Query OrderByKey() { return with(q => { }); }
        public Query StartAt(string key) { return with(q => q.startAt = key); }
        public Query LimitToLast(int limit) { return with(q => q.limitToLast = limit); }

        public Task<DataSnapshot> GetValueAsync()
        {
            object node = db.get(path);
            var dict = node as SortedDictionary<string, object>;
            if (dict != null && (startAt != null || limitToLast >= 0))
            {
                var kept = dict.Where(kv => startAt == null || KeyComparer.Instance.Compare(kv.Key, startAt) >= 0).ToList();
                if (limitToLast >= 0) kept = kept.Skip(Math.Max(0, kept.Count - limitToLast)).ToList();
                var filtered = FirebaseDatabase.newNode();
                foreach (var kv in kept) filtered[kv.Key] = kv.Value;
                node = filtered.Count == 0 ? null : filtered;
            }
            return Task.FromResult(new DataSnapshot(path.Length == 0 ? null : path[path.Length - 1], FirebaseDatabase.export(node)));
        }
    }

    public class DatabaseReference : Query
    {
        static long pushCount;

        internal DatabaseReference(FirebaseDatabase db, string[] path) : base(db, path) { }

        public string Key { get { return path.Length == 0 ? null : path[path.Length - 1]; } }

        public DatabaseReference Child(string pathString) { return new DatabaseReference(db, path.Concat(FirebaseDatabase.split(pathString)).ToArray()); }

        // Keys like Firebase push ids: 20 characters, unique, sorting in the order they were made.
        public DatabaseReference Push() { return Child("-P" + (++pushCount).ToString("D18")); }

        public Task SetValueAsync(object value) { return run(() => db.set(path, FirebaseDatabase.normalise(value))); }

        public Task SetRawJsonValueAsync(string json)
        {
            return run(() =>
            {
                using (var doc = JsonDocument.Parse(json)) db.set(path, FirebaseDatabase.normalise(FirebaseDatabase.fromJson(doc.RootElement)));
            });
        }

        public Task UpdateChildrenAsync(IDictionary<string, object> update)
        {
            return run(() =>
            {
                var values = update.Select(kv => new KeyValuePair<string[], object>(path.Concat(FirebaseDatabase.split(kv.Key)).ToArray(), FirebaseDatabase.normalise(kv.Value))).ToList();
                // Writes are applied one after another in this stub, so overlapping paths simply
                // overwrite in turn. Firebase rejects an update whose paths overlap.
                foreach (var kv in values) db.set(kv.Key, kv.Value);
            });
        }

        static Task run(Action write)
        {
            try { write(); return Task.CompletedTask; }
            catch (Exception ex) { return Task.FromException(ex is DatabaseException ? ex : new DatabaseException(ex.Message)); }
        }
    }

    public class DataSnapshot
    {
        readonly object value;

        internal DataSnapshot(string key, object value) { Key = key; this.value = value; }

        public string Key { get; private set; }
        // A leaf (string, bool, long, double), a Dictionary<string, object> of the node, or null.
        public object Value { get { return value; } }

        // Children in key order.
        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                var dict = value as Dictionary<string, object>;
                return dict == null ? Enumerable.Empty<DataSnapshot>() : dict.OrderBy(kv => kv.Key, KeyComparer.Instance).Select(kv => new DataSnapshot(kv.Key, kv.Value)).ToList();
            }
        }
    }
}
