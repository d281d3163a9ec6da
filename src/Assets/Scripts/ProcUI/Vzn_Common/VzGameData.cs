/*
 * Tracks per-hero points and stores them in PlayerPrefs as one comma-separated string per novel
 * and serial, under the key "GAME_POINT_<novel>_<serial>". Init sizes the point array, SavePoint
 * and LoadPoint write and parse one serial, ResetPoint blanks serials 1 through a count, and
 * GetTotalPoint sums them. GetTotalPoint reads nGamePoint.Length, so Init must run first.
 */
using UnityEngine;

public class VzGameData
{
    public int[] nGamePoint;
    public int nStoryStep = 1;
    public string strGameNickname = string.Empty;

    public VzGameData() 
    {

    }

    /// <summary>
    /// Counts below 1 become 1, so the array is never empty; nStoryStep resets to 0 here although
    /// its field starts at 1.
    /// </summary>
    public void Init(int a_nHeroCount)
    {
        if( a_nHeroCount < 1 )
            a_nHeroCount = 1;

        nStoryStep = 0;
        nGamePoint = new int[ a_nHeroCount ];
        for( int i=0; i<nGamePoint.Length; i++ )
        {
            nGamePoint[ i ] = 0;
        }
    }
    /// <summary>
    /// Points are written in array order, so {3,0,5} becomes "3,0,5"; returns false without writing
    /// when Init has not run.
    /// </summary>
    public bool SavePoint( int a_nNovelNo, int a_nSerialSeqNo )
    {
        if( nGamePoint == null || nGamePoint.Length < 1 )
            return false;

        string strTemp = string.Empty;
        for( int i=0; i<nGamePoint.Length; i++ )
        {
            if( i == 0 )
                strTemp += HString.ToItoa( nGamePoint[ i ] );
            else
                strTemp += "," + HString.ToItoa( nGamePoint[ i ] );
        }
        if( strTemp.Length < 1 )
            return false;

        PlayerPrefs.SetString( "GAME_POINT_" + a_nNovelNo + "_" + a_nSerialSeqNo, strTemp );
        PlayerPrefs.Save();
        
        return true;
    }

    public int[] LoadPoint( int a_nNovelNo, int a_nSerialSeqNo )
    {
        string strTemp = PlayerPrefs.GetString( "GAME_POINT_" + a_nNovelNo + "_" + a_nSerialSeqNo );
        if( strTemp == null || strTemp.Length < 1 )
            return null;
        
        string[] strPoint = strTemp.Split( ',' );
        if( strPoint == null || strPoint.Length < 1 )
            return null;
        int[] arrPoint = new int[ strPoint.Length ];
        for( int i=0; i<strPoint.Length; i++ )
        {
            arrPoint[ i ] = HString.ToAtoi( strPoint[ i ], 0 );
        }
        
        return arrPoint;
    }

    /// <summary>
    /// Serials are 1-based, and keys are set to an empty string rather than deleted, which
    /// LoadPoint then returns as null.
    /// </summary>
    public void ResetPoint( int a_nNovelNo, int a_nSeqCount )
    {
        for( int i=0; i<a_nSeqCount; i++ )
        {
            if( PlayerPrefs.GetString( "GAME_POINT_" + a_nNovelNo + "_" + ( i + 1 ), string.Empty ).Length > 0)
                PlayerPrefs.SetString( "GAME_POINT_" + a_nNovelNo + "_" + ( i + 1 ), string.Empty);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only nGamePoint.Length heroes are summed, so stored "3,1" and "2" with two heroes give
    /// {5,1}.
    /// </summary>
    public int[] GetTotalPoint( int a_nNovelNo, int a_nSeqCount )
    {
        int[] arrTotalPoint = new int[ nGamePoint.Length ];

        for( int i=0; i<a_nSeqCount; i++ )
        {
            int[] arrPoint = LoadPoint( a_nNovelNo, i + 1 );
            if( arrPoint == null )
                continue;

            for( int p=0; p<arrTotalPoint.Length; p++ )
            {
                if( p >= arrPoint.Length )
                    continue;
                arrTotalPoint[ p ] += arrPoint[ p ];
            }
        }

        return arrTotalPoint;
    }
}
