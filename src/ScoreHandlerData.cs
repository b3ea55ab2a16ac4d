/*
 * Serializable score plus a flag for a high score set this session.
 */
using System;

[Serializable]
public class ScoreHandlerData
{
    public int score;
    public bool highScoreScoredInThisSession;
}
