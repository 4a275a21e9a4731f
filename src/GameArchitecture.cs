/*
 * QFramework architecture that registers the single GameModel and the DataBase utility that the
 * rest of the game retrieves.
 */
using QFramework;
using Star.Evolve;
using UnityEngine;

/// <summary>
/// 主架构
/// </summary>
public class GameArchitecture : Architecture<GameArchitecture>
{
    protected override void Init()
    {
        RegisterModel<GameModel>(new GameModel());
        RegisterUtility<DataBase>(new DataBase());
    }
}
