/*
 * Holds the rows of the "prop" table, keyed directly by their text id rather than by a number.
 * DataUtil.ReadTable creates each row and sets its private fields from the columns of the same
 * name, parsing the int columns and copying the string ones as they are. All rows share one static
 * cache. getData and getAllData load the whole table from the asset bundle when the cache is
 * empty, ParseAllData loads from supplied text, and ClearCache drops everything.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
//业务逻辑代码  
//这是一份自动生成的cs代码，请不要直接修改
namespace SDATA
{
    public class DataProp : BaseData
    {
        //常规字段
        private string _id;
        private int _type;
        private int _quality;
        private int _name;
        private int _desc;
        private string _icon;
        private string _duidie;
        private int _itemtype;
        private string _itemid;
        private int _itemnumber;
        private int _param1;

        //常规方法
        public string getId() { return _id; }
        public int getType() { return _type; }
        public int getQuality() { return _quality; }
        public int getName() { return _name; }
        public int getDesc() { return _desc; }
        public string getIcon() { return _icon; }
        public string getDuidie() { return _duidie; }
        public int getItemtype() { return _itemtype; }
        public string getItemid() { return _itemid; }
        public int getItemnumber() { return _itemnumber; }
        public int getParam1() { return _param1; }

        //Map缓存
        private static Dictionary<string, DataProp> cache = new Dictionary<string, DataProp>();

        //获取方法
        public static DataProp getData(string id)
        {
            // The key is the id text itself, so "A1" and "a1" are different rows.
            string key = getKey( id );

			if (cache.ContainsKey(key)) return cache[key];

			// A filled cache missing the key is not reloaded, so an unknown id gives null.
			getAllData();
			
			if (cache.ContainsKey(key)) return cache[key];

            return null;
        }
        
        public static void ParseAllData(ref string content)
        {
            if (cache.Count == 0 )
            {
                // The cache must be empty for this to run; with rows present the content is
                // ignored.
                cache = DataUtil.ReadTable<string, DataProp>(ref content, getTableName(), ref cache , new []{ "id" });
            }
        }
        
        //返回时List避免修改dic数据
        public static List<DataProp> getAllData()
        {
            if (cache.Count == 0 )
            {
                cache = DataUtil.ReadTable<string, DataProp>(getTableName() , new []{ "id" });
            }
            // Each call copies the values into a fresh list.
            return cache.Values.ToList();
        }

        private static void AddData(string key,DataProp value)
        {
            if (!cache.ContainsKey(key))
            {
                cache.Add(key,value);
            }
        }

        private static string getKey(string id)
        {
            // ToString on a string returns the same text; a null id throws here before any lookup.
            return id.ToString();
        }

        private static string getTableName(){return "prop";}

        public static void ClearCache()
        {
            cache.Clear();
        }
        
        public static Dictionary<string, DataProp> getCache()
        {
            return cache;
        }
    }
}
