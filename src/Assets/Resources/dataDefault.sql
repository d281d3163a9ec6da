-- 로컬 DB (dataDefault.bytes) 의 스키마: 새 DB 파일을 만들 때 HSqliteItem 이 실행합니다.
CREATE TABLE IF NOT EXISTS AppLaunch(AppLaunchNo INTEGER PRIMARY KEY AUTOINCREMENT, LaunchDate TEXT, LaunchCount INTEGER);
CREATE TABLE IF NOT EXISTS AppLaunchLog(AppLaunchLogNo INTEGER PRIMARY KEY AUTOINCREMENT, LaunchDateTime TEXT, TodayFirstLaunch INTEGER, Reported INTEGER);
CREATE TABLE IF NOT EXISTS UserLog(UserLogName TEXT, UserLogCat TEXT, UserLogData TEXT, UserLogTime TEXT);
CREATE TABLE IF NOT EXISTS KeyValue(Key TEXT PRIMARY KEY, Value TEXT);
