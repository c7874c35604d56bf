/*
 * Base for AI steps: order sets the position, executeAction gates action, and resetSequence
 * restarts evaluation.
 */
using System.Collections;
using UnityEngine;

public abstract class Behaviour : MonoBehaviour
{
    public int order;
    public bool resetSequence = false;
    [HideInInspector]
    public AI aiReference = null;
    public abstract bool executeAction();
    public abstract IEnumerator action();
    public virtual void executeOnTimeout() {}
}
