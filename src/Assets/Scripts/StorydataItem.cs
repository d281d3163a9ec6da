/// <summary>
/// Holds one parsed story line as filled in by StoryManager.LoadStory, including up to four answers
/// and links to the neighbouring lines in file order. The static ACTOR and EXTRA name tables are
/// read from Language during static initialization. As a result, first touching this class loads
/// the string file in whatever language LANGUAGE_TYPE selects at that moment.
/// </summary>
public class StorydataItem
{
	public int		nScene;
	public int		nLineNum;
	public int		nTalkType;
	public int		nBG;
	/// <summary>
	/// One entry per comma-separated value in the face and actor fields. UserData.HasVoice treats
	/// nActor[0] as the speaker.
	/// </summary>
	public int[]	nFace;
	public int[]	nPose;
	public int[]	nActor;
	public string	strName = string.Empty;
	public string	strDialog = string.Empty;
	public int		nBgmNum;
	public int		nEffectNum;
	public int		nNextDialog;
	public string	strDevComment = string.Empty;
	public string	strVoiceResName = string.Empty;
	/// <summary>
	/// Four entries each, filled only when nTalkType is not 0.
	/// </summary>
	public string[]	strSelect;
	public int[]	nSelectPoint;
	public int[]	nSelectGotoLine;
	public int		nIilluNum;
	public int		nDiologActor;
	public int		nDiologFace;
	
	/// <summary>
	/// Set by LoadStory. The first line has no beforeLine and the last line has no nextLine.
	/// </summary>
	public StorydataItem beforeLine;
	public StorydataItem nextLine;


	public StorydataItem()
	{
		
	}

	/// <summary>
	/// Missing keys come back from Language as empty strings, so an absent entry shows as blank
	/// rather than failing.
	/// </summary>
	public static string[] ACTOR = new string[]{
		Language.GetString("ACTOR1"),
			Language.GetString("ACTOR2"),
			Language.GetString("ACTOR3"),
			Language.GetString("ACTOR4"),
			Language.GetString("ACTOR5"),
			Language.GetString("ACTOR6"),
			Language.GetString("ACTOR7"),
			Language.GetString("ACTOR8"),
			Language.GetString("ACTOR9"),
			Language.GetString("ACTOR10"),
			Language.GetString("ACTOR11"),
			Language.GetString("ACTOR12"),
			Language.GetString("ACTOR13"),
			Language.GetString("ACTOR14"),
			Language.GetString("ACTOR15")
	};
	public static string[] EXTRA = new string[]{
		Language.GetString("EXTRA1"),
			Language.GetString("EXTRA2"),
			Language.GetString("EXTRA3"),
			Language.GetString("EXTRA4"),
			Language.GetString("EXTRA5"),
			Language.GetString("EXTRA6"),
			Language.GetString("EXTRA7"),
			Language.GetString("EXTRA8"),
			Language.GetString("EXTRA9")
	};
}
