/*
 * Holds the rows of the "point" table, each with a point, a fish id and a scale, filled by
 * DataUtil.ReadTable from the column headers. Rows share one static cache keyed by the id as text.
 * The cache is loaded whole from the asset bundle on the first getData or getAllData call that
 * finds it empty. ParseAllData loads from supplied text instead, and only while the cache is
 * empty; ClearCache allows a reload.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
//业务逻辑代码  
//这是一份自动生成的cs代码，请不要直接修改
namespace SDATA
{
    public class DataPoint : BaseData
    {
        //常规字段
        private int _id;
        private int _point;
        private int _fishId;
        private int _scale;

        //常规方法
        public int getId() { return _id; }
        public int getPoint() { return _point; }
        public int getFishId() { return _fishId; }
        public int getScale() { return _scale; }

        //Map缓存
        private static Dictionary<string, DataPoint> cache = new Dictionary<string, DataPoint>();

        //获取方法
        public static DataPoint getData(int id)
        {
            string key = getKey( id );

			if (cache.ContainsKey(key)) return cache[key];

			// A miss triggers a load only when nothing is cached yet; otherwise the result is
			// null.
			getAllData();
			
			if (cache.ContainsKey(key)) return cache[key];

            return null;
        }
        
        public static void ParseAllData(ref string content)
        {
            if (cache.Count == 0 )
            {
                // Does nothing if any row is already cached, so passing new text after a load
                // needs ClearCache first.
                cache = DataUtil.ReadTable<string, DataPoint>(ref content, getTableName(), ref cache , new []{ "id" });
            }
        }
        
        //返回时List避免修改dic数据
        public static List<DataPoint> getAllData()
        {
            if (cache.Count == 0 )
            {
                cache = DataUtil.ReadTable<string, DataPoint>(getTableName() , new []{ "id" });
            }
            // The list is new but holds the same row objects as the cache.
            return cache.Values.ToList();
        }

        private static void AddData(string key,DataPoint value)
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

        private static string getTableName(){return "point";}

        public static void ClearCache()
        {
            cache.Clear();
        }
        
        /// <summary>
        /// Exposes the live dictionary rather than a copy.
        /// </summary>
        public static Dictionary<string, DataPoint> getCache()
        {
            return cache;
        }
    }
}
