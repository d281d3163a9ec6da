using UnityEngine;
using System;
using System.Collections.Generic;
using System.Data;

/// <summary>
/// 데이터베이스 클래스
/// </summary>
public class DBItem : HSqliteItem {
    // 오늘날짜 앱실행횟수
    private int m_nAppLaunchCountToday = 0;

    /// <summary>
    /// 생성자
    /// </summary>
    public DBItem() {
        OnInit("dataDefault.bytes");
    }

	/// <summary>
	/// 앱 실행 및 실행 횟수를 기록합니다.
	/// 실행된 일자(1일단위)와 실행된 시간(1초단위)을 로컬 DB에 기록합니다.
	/// </summary>
	/// <returns>오늘의 실행회수</returns>
    public int AppLaunch() {
        if(m_nAppLaunchCountToday < 1) {
			bool bTodayFirstLaunch = false; // 오늘의 첫 실행여부

            string date = System.DateTime.Now.ToString("yyyyMMdd");
            string time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // 오늘실행카운트 계수기 반영
            DataTable dt = dbItem.ExecuteQuery("select * from AppLaunch where LaunchDate='"+date+"' order by AppLaunchNo desc;");
			if(dt.Rows.Count > 0) {
				int nAppLanchNoForToday = HString.ToAtoi(dt.Rows[0]["AppLaunchNo"].ToString(), 0);
                m_nAppLaunchCountToday = HString.ToAtoi(dt.Rows[0]["LaunchCount"].ToString(), 0);
                m_nAppLaunchCountToday++;
                dbItem.ExecuteNonQuery("update AppLaunch set LaunchCount='" + m_nAppLaunchCountToday + "' where AppLaunchNo='" + nAppLanchNoForToday + "';");
			} else {
				m_nAppLaunchCountToday++;
				bTodayFirstLaunch = true;
                dbItem.ExecuteNonQuery("insert into AppLaunch(LaunchDate, LaunchCount) values('" + date + "', '1');");
			}

            // 앱실행로그 기록
			string strSql = "insert into AppLaunchLog(LaunchDateTime, TodayFirstLaunch, Reported) values('" + time + "', '" + (bTodayFirstLaunch?"1":"0") + "', '0');";
            dbItem.ExecuteNonQuery(strSql);
        }
        return m_nAppLaunchCountToday;
    }

	/// <summary>
	/// 보고되지 않은 앱실행관련 로그 데이터를 반환합니다.
	/// </summary>
	/// <returns>보고되지 않은 앱실행관련 로그 데이터</returns>
	public string GetNotReportedLaunchData() {
		string strData = string.Empty;

		Dictionary<string, int[]> dicDatas = new Dictionary<string, int[]>();
		DataTable dt = dbItem.ExecuteQuery("select * from AppLaunchLog where Reported='0' order by AppLaunchLogNo desc;");
		for(int i = 0; i < dt.Rows.Count; i++) {
			// yyyyMMdd 형태로 키를 구성하여 실행회수와 오늘의 첫실행여부를 중첩유지함
			// dicDatas[키][0]에 누적된 앱실행 회수를 유지
			// dicDatas[키][1]에 첫실행(자정이후~다음날자정이전)여부를 유지
			string[] arDatasTime = dt.Rows[i]["LaunchDateTime"].ToString().Split(' ');
			string strDate = arDatasTime[0].Replace("-", string.Empty);
			if(dicDatas.ContainsKey(strDate) == false) {
				dicDatas.Add(strDate, new int[2]);
				for(int j = 0; j < dicDatas[strDate].Length; j++) {
					dicDatas[strDate][j] = 0;
				}
			}
			dicDatas[strDate][0]++;
			if(HString.ToAtoi(dt.Rows[i]["TodayFirstLaunch"].ToString(), 0) == 1) {
				dicDatas[strDate][1] = 1;
			}
		}

		// 키값이 1개 이상이면 보낼 데이터가 검출된것임
		foreach(KeyValuePair<string, int[]> kv in dicDatas) {
			if(strData.Length < 1) {
				strData = kv.Key + "`" + kv.Value[0] + "`" + kv.Value[1];
			} else {
				strData += "," + kv.Key + "`" + kv.Value[0] + "`" + kv.Value[1];
			}
		}

		return strData;
	}

	/// <summary>
	/// 보고되지 않은 앱실행관련 로그 데이터를 보고하는 전송 과정이 성공했음을 설정합니다.
	/// </summary>
	public void ReportLaunchDataSuccess() {
		dbItem.ExecuteNonQuery("update AppLaunchLog set Reported='1' where Reported='0';");
	}

	/// <summary>
	/// 로그를 기록합니다.(성공:true / 리턴 / 실패시 리턴:false)
	/// </summary>
	/// <param name="a_strLogData">로그 데이터 필수항목</param>
	/// <param name="a_strLogName">로그명칭(기본:info)</param>
	/// <param name="a_strLogCategory">로그구분(기본:none)</param>
	/// <returns>성공여부</returns>
	public bool WriteLog(string a_strLogData, string a_strLogName, string a_strLogCategory) {
		if(a_strLogData.Length < 1) {
			return false;
		}
		if(a_strLogName.Length < 1) {
			a_strLogName = "info";
		}
		if(a_strLogCategory.Length < 1) {
			a_strLogCategory = "none";
		}

		a_strLogData = System.Uri.EscapeDataString(a_strLogData);
		a_strLogName = System.Uri.EscapeDataString(a_strLogName);
		a_strLogCategory = System.Uri.EscapeDataString(a_strLogCategory);

		Debug.Log("WriteLog => " + a_strLogData);

		string time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		string strSql =
			"insert into UserLog(UserLogName, UserLogCat, UserLogData, UserLogTime) values('"
			+ a_strLogName.Replace("'", "''") + "', '" + a_strLogCategory.Replace("'", "''") + "', '" + a_strLogData.Replace("'", "''") + "', '" + time + "');";
		dbItem.ExecuteNonQuery(strSql);

		return true;
	}
}
