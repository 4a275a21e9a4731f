/*
 * Holds the rows of the "up" table, each with a name, icon, cost, drop and unlock value,
 * identified by the pair type and id. DataUtil.ReadTable joins those two columns as "type_id", the
 * same form getKey builds, so a row loaded from the table is found by getData(type, id). All rows
 * share one static cache. It loads whole from the asset bundle when empty, or from supplied text
 * through ParseAllData, and ClearCache empties it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
//业务逻辑代码  
//这是一份自动生成的cs代码，请不要直接修改
namespace SDATA
{
    public class DataUp : BaseData
    {
        //常规字段
        private int _type;
        private int _id;
        private string _name;
        private string _icon;
        private int _cost;
        private int _drop;
        private int _unlock;

        //常规方法
        public int getType() { return _type; }
        public int getId() { return _id; }
        public string getName() { return _name; }
        public string getIcon() { return _icon; }
        public int getCost() { return _cost; }
        public int getDrop() { return _drop; }
        public int getUnlock() { return _unlock; }

        //Map缓存
        private static Dictionary<string, DataUp> cache = new Dictionary<string, DataUp>();

        //获取方法
        public static DataUp getData(int type, int id)
        {
            // For example type 2 and id 5 give the key "2_5".
            string key = getKey( type, id );

			if (cache.ContainsKey(key)) return cache[key];

			// Loads only when the cache is empty; a filled cache without the key gives null.
			getAllData();
			
			if (cache.ContainsKey(key)) return cache[key];

            return null;
        }
        
        public static void ParseAllData(ref string content)
        {
            if (cache.Count == 0 )
            {
                // Key columns are listed type first, then id, to match getKey.
                cache = DataUtil.ReadTable<string, DataUp>(ref content, getTableName(), ref cache , new []{ "type", "id" });
            }
        }
        
        //返回时List避免修改dic数据
        public static List<DataUp> getAllData()
        {
            if (cache.Count == 0 )
            {
                cache = DataUtil.ReadTable<string, DataUp>(getTableName() , new []{ "type", "id" });
            }
            return cache.Values.ToList();
        }

        private static void AddData(string key,DataUp value)
        {
            if (!cache.ContainsKey(key))
            {
                cache.Add(key,value);
            }
        }

        private static string getKey(int type, int id)
        {
            // Joining with "_" keeps type 1 id 15 ("1_15") apart from type 11 id 5 ("11_5").
            return type + "_" + id;
        }

        private static string getTableName(){return "up";}

        public static void ClearCache()
        {
            cache.Clear();
        }
        
        public static Dictionary<string, DataUp> getCache()
        {
            return cache;
        }
    }
}
