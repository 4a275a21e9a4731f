/*
 * Holds the rows of the "rand" table, each with a name, content text, four options A to D, and an
 * effect and a number for each option. A row is identified by the pair era and id, which getKey
 * and DataUtil.ReadTable both join as "era_id", so lookups and loading produce the same key. Rows
 * share one static cache, loaded whole from the asset bundle on the first getData or getAllData
 * call that finds it empty, or from supplied text by ParseAllData. ClearCache empties it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
//业务逻辑代码  
//这是一份自动生成的cs代码，请不要直接修改
namespace SDATA
{
    public class DataRand : BaseData
    {
        //常规字段
        private int _era;
        private int _id;
        private string _name;
        private string _content;
        private string _optionA;
        private string _optionB;
        private string _optionC;
        private string _optionD;
        private int _effectA;
        private int _effectB;
        private int _effectC;
        private int _effectD;
        private int _numA;
        private int _numB;
        private int _numC;
        private int _numD;

        //常规方法
        public int getEra() { return _era; }
        public int getId() { return _id; }
        public string getName() { return _name; }
        public string getContent() { return _content; }
        public string getOptionA() { return _optionA; }
        public string getOptionB() { return _optionB; }
        public string getOptionC() { return _optionC; }
        public string getOptionD() { return _optionD; }
        public int getEffectA() { return _effectA; }
        public int getEffectB() { return _effectB; }
        public int getEffectC() { return _effectC; }
        public int getEffectD() { return _effectD; }
        public int getNumA() { return _numA; }
        public int getNumB() { return _numB; }
        public int getNumC() { return _numC; }
        public int getNumD() { return _numD; }

        //Map缓存
        private static Dictionary<string, DataRand> cache = new Dictionary<string, DataRand>();

        //获取方法
        public static DataRand getData(int era, int id)
        {
            // For example era 3 and id 12 give "3_12", the same text ReadTable builds from the era
            // and id columns in that order.
            string key = getKey( era, id );

			if (cache.ContainsKey(key)) return cache[key];

			getAllData();
			
			if (cache.ContainsKey(key)) return cache[key];

            return null;
        }
        
        public static void ParseAllData(ref string content)
        {
            if (cache.Count == 0 )
            {
                // The key column order here must match getKey, era first and then id; swapping
                // them would build "12_3" and every lookup would miss.
                cache = DataUtil.ReadTable<string, DataRand>(ref content, getTableName(), ref cache , new []{ "era", "id" });
            }
        }
        
        //返回时List避免修改dic数据
        public static List<DataRand> getAllData()
        {
            if (cache.Count == 0 )
            {
                cache = DataUtil.ReadTable<string, DataRand>(getTableName() , new []{ "era", "id" });
            }
            // Row order in the list follows the dictionary and is not sorted by era or id.
            return cache.Values.ToList();
        }

        private static void AddData(string key,DataRand value)
        {
            if (!cache.ContainsKey(key))
            {
                cache.Add(key,value);
            }
        }

        private static string getKey(int era, int id)
        {
            // Both parts are ints, so the "_" separator keeps keys distinct: era 1 id 23 gives
            // "1_23", while era 12 id 3 gives "12_3".
            return era + "_" + id;
        }

        private static string getTableName(){return "rand";}

        public static void ClearCache()
        {
            cache.Clear();
        }
        
        public static Dictionary<string, DataRand> getCache()
        {
            return cache;
        }
    }
}
