/*
 * QFramework command that quits the application through InitGame.CloseAPP.
 */
using QFramework;
using Star.Evolve;
using UnityEngine;

public class CMD_ExitGame : AbstractCommand
{
    protected override void OnExecute()
    {
        InitGame.CloseAPP();
    }
}
