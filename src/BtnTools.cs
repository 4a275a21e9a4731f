/*
 * Indexes two inspector-assigned GameObject arrays by object name into public dictionaries, so
 * other code can look objects up by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BtnTools : MonoBehaviour
{
    [SerializeField] private GameObject[] up;

    [SerializeField] private GameObject[] down;

    public Dictionary<string, GameObject> tmpUP = new Dictionary<string, GameObject>();
    public Dictionary<string, GameObject> tmpDown = new Dictionary<string, GameObject>();

    void Start()
    {
        InitTmp();
    }

    /// <summary>
    /// Clears before filling, so repeated calls rebuild both maps; two objects with the same name
    /// make Add throw.
    /// </summary>
    public void InitTmp()
    {
        tmpUP.Clear();
        foreach (var o in up)
        {
            tmpUP.Add(o.name, o);
        }

        tmpDown.Clear();
        foreach (var o in down)
        {
            tmpDown.Add(o.name, o);
        }
    }

    void Update()
    {
    }
}
