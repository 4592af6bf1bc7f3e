/*
 * Forwards each FunctionExcute call to the assigned EventDelegate's Execute.
 */
using UnityEngine;

public class FunctionCall : MonoBehaviour
{
    public EventDelegate eventdelegate;
    public void FunctionExcute()
    {
        this.eventdelegate.Execute();
    }
}
