/// <summary>
/// 2Cats 광고 항목 (전면 광고 / 종료 광고)
/// </summary>
public class FAdvertise
{
	public int No = 0;
	public string Name = string.Empty;
	public string ImgUrl = string.Empty;
	public string LinkUrl = string.Empty;
}
