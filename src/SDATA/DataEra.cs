/*
 * Rows of the era table are cached statically, one per era number, keyed by that number as a
 * string. When the cache is empty, a lookup falls back to reading the whole table once, and
 * ClearCache forces a reread on the next access. UI_RandomEvent reads the era icon through
 * getData.
 */
#region Header

using System.Collections.Generic;
using System.Linq;
using QFramework;

#endregion

namespace SDATA
{
    public class DataEra : BaseData
    {
        /// <summary>
        /// One dictionary serves the whole process, and getCache hands out this same instance
        /// rather than a copy.
        /// </summary>
        private static Dictionary<string, DataEra> cache = new Dictionary<string, DataEra>();
        private int _era;
        private string _name;
        private string _prev;
        private string _money;
        private string _head;
        private string _icon;
        private int _index;
        private int _indexE;

        public int getEra()
        {
            return _era;
        }

        public string getName()
        {
            return _name;
        }

        public string getPrev()
        {
            return _prev;
        }

        public string getMoney()
        {
            return _money;
        }

        public string getHead()
        {
            return _head;
        }

        public string getIcon()
        {
            return _icon;
        }

        public int getIndex()
        {
            return _index;
        }

        public int getIndexE()
        {
            return _indexE;
        }

        /// <summary>
        /// For example, era 3 looks up key "3". If the table has no such row, the result is null.
        /// </summary>
        public static DataEra getData(int era)
        {
            string data_key = getKey(era);

            if (cache.ContainsKey(data_key))
                return cache[data_key];

            getAllData();
            
            if (cache.ContainsKey(data_key))
                return cache[data_key];

            return null;
        }

        public static void ParseAllData(ref string content)
        {
            // Text is parsed only into an empty cache; once rows exist, further content is
            // dropped.
            if (cache.Count == 0)
            {
                cache = DataUtil.ReadTable<string, DataEra>(ref content, getTableName(), ref cache, new string[] {"era"});
            }
        }

        public static List<DataEra> getAllData()
        {
            if (cache.Count == 0)
            {
                cache = DataUtil.ReadTable<string, DataEra>(getTableName(), new string[] {"era"});
            }

            return cache.Values.ToList();
        }

        private static void AddData(string key, DataEra value)
        {
            if (!cache.ContainsKey(key))
                cache.Add(key, value);
        }

        private static string getKey(int era)
        {
            return era.ToString();
        }

        private static string getTableName()
        {
            return "era";
        }

        public static void ClearCache()
        {
            cache.Clear();
        }

        public static Dictionary<string, DataEra> getCache()
        {
            return cache;
        }
    }
}
