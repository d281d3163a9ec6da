using UnityEngine;
using System;
using System.Data;

/// <summary>
/// 앱정보 DB 클래스
/// </summary>
public class AppInfoDBItem : HSqliteItem {

	object m_objLock = new object();

	/// <summary>
	/// 생성자
	/// </summary>
	public AppInfoDBItem() {
	}

	// 초기화
	public void Init(string a_strDBName) {
		OnInit(a_strDBName);
	}

	// 초기화
	public void Init(string a_strDBName, byte[] a_bytes) {
		OnInit(a_strDBName, a_bytes, true);
	}

	/// <summary>
	/// DB 닫음
	/// </summary>
	public void Close() {
		if(m_dbItem != null) {
			m_dbItem.Close();
		}
	}

	/// <summary>
	/// 슬라이스 이미지 정보를 반환합니다.
	/// </summary>
	/// <param name="a_strResName">찾을 슬라이스 이미지의 리소스명</param>
	/// <returns>찾은 슬라이스 이미지 정보</returns>
	public PosInfo GetPosInfo(string a_strResName) {
		PosInfo posInfo = null;
		lock(m_objLock) {
			DataTable dt = dbItem.ExecuteQuery("select * from SlicedInfo where ResName='" + (a_strResName ?? string.Empty).Replace("'", "''") + "';");
			if(dt.Rows.Count > 0) {
				DataRow dr = dt.Rows[0];
				posInfo = new PosInfo();
				posInfo.nResNo = HString.ToAtoi(dr["ResNo"].ToString(), 0);
				posInfo.strResName = dr["ResName"].ToString();
				posInfo.strResPath = dr["ResPath"].ToString();
				posInfo.fPosX = HString.ToAtof(dr["PosX"].ToString(), 0);
				posInfo.fPosY = HString.ToAtof(dr["PosY"].ToString(), 0);
				posInfo.fWidth = HString.ToAtof(dr["Width"].ToString(), 0);
				posInfo.fHeight = HString.ToAtof(dr["Height"].ToString(), 0);
			}
		}
		return posInfo;
	}

	/// <summary>
	/// 슬라이스 이미지 정보수를 반환합니다.
	/// </summary>
	/// <returns>슬라이스 이미지 정보개수</returns>
	public int GetPosDataItemCount() {
		int count = -1;
		lock(m_objLock) {
			DataTable dt = dbItem.ExecuteQuery("select count(*) as row_count from SlicedInfo;");
			if(dt.Rows.Count > 0) {
				DataRow dr = dt.Rows[0];
				count = HString.ToAtoi(dr["row_count"].ToString(), 0);
			}
		}
		return count;
	}

	/// <summary>
	/// 슬라이스 이미지 정보 집합 클래스
	/// </summary>
	public class PosInfo {
		public int nResNo = 0;
		public string strResName = string.Empty;
		public string strResPath = string.Empty;
		public float fPosX = 0f;
		public float fPosY = 0f;
		public float fWidth = 0f;
		public float fHeight = 0f;
		public int nLayerOrder = 0;
	}
}
