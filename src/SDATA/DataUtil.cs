/*
 * Turns tab-separated table text into dictionaries of row objects. The name-based ReadTable loads
 * "<table>.txt" from the "datas" asset bundle through a shared QFramework ResLoader and hands the
 * text to the other overload. That overload reads the first line as column headers and each later
 * line as one row, setting the matching underscore-prefixed private field by its type and joining
 * the named key fields with "_". ClearAllTableCache calls ClearCache on the table classes, and
 * OnDestroy recycles the loader.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using QFramework;

//工具类  
namespace SDATA
{
	public class DataUtil : MonoBehaviour
	{
		//资源加载
		//然后对应去退出的地方进行手动回收指针资源：mResLoader.Recycle2Cache();
		//之后将对象设置为NULL(mResLoader = null)；
		private static ResLoader mResLoader = ResLoader.Allocate();

		public static Dictionary<K, T> ReadTable<K, T>(ref string datas, string table, ref Dictionary<K, T> dic ,params string[] mkey)
		{
			Type type = typeof(T);
			var fs = type.GetFields();
			
			string line;
			string[] readText = datas.Split('\n');
			string[] title = null;
			
			for (int j = 0; j < readText.Length; j++)
			{
				line = readText[j];
				
				// Reading stops at the first empty line, so rows after a blank line are skipped; a
				// trailing newline just ends the loop.
				if (string.IsNullOrEmpty(line))
				{
					break;
				}
				
				string[] split = line.Split('\t');
				if (title == null)
				{
					title = split;
				}
				else
				{
					// The row type needs a parameterless constructor.
					T dt = (T) Activator.CreateInstance(type);
					// Columns are driven by the header: a row with fewer cells throws, and a
					// header with no matching "_" field gives a null field and throws.
					for (int i = 0; i < title.Length; i++)
					{
						FieldInfo _field = type.GetField("_" + title[i],
							BindingFlags.NonPublic | BindingFlags.Instance);
						if (_field.FieldType.Equals(typeof(int)))
						{
							_field.SetValue(dt, int.Parse(split[i]));
						} else if (_field.FieldType.Equals(typeof(string)))
						{
							_field.SetValue(dt, split[i]);
						}else if (_field.FieldType.Equals(typeof(float)))
						{
							_field.SetValue(dt,float.Parse(split[i]));
						} else if (_field.FieldType.Equals(typeof(long)))
						{
							_field.SetValue(dt,long.Parse(split[i]));
						} else if (_field.FieldType.Equals(typeof(double)))
						{
							_field.SetValue(dt,double.Parse(split[i]));
						} else if (_field.FieldType.Equals(typeof(List<int>)))
						{
							// A cell such as "1_2_3" becomes 1, 2, 3 appended to the list already
							// in the field, so the row type must create that list itself.
							string[] str = split[i].Split('_');
							List<int> list = (List<int>)_field.GetValue(dt);
							for (int k = 0; k < str.Length; k++)
							{
								list.Add(int.Parse(str[k]));
							}
					
						} else if (_field.FieldType.Equals(typeof(List<long>)))
						{
							string[] str = split[i].Split('_');
							List<long> list = (List<long>)_field.GetValue(dt);
							for (int k = 0; k < str.Length; k++)
							{
								list.Add(long.Parse(str[k]));
							}
						} else if (_field.FieldType.Equals(typeof(List<float>)))
						{
							string[] str = split[i].Split('_');
							List<float> list = (List<float>)_field.GetValue(dt);
							for (int k = 0; k < str.Length; k++)
							{
								list.Add(float.Parse(str[k]));
							}
						} else if (_field.FieldType.Equals(typeof(List<double>)))
						{
							string[] str = split[i].Split('_');
							List<double> list = (List<double>)_field.GetValue(dt);
							for (int k = 0; k < str.Length; k++)
							{
								list.Add(double.Parse(str[k]));
							}
						} else if (_field.FieldType.Equals(typeof(List<string>)))
						{
							string[] str = split[i].Split('_');
							List<string> list = (List<string>)_field.GetValue(dt);
							list.AddRange(str);
						}
					}

					// Key fields are joined with "_" in the given order: keys "era","id" on a row
					// with era 2 and id 15 give "2_15"; a single "id" of 7 gives "7".
					string key = "";
					for (int i = 0; i < mkey.Length; i++)
					{
						FieldInfo _field = type.GetField("_" + mkey[i],
							BindingFlags.NonPublic | BindingFlags.Instance);
						key += _field.GetValue(dt);
						if (i<mkey.Length -1)
						{
							key+="_";
						}
					}
				
					// A duplicate key throws from Add; for string keys ChangeType leaves the text
					// as is.
					dic.Add((K)Convert.ChangeType(key,typeof(K)), dt);
				}
			}

			return dic;
		}
		
		public static string ConvertBreakLine(ref string str)
		{
			// Each literal "&n" becomes a newline; the argument itself is left unchanged.
			return  Regex.Replace(str, "&n", "\n");
		}
		
		public static void ClearAllTableCache()
		{
			Type[] types = Assembly.GetExecutingAssembly().GetTypes();

			for (int i = 0; i < types.Length; i++)
			{
				// Only direct subclasses of BaseData in this assembly are found, and a type
				// without a public static ClearCache is skipped by the null check.
				if (types[i].BaseType != null && types[i].BaseType.Equals(typeof(BaseData)))
				{
					//public static 
					MethodInfo mi=types[i].GetMethod("ClearCache",BindingFlags.Public |BindingFlags.Static);
					mi?.Invoke(null, null);
				}
			}
		}

		public static Dictionary<K, T> ReadTable<K, T>(string table, params string[] mkey)
		{
			// Loads the "datas" bundle synchronously on every call; a missing text asset leaves
			// the dictionary empty.
			TextAsset txt = mResLoader.LoadSync<AssetBundle>("datas").LoadAsset<TextAsset>(table + ".txt");
			Dictionary<K, T> dic = new Dictionary<K, T>();
			if (txt != null)
			{
				var datas = txt.text;
				
				ReadTable<K,T>(ref datas,table,ref dic,mkey);
			}
	
			return dic;
		}

		/// <summary>
		/// Runs only when a DataUtil component is destroyed.
		/// </summary>
		private void OnDestroy()
		{
			mResLoader.Recycle2Cache();
			mResLoader = null;
		}
    }
}
