using System;
using UnityEngine;

/// <summary>
/// Mission asset that should be inherited for every new Score mission
/// </summary>
[Serializable]
[CreateAssetMenu(fileName = "New Mission", menuName = "Mission / Mission Asset ")]
public class ScoreMission : BaseMission
{
}
