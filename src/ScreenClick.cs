/*
 * Each frame, sends the end of a single-finger touch to the Main panel as a position relative to
 * the screen centre, and ignores it while a UI object is selected.
 */
using QFramework;
using Star.Evolve;
using UnityEngine;
using UnityEngine.EventSystems;

public class ScreenClick : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        if (Input.touchCount <= 0)
        {
            return;
        }

        if (EventSystem.current.currentSelectedGameObject != null)
        {
            return;
        }

        Touch touch0 = Input.GetTouch(0);

        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                // The origin moves to the centre: on a 1080x1920 screen, a tap at (540, 100)
                // becomes (0, -860).
                float clickX = touch0.position.x - Screen.width / 2f;
                float clickY = touch0.position.y - Screen.height / 2f;
                UIKit.GetPanel<Main>().ScreenClick(clickX, clickY);
            }
        }
    }
}
