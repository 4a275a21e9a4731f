/*
 * Holds the rows of the "value" table, each an id with a number, a description and a list column.
 * The list column is a plain string field, so DataUtil.ReadTable stores the cell text unchanged
 * instead of splitting it on "_". Rows share one static cache keyed by the id as text. The cache
 * is loaded whole from the asset bundle when a lookup finds it empty, or from supplied text by
 * ParseAllData, and is emptied by ClearCache.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
//业务逻辑代码  
//这是一份自动生成的cs代码，请不要直接修改
namespace SDATA
{
    public class DataValue : BaseData
    {
        //常规字段
        private int _id;
        private int _num;
        private string _des;
        private string _list;

        //常规方法
        public int getId() { return _id; }
        public int getNum() { return _num; }
        public string getDes() { return _des; }
        public string getList() { return _list; }

        //Map缓存
        private static Dictionary<string, DataValue> cache = new Dictionary<string, DataValue>();

        //获取方法
        public static DataValue getData(int id)
        {
            string key = getKey( id );

			if (cache.ContainsKey(key)) return cache[key];

			// Loads only if the cache is empty; otherwise a missing id gives null.
			getAllData();
			
			if (cache.ContainsKey(key)) return cache[key];

            return null;
        }
        
        public static void ParseAllData(ref string content)
        {
            if (cache.Count == 0 )
            {
                // Ignored once any row is cached.
                cache = DataUtil.ReadTable<string, DataValue>(ref content, getTableName(), ref cache , new []{ "id" });
            }
        }
        
        //返回时List避免修改dic数据
        public static List<DataValue> getAllData()
        {
            if (cache.Count == 0 )
            {
                cache = DataUtil.ReadTable<string, DataValue>(getTableName() , new []{ "id" });
            }
            return cache.Values.ToList();
        }

        private static void AddData(string key,DataValue value)
        {
            if (!cache.ContainsKey(key))
            {
                cache.Add(key,value);
            }
        }

        private static string getKey(int id)
        {
            // Id 7 becomes key "7", matching the text ReadTable builds from the id column.
            return id.ToString();
        }

        private static string getTableName(){return "value";}

        public static void ClearCache()
        {
            cache.Clear();
        }
        
        public static Dictionary<string, DataValue> getCache()
        {
            return cache;
        }
    }
}
