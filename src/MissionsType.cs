public enum MissionsType
{
    CollectGem,
    EnterFever,
    PerformConsPerfectTurn,
    PerformPerfectTurnTotal,
    ReachScoreWOPerfect,
    ScoreTotalOfPoint,
    ScoreExactlyPoint,
    ScorePointInSingleRound
}
