/*
 * Holds leaderboard data in a lazily created shared instance: a list of rows for the board, the
 * local player's own row, and a cap on how many rows are reported. AddRankBoardData either
 * overwrites the row at index rank or appends a new one. GetRankBoardSize returns the smaller of
 * the cap and the list length, and GetRankBoardData returns null past the end of the list. The
 * class is not a MonoBehaviour, so Start runs only when a caller invokes it.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class RankService
{
    /// <summary>
    /// Caps the reported board size. It starts at 0, so GetRankBoardSize returns 0 until
    /// SetRankBoardStart is called.
    /// </summary>
    private int currPossition = 0;

    private List<RankBoardData> infoList = new List<RankBoardData>();

    private RankBoardData myInfo = new RankBoardData();

    public class RankBoardData
    {
        public int rank;
        public string name;
        public int country;
        public int win;
        public int lose;

        public int score;

        public int exp;//exp
        public int gold;//gold
        public int kill;

        public int headshot;
        public int survivalWin;
    }

    public void Start()
    {
        SetRankMySelfData(0, 0, 0, 0, 0, 0, 0);
        ResetState();
    }

    public void ResetState()
    {
        Debug.Log("RankData::Clear");
        infoList.Clear();
    }

    public void AddRankBoardData(int rank, string name, int country, int win, int lose, int score, 
                                  int exp, int gold, int kill, int headshot, int survivalWin)
    {
        // Appending puts the row at index Count, not at index rank. For example, with an empty
        // list and rank 3, the row lands at index 0 while its rank field holds 3, and
        // GetRankBoardData(3) returns null.
        if (rank >= infoList.Count)
        {
            RankBoardData val = new RankBoardData();
            val.rank = rank;
            val.name = name;
            val.country = country;
            val.win = win;
            val.lose = lose;
            val.score = score;
            val.exp = exp;
            val.gold = gold;
            val.kill = kill;
            val.headshot = headshot;
            val.survivalWin = survivalWin;

            infoList.Add(val);
        }
        else
        {
            // The existing object is reused, so any reference obtained earlier from
            // GetRankBoardData sees the new values.
            infoList[rank].rank = rank;
            infoList[rank].name = name;
            infoList[rank].country = country;
            infoList[rank].win = win;
            infoList[rank].lose = lose;
            infoList[rank].score = score;
            infoList[rank].exp = exp;
            infoList[rank].gold = gold;
            infoList[rank].kill = kill;
            infoList[rank].headshot = headshot;
            infoList[rank].survivalWin = survivalWin;
        }
    }

    public int GetRankBoardSize()
    {
        // With a cap of 10 and 4 rows the result is 4, and with a cap of 2 it is 2.
        if (currPossition < infoList.Count)
            return currPossition;

        return infoList.Count;
    }

    public void SetRankBoardStart(int pos)
    {
        currPossition = pos;
    }

    public RankBoardData GetRankBoardData(int pos)
    {
        if (pos >= infoList.Count)
            return null;
        return infoList[pos];
    }

    /// <summary>
    /// Only the ranking fields are set. The name, country, win and lose keep their earlier
    /// values.
    /// </summary>
    public void SetRankMySelfData(int rank, int score, int exp, int gold, 
        int kill, int headshot, int survivalWin)
    {
        if (myInfo == null)
            myInfo = new RankBoardData();

        myInfo.rank = rank;
        myInfo.score = score;
        myInfo.exp = exp;

        myInfo.gold = gold;
        myInfo.kill = kill;
        myInfo.headshot = headshot;

        myInfo.survivalWin = survivalWin;
    }

    public RankBoardData GetRankMySelfData()
    {
        // Returns the stored object itself, so changes made by the caller show up in later reads.
        return myInfo;
    }
   
    static RankService _instance = null;

    public static RankService inst
    {
        get
        {
            // Created on first access without calling Start, so the board list is empty and myInfo
            // holds default values until Start or the setters run.
            if (_instance == null)
            {
                _instance = new RankService(); 
                if (_instance == null)
                    Debug.Log("Could not locate a RankData object. You have to have exactly one RankData in the scene.");
            }
            return _instance;
        }
    }
}
