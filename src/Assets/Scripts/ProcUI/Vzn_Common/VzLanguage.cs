/// <summary>
/// Vz 플레이어 문자열: Language 의 같은 문자열 파일에서 "VZ_STRING_번호" 키로 찾습니다.
/// </summary>
public class VzLanguage
{
	public static string GetString(int a_nIndex)
	{
		// Index 58 looks up the key "VZ_STRING_58".
		return Language.GetString("VZ_STRING_" + a_nIndex);
	}
}
