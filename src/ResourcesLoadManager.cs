using System.Collections;
using UnityEngine;

/// <summary>
/// 一応Resources.Loadのラップ.
/// </summary>
public class ResourcesLoadManager
{
	/// <summary>
	/// キー検索用ハッシュテーブル
	/// </summary>
	private static Hashtable m_HashTable = new Hashtable();

	/// <summary>
	/// リソースを読み込んでオブジェクトを返す処理.
	/// </summary>
	/// <returns>The load.</returns>
	/// <param name="path">Path.</param>
	public static Object Load(string path)
	{
		Object LoadObj = null;
		ResourcesLoadData LoadObjData = null;
		
		float BeginTime = Time.realtimeSinceStartup;;

		// A path is loaded from disk only the first time it is asked for; later calls return the
		// cached object.
		bool bFind = m_HashTable.ContainsKey(path);
		if(bFind)
		{
			LoadObjData = (ResourcesLoadData)m_HashTable[path];
			LoadObj = LoadObjData.GetObject ();
		}
		else
		{
			// A failed load is cached too, so a bad path returns null on every later call without
			// retrying.
			LoadObj = (Object)Resources.Load(path);

			//ハッシュに追加
			m_HashTable.Add(path, new ResourcesLoadData(LoadObj, Time.realtimeSinceStartup));
		}

		//最終的にかかった時間
		float Duration = Time.realtimeSinceStartup - BeginTime;
		
		return LoadObj;
	}

	/// <summary>
	/// オブジェクト、生成時間、参照カウンタを持つ.
	/// </summary>
	private class ResourcesLoadData
	{
		/// <summary>
		/// 読み込んだObject格納用.
		/// </summary>
		Object ResourceObject;

		/// <summary>
		/// 読み込んだ時間.
		/// </summary>
		float CreationTime;

		/// <summary>
		/// 現在の参照数.
		/// </summary>
		int ReferenceCounting;


		/// <summary>
		/// Initializes a new instance of the <see cref="ResourcesLoadManager+ResourcesLoadData"/> class.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="time">Time.</param>
		public ResourcesLoadData(Object obj, float time)
		{
			ResourceObject = obj;
			CreationTime = time;
			ReferenceCounting = 0;
		}

		/// <summary>
		/// 格納しているObjectを取得する.
		/// </summary>
		/// <returns>The object.</returns>
		public Object GetObject()
		{
			// Counts cache hits only; the first load leaves the count at 0, and nothing here ever
			// decrements it.
			ReferenceCounting++;
			
			return ResourceObject;
		}
	}
}
