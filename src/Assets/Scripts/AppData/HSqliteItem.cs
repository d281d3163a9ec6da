/*
 * Base class that opens an SQLite database file in the app's persistent data folder and offers a
 * key/value store on a KeyValue table. One OnInit runs a schema script from Resources when the
 * file did not exist before opening; the other first writes supplied bytes to the file. The typed
 * setters and getters all go through SetString and GetString, storing text and parsing it back
 * with HString, so a missing or unparsable value yields the caller's default. DBConnection locks
 * on itself for each command and turns failures into a log line plus an empty table or -1.
 */
using UnityEngine;
using System;
using System.Data;
using System.IO;
using Microsoft.Data.Sqlite;

/// <summary>
/// SQLite DB 파일 클래스 (DBItem, AppInfoDBItem 의 기반)
/// 파일 위치 : persistentDataPath/이름
/// </summary>
public class HSqliteItem
{
	// 새 DB 파일에 실행할 스키마 (Resources/dataDefault.sql)
	public const string SCHEMA_RESOURCE_NAME = "dataDefault";

	protected DBConnection m_dbItem = null;

	public DBConnection dbItem
	{
		get { return m_dbItem; }
	}

	// DB 파일을 열고, 새 파일이면 스키마를 만듭니다.
	protected void OnInit(string a_strDBFile)
	{
		string strPath = Path.Combine(Application.persistentDataPath, a_strDBFile);
		// Existence is checked before the connection is opened, because opening creates the file.
		bool bNew = !File.Exists(strPath);

		m_dbItem = new DBConnection(strPath);
		if (bNew)
		{
			TextAsset textSchema = Resources.Load(SCHEMA_RESOURCE_NAME) as TextAsset;
			if (textSchema != null)
			{
				// If the schema asset is missing, the new file stays empty, and later key/value
				// calls fail and log.
				m_dbItem.ExecuteNonQuery(textSchema.text);
			}
		}
	}

	// 받은 DB 파일 내용을 쓰고(덮어쓰기 또는 파일이 없을 때) 엽니다.
	protected void OnInit(string a_strDBFile, byte[] a_bytes, bool a_bOverwrite)
	{
		string strPath = Path.Combine(Application.persistentDataPath, a_strDBFile);
		// Without overwrite, an existing file is kept and the bytes are ignored.
		if (a_bOverwrite || !File.Exists(strPath))
		{
			File.WriteAllBytes(strPath, a_bytes);
		}

		m_dbItem = new DBConnection(strPath);
	}

	#region key / value

	public bool SetString(string a_strKey, string a_strValue)
	{
		// True when SQLite reports changed rows; a failed command returns -1, which gives false.
		return m_dbItem.ExecuteNonQuery("insert or replace into KeyValue(Key, Value) values('" + Escape(a_strKey) + "', '" + Escape(a_strValue) + "');") > 0;
	}

	public string GetString(string a_strKey, string a_strDefaultValue)
	{
		DataTable dt = m_dbItem.ExecuteQuery("select Value from KeyValue where Key='" + Escape(a_strKey) + "';");
		if (dt.Rows.Count > 0)
		{
			// A NULL value comes back as DBNull, whose ToString is an empty string.
			return dt.Rows[0]["Value"].ToString();
		}
		return a_strDefaultValue;
	}

	public bool SetInt(string a_strKey, int a_nValue)
	{
		return SetString(a_strKey, HString.ToItoa(a_nValue));
	}

	public int GetInt(string a_strKey, int a_nDefaultValue)
	{
		// Passing null as the inner default means a missing key reaches ToAtoi as null and returns
		// a_nDefaultValue.
		return HString.ToAtoi(GetString(a_strKey, null), a_nDefaultValue);
	}

	public bool SetFloat(string a_strKey, float a_fValue)
	{
		// The "R" round-trip format writes enough digits for parsing to give back exactly the same
		// float.
		return SetString(a_strKey, a_fValue.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
	}

	public float GetFloat(string a_strKey, float a_fDefaultValue)
	{
		return HString.ToAtof(GetString(a_strKey, null), a_fDefaultValue);
	}

	public bool SetBool(string a_strKey, bool a_bValue)
	{
		return SetString(a_strKey, a_bValue ? "1" : "0");
	}

	public bool GetBool(string a_strKey, bool a_bDefaultValue)
	{
		// Any nonzero stored integer reads as true, and non-numeric text falls back to the
		// default.
		return HString.ToAtoi(GetString(a_strKey, null), a_bDefaultValue ? 1 : 0) != 0;
	}

	private static string Escape(string a_str)
	{
		// Doubles single quotes so a value can sit inside the quoted SQL literal: it's becomes
		// it''s.
		return (a_str ?? string.Empty).Replace("'", "''");
	}

	#endregion

	/// <summary>
	/// 열린 SQLite 연결 (여러 스레드에서 호출되므로 명령마다 잠금)
	/// </summary>
	public class DBConnection
	{
		private SqliteConnection m_connection = null;

		public DBConnection(string a_strPath)
		{
			// Pooling=False makes Close release the file instead of returning the connection to a
			// pool.
			m_connection = new SqliteConnection("Data Source=" + a_strPath + ";Pooling=False");
			m_connection.Open();
		}

		// 결과를 열 이름으로 읽는 DataTable (실패하면 빈 테이블)
		public DataTable ExecuteQuery(string a_strSql)
		{
			DataTable dt = new DataTable();
			// The lock covers reading every row, so another thread cannot use the connection
			// mid-read.
			lock (this)
			{
				try
				{
					using (SqliteCommand command = m_connection.CreateCommand())
					{
						command.CommandText = a_strSql;
						using (SqliteDataReader reader = command.ExecuteReader())
						{
							for (int i = 0; i < reader.FieldCount; i++)
							{
								// Columns are typed object so each row can hold SQLite's mixed
								// value types.
								dt.Columns.Add(reader.GetName(i), typeof(object));
							}
							object[] arrValues = new object[reader.FieldCount];
							while (reader.Read())
							{
								reader.GetValues(arrValues);
								// Rows.Add copies the array's values into a new row, so arrValues
								// can be reused for the next read.
								dt.Rows.Add(arrValues);
							}
						}
					}
				}
				catch (Exception e)
				{
					// On failure, the table keeps whatever columns and rows were read before the
					// error.
					Debug.Log("HSqliteItem.ExecuteQuery => " + e.Message + " : " + a_strSql);
				}
			}
			return dt;
		}

		// 바뀐 행 수 (실패하면 -1)
		public int ExecuteNonQuery(string a_strSql)
		{
			lock (this)
			{
				try
				{
					using (SqliteCommand command = m_connection.CreateCommand())
					{
						command.CommandText = a_strSql;
						return command.ExecuteNonQuery();
					}
				}
				catch (Exception e)
				{
					Debug.Log("HSqliteItem.ExecuteNonQuery => " + e.Message + " : " + a_strSql);
					return -1;
				}
			}
		}

		public void Close()
		{
			m_connection.Close();
		}
	}
}
