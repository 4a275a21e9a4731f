/*
 * Holds the rows of the "fish" table as objects whose private fields DataUtil.ReadTable fills by
 * reflection, pairing each column header with the field of the same name behind a leading
 * underscore. Every row lives in one static dictionary keyed by the id as text. The first getData
 * or getAllData call on an empty cache loads the whole table from the asset bundle. ParseAllData
 * fills it from text the caller already holds, and ClearCache empties it so the next lookup
 * reloads.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
//业务逻辑代码  
//这是一份自动生成的cs代码，请不要直接修改
namespace SDATA
{
    public class DataFish : BaseData
    {
        //常规字段
        private int _id;
        private string _name;
        private int _quality;
        private int _sizeMin;
        private int _sizeMax;
        private int _price;
        private string _icon;
        private int _sellTime;

        //常规方法
        public int getId() { return _id; }
        public string getName() { return _name; }
        public int getQuality() { return _quality; }
        public int getSizeMin() { return _sizeMin; }
        public int getSizeMax() { return _sizeMax; }
        public int getPrice() { return _price; }
        public string getIcon() { return _icon; }
        public int getSellTime() { return _sellTime; }

        //Map缓存
        private static Dictionary<string, DataFish> cache = new Dictionary<string, DataFish>();

        //获取方法
        public static DataFish getData(int id)
        {
            string key = getKey( id );

			if (cache.ContainsKey(key)) return cache[key];

			// On a miss this loads the table only if the cache is empty; a filled cache that lacks
			// the key is not reloaded, so the second check fails and null comes back.
			getAllData();
			
			if (cache.ContainsKey(key)) return cache[key];

            return null;
        }
        
        public static void ParseAllData(ref string content)
        {
            if (cache.Count == 0 )
            {
                // ReadTable adds rows into the dictionary passed in and returns that same
                // dictionary, so the assignment keeps one object; a repeated id throws from
                // Dictionary.Add.
                cache = DataUtil.ReadTable<string, DataFish>(ref content, getTableName(), ref cache , new []{ "id" });
            }
        }
        
        //返回时List避免修改dic数据
        public static List<DataFish> getAllData()
        {
            if (cache.Count == 0 )
            {
                // If the text asset is not found this returns an empty dictionary, so each later
                // call tries the load again.
                cache = DataUtil.ReadTable<string, DataFish>(getTableName() , new []{ "id" });
            }
            return cache.Values.ToList();
        }

        /// <summary>
        /// Keeps the first value for a key already present instead of throwing.
        /// </summary>
        private static void AddData(string key,DataFish value)
        {
            if (!cache.ContainsKey(key))
            {
                cache.Add(key,value);
            }
        }

        private static string getKey(int id)
        {
            return id.ToString();
        }

        private static string getTableName(){return "fish";}

        public static void ClearCache()
        {
            cache.Clear();
        }
        
        /// <summary>
        /// Returns the live cache, so edits through it change what getData and getAllData see.
        /// </summary>
        public static Dictionary<string, DataFish> getCache()
        {
            return cache;
        }
    }
}
