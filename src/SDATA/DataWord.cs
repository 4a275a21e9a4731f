/*
 * Holds the rows of the "word" table, each an id with two text columns, cn and en. Rows share one
 * static cache keyed by the id as text. The first getData or getAllData call on an empty cache
 * loads the whole table from the asset bundle. ParseAllData can fill it from supplied text, and
 * ClearCache empties it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
//业务逻辑代码  
//这是一份自动生成的cs代码，请不要直接修改
namespace SDATA
{
    public class DataWord : BaseData
    {
        //常规字段
        private int _id;
        private string _cn;
        private string _en;

        //常规方法
        public int getId() { return _id; }
        public string getCn() { return _cn; }
        public string getEn() { return _en; }

        //Map缓存
        private static Dictionary<string, DataWord> cache = new Dictionary<string, DataWord>();

        //获取方法
        public static DataWord getData(int id)
        {
            string key = getKey( id );

			if (cache.ContainsKey(key)) return cache[key];

			// A filled cache missing the id is not reloaded, so an unknown id returns null.
			getAllData();
			
			if (cache.ContainsKey(key)) return cache[key];

            return null;
        }
        
        public static void ParseAllData(ref string content)
        {
            if (cache.Count == 0 )
            {
                // Only runs on an empty cache.
                cache = DataUtil.ReadTable<string, DataWord>(ref content, getTableName(), ref cache , new []{ "id" });
            }
        }
        
        //返回时List避免修改dic数据
        public static List<DataWord> getAllData()
        {
            if (cache.Count == 0 )
            {
                cache = DataUtil.ReadTable<string, DataWord>(getTableName() , new []{ "id" });
            }
            // Returns a fresh list on each call, so repeated calls allocate.
            return cache.Values.ToList();
        }

        private static void AddData(string key,DataWord value)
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

        private static string getTableName(){return "word";}

        public static void ClearCache()
        {
            cache.Clear();
        }
        
        /// <summary>
        /// Changes through this dictionary are seen by every later lookup.
        /// </summary>
        public static Dictionary<string, DataWord> getCache()
        {
            return cache;
        }
    }
}
