/*
 * Converts the mouse position to world space while the left button is held.
 */
using UnityEngine;

public class Move : MonoBehaviour
{
    void Update()
    {
        if(Input.GetMouseButton(0)){
            Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
}
