/*
 * Singleton holder whose Dispose clears the stored instance field.
 */
using SDATA;
using UnityEngine;

public class DataUpManager : Singleton<DataUpManager>
{
    private DataUpManager()
    {
    }

    public override void Dispose()
    {
        mInstance = null;
    }
}
