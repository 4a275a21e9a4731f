/*
 * Rows of the drop table are loaded lazily and cached statically, keyed by the id column as a
 * string. The first lookup that misses reads the whole table, but only while the cache is empty.
 * ParseAllData fills the cache from supplied text instead, and ClearCache empties it so the next
 * access reads again.
 */
#region Header

using System.Collections.Generic;
using System.Linq;
using QFramework;

#endregion

namespace SDATA
{
    public class DataDrop : BaseData
    {
        /// <summary>
        /// This dictionary is shared by every caller and returned live by getCache, so changes made
        /// through it affect all lookups.
        /// </summary>
        private static Dictionary<string, DataDrop> cache = new Dictionary<string, DataDrop>();
        private int _id;
        private int _dropId;
        private int _groupId;
        private int _type;
        private string _realId;
        private int _count;
        private int _unit;
        private int _scale;

        public int getId()
        {
            return _id;
        }

        public int getDropId()
        {
            return _dropId;
        }

        public int getGroupId()
        {
            return _groupId;
        }

        public int getType()
        {
            return _type;
        }

        public string getRealId()
        {
            return _realId;
        }

        public int getCount()
        {
            return _count;
        }

        public int getUnit()
        {
            return _unit;
        }

        public int getScale()
        {
            return _scale;
        }

        /// <summary>
        /// Returns null when the id is still absent after loading. Because loading happens only on
        /// an empty cache, a miss on a filled cache never rereads.
        /// </summary>
        public static DataDrop getData(int id)
        {
            string data_key = getKey(id);

            if (cache.ContainsKey(data_key))
                return cache[data_key];

            getAllData();
            
            if (cache.ContainsKey(data_key))
                return cache[data_key];

            return null;
        }

        public static void ParseAllData(ref string content)
        {
            // Parsing is skipped when rows are already cached, so content passed in later is
            // ignored until ClearCache runs.
            if (cache.Count == 0)
            {
                cache = DataUtil.ReadTable<string, DataDrop>(ref content, getTableName(), ref cache, new string[] {"id"});
            }
        }

        public static List<DataDrop> getAllData()
        {
            if (cache.Count == 0)
            {
                cache = DataUtil.ReadTable<string, DataDrop>(getTableName(), new string[] {"id"});
            }

            return cache.Values.ToList();
        }

        private static void AddData(string key, DataDrop value)
        {
            if (!cache.ContainsKey(key))
                cache.Add(key, value);
        }

        private static string getKey(int id)
        {
            return id.ToString();
        }

        private static string getTableName()
        {
            return "drop";
        }

        public static void ClearCache()
        {
            cache.Clear();
        }

        public static Dictionary<string, DataDrop> getCache()
        {
            return cache;
        }
    }
}
