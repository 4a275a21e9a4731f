// Stand-ins for two outside scripts: Reporter, the in-game log viewer (it keeps the messages that
// Debug.Log prints and draws them, here to the console, when OnGUIDraw is called), and
// ScrollGridVertical with ScrollGridCell, a recycling list (cells cloned from its first child, one
// per index, and the listener called for each on RefreshAllCells).
using System;
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    private const int Shown = 10;
    private readonly List<string> logs = new List<string>();

    private void Awake() => Application.logMessageReceived += Keep;

    private void OnDestroy() => Application.logMessageReceived -= Keep;

    private void Keep(string condition, string stackTrace, LogType type) => logs.Add(condition);

    public void OnGUIDraw()
    {
        Console.WriteLine("-- log (" + logs.Count + ") --");
        for (var i = Math.Max(0, logs.Count - Shown); i < logs.Count; i++) Console.WriteLine("| " + logs[i]);
    }
}

public class ScrollGridCell : MonoBehaviour
{
    public int index;
}

public class ScrollGridVertical : MonoBehaviour
{
    private Action<ScrollGridCell> cellListener;
    private readonly List<ScrollGridCell> cells = new List<ScrollGridCell>();
    private GameObject template;

    public void AddCellListener(Action<ScrollGridCell> listener) => cellListener += listener;

    public void SetCellCount(int count)
    {
        if (template == null) template = transform.GetChild(0).gameObject;
        while (cells.Count < count)
        {
            var go = Instantiate(template);
            go.transform.parent = transform;
            go.transform.localPosition = new Vector3(0, -cells.Count * 200);
            go.name = "cell_" + cells.Count;
            var cell = go.GetComponent<ScrollGridCell>() ?? go.AddComponent<ScrollGridCell>();
            cell.index = cells.Count;
            cells.Add(cell);
        }

        RefreshAllCells();
    }

    public void RefreshAllCells()
    {
        foreach (var cell in cells) cellListener?.Invoke(cell);
    }
}
